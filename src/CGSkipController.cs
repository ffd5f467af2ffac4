using UnityEngine;

public class CGSkipController : MonoBehaviour
{
    private bool isSkiped = false;

    public string message = "CGPlayEndCallBack";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0) && !isSkiped)
        {
            isSkiped = true;
            gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }

        StartCoroutine(LightsOutMode.wait());
    }
}
