/*
 * Adjusts the scene once at start to the screen's aspect ratio, or to an override size. All
 * changes are in proportion to one pan factor: objects left or right of x = 0 are pushed outward,
 * and listed cameras are moved along their centre ray and have their field of view reduced.
 */
using UnityEngine;

public class scrAspectRatio: MonoBehaviour {

    public GameObject[] objectsToOffset;
    public GameObject[] objectsToScale;
    
    public int widthOverride;
    public int heightOverride;
    
    public bool resOverride;
    
    public Vector3 scaleFactor;

    public Camera[] camPosOffset;
    public Camera[] camFovOffset;

    public float ar169offset = 2.75f;
    public float ar169offsetCam = 5.2f;
    public float ar169offsetCamFov = 5.0f;

	void Start ()
	{
		float b = 1.333333333f;
		float g = 1.777777778f;

        float currDeviceAspect = (float)Screen.width / (float)Screen.height;
        if (resOverride)
        {
            currDeviceAspect = (float)widthOverride / (float)heightOverride;
        }

		// pan is 0 at an aspect of g and -1 at an aspect of b. For example, an aspect of 2.0 gives
		// (2.0 - 1.7778) / 0.4444 = 0.5, which moves objects 1.375 units outward with the default
		// offset. Narrower screens give a negative pan, which moves objects inward.
		float pan = (currDeviceAspect - g)/(g - b);
        foreach (GameObject go in objectsToOffset)
        {
            // Objects exactly at x = 0 are not moved.
            if (go.transform.position.x < 0.0f)
            {
                go.transform.position = go.transform.position + new Vector3(-pan * ar169offset, 0.0f, 0.0f);
            }
            else if (go.transform.position.x > 0.0f)
            {
                go.transform.position = go.transform.position + new Vector3(pan * ar169offset, 0.0f, 0.0f);
            }
        }

        if (camPosOffset.Length > 0)
        {
            foreach (Camera cam in camPosOffset)
            {
                Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                // A positive pan moves each camera backward along its centre ray.
                cam.transform.position = cam.transform.position + ray.direction * -pan * ar169offsetCam;
            }
        }
        if ( camFovOffset.Length > 0)
        {
            foreach (Camera cam in camFovOffset)
            {
                cam.fov -= pan * ar169offsetCamFov;
            }
        }
    }
    }
