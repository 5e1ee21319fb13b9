/*
 * Passes each frame this camera renders to Kamcord.CaptureFrame just before the camera draws it.
 */
using UnityEngine;

public class CaptureFrame : MonoBehaviour {

    private void OnPreRender()
    {
        Kamcord.CaptureFrame();
    }
}
