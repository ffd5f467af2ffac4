/*
 * The instance getter lazily creates a hidden host GameObject for the single instance on first
 * access. The did* handlers only log the product id string they receive.
 */
using UnityEngine;

public class InAppPurchaseManager : MonoBehaviour {

	private static InAppPurchaseManager s_Instance = null;
	
	public static InAppPurchaseManager instance {
		get {
			if(s_Instance == null) {
				GameObject go = new GameObject("InAppPurchaseManager");
				// Keeps the host alive across scene loads, so the cached instance stays valid.
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<InAppPurchaseManager>();
			}
			return s_Instance;
		}
	}
	
	/**
	 *	name: product id
	 */
	void didFailedTransaction (string name) {
		Debug.Log("didFailedTransaction:" + name);
	}
	
	void didRestoreTransaction(string name) {
		Debug.Log("didRestoreTransaction:" + name);
	}
	
	void didCompleteTransaction(string name) {
		Debug.Log("didCompleteTransaction:" + name);
	}
	
	void didCompleteTransactionAndVerifySucceed(string name) {
		Debug.Log("didCompleteTransactionAndVerifySucceed:" + name);
		
	}
	
	void didCompleteTransactionAndVerifyFailed(string name) {
		Debug.Log("didCompleteTransactionAndVerifyFailed:" + name);
		
	}
}
