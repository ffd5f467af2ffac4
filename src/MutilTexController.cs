using UnityEngine;

public class MutilTexController : MonoBehaviour {

    public Mesh[] meshs;

	// Use this for initialization
	void Start () {
        if (meshs.Length > 0)
        {
            int index = Random.Range(0, meshs.Length);
            Mesh mesh = meshs[index];
            gameObject.GetComponent<MeshFilter>().mesh = mesh;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
