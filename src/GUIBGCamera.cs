/*
 * Makes background cameras follow the main camera at different rates. On each frame, each
 * background camera moves by the main camera's XY motion times its ratio.
 */
using UnityEngine;

public class GUIBGCamera : MonoBehaviour
{
    public Vector2[] ratios;
    public Camera mainCamera;
    public Camera[] bgCameras;

	Vector3 lastPos = Vector3.zero;

    void Awake()
    {
    }

    void Start()
    {
        if (mainCamera == null) {
            mainCamera = Camera.main;
        }

		lastPos = Vector3.zero;
    }

    void Update()
    {
        Vector2 cameraPos = new Vector2(mainCamera.transform.position.x, mainCamera.transform.position.y);
		float xOffset = cameraPos.x - lastPos.x;
		float yOffset = cameraPos.y - lastPos.y;

		lastPos = cameraPos;

		for (int i = 0; i < bgCameras.Length; ++i)
		{
			// Example: with ratios[i].x = 0.5, a main-camera move of 2 units moves this camera 1
			// unit. ratios needs an entry for every background camera, and Z is forced to 0.
			float posX = xOffset * ratios[i].x + bgCameras[i].transform.position.x;
			float posY = yOffset * ratios[i].y + bgCameras[i].transform.position.y;
			bgCameras[i].transform.position = new Vector3(posX, posY, 0f);
		}
    }
}
