//Add this script to a gui-level ortho camera to adjust
//it's vertical size based on the target aspect ratio
using UnityEngine;

public class scrAspectRatioOrtho : MonoBehaviour
{

    public Camera orthoCamera;
    public int widthOverride;
    public int heightOverride;
    public bool resOverride;
    public float aspectRatio;

    public GameObject[] ipadScaleSprites;

    public float ar169size = 100;//sets the vertical size of the view
    public float ar1610size = 100;
    public float ar32size = 100;
    public float ar43size = 112;
    public float ar54size = 112;

	/// <summary>
	/// Runs in Awake, so the camera size is set before any Start runs.
	/// </summary>
	void Awake ()
	{
        float currDeviceAspect = (float)Screen.width / (float)Screen.height;
        if ( resOverride )
        {
            currDeviceAspect = (float)widthOverride / (float)heightOverride;
        }

        // Picks the orthographic size from aspect bands: below 1.3, below 1.4, below 1.55, below
        // 1.65, and otherwise the last field. For example, a 1024x768 screen has an aspect of
        // 1.333, falls in the second band and uses ar43size.
        if (currDeviceAspect < 1.3)
        {
            orthoCamera.orthographicSize = ar54size;
			// Only the two narrowest bands rescale ipadScaleSprites. The scale is the band size
			// over ar32size, which with the defaults is 112/100 = 1.12.
			ScaleSprites(ar54size/ar32size);
        }
        else if (currDeviceAspect < 1.4)
        {
            orthoCamera.orthographicSize = ar43size;
			ScaleSprites(ar43size/ar32size);
        }
		else if (currDeviceAspect < 1.55)
		{
			orthoCamera.orthographicSize = ar32size;
		}
        else if (currDeviceAspect < 1.65)
        {
            orthoCamera.orthographicSize = ar1610size;
        }
        else
        {
            orthoCamera.orthographicSize = ar169size;
        }
    }
    void ScaleSprites(float s)
	{
		foreach(GameObject go in ipadScaleSprites)
		{
			go.transform.localScale = Vector3.one*s;
		}
	}
}
