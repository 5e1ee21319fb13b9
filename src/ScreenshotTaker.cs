/*
 * Renders m_SSCamera into an 800x450 RGB565 render texture and reads the pixels back into a
 * Texture2D, either a new one or the one passed in after resizing it. SaveScreenshot builds on
 * this to produce PNG bytes and optionally write them to a file. Awake stores the instance in a
 * static field, and TakeScreenshot returns null until some instance has woken. The other methods
 * toggle the camera and logo objects.
 */
using UnityEngine;
using System.IO;

public class ScreenshotTaker : MonoBehaviour
{
    public Texture2D m_TestTextureHolder;

    public Camera m_SSCamera;

    static ScreenshotTaker m_Instance = null;

    RenderTexture m_RenderTexture = null;

    public GameObject m_SCTDLogo;

    void Awake()
    {
        m_Instance = this;
    }

	public void EnableCamera()
	{
		m_SSCamera.gameObject.SetActive(true);
	}

	public void DisableCamera()
	{
		m_SSCamera.gameObject.SetActive(false);
	}
	
	public void EnableSCTDLogo()
	{
		if( m_SCTDLogo != null )
		{
			m_SCTDLogo.SetActive( true );
		}
	}
	
	public void DisableSCTDLogo()
	{
		if( m_SCTDLogo != null )
		{
			m_SCTDLogo.SetActive( false );
		}
	}

	public void TestScreenshot()
	{
		TakeScreenshot( m_TestTextureHolder );
	}
	
    /// <summary>
    /// The temporary texture is destroyed right after encoding; a null or empty path skips the file
    /// write but the bytes are still returned.
    /// </summary>
    public byte[] SaveScreenshot(string path)
    {
        Texture2D take = TakeScreenshot(null);

        if (take != null)
        {
            byte[] bytes = take.EncodeToPNG();
            Destroy(take);

            if (!string.IsNullOrEmpty(path))
            {
                File.WriteAllBytes(path, bytes);
            }

            return bytes;
        }
        else
        {
            return null;
        }
    }

    public Texture2D TakeScreenshot(Texture2D input)
    {
        if (m_Instance != null)
        {
			//store in the camera this layer info.
            int layerMask = m_SSCamera.cullingMask;

            // The mask is read before this call and written back after, so the screenshot keeps
            // the camera's own culled layers whatever the reset changes.
            CameraControl.ResetCamera(m_SSCamera);

            m_SSCamera.cullingMask = layerMask;

            // Only the latest render texture is kept; each call destroys the previous one.
            if (m_RenderTexture != null)
            {
                Destroy(m_RenderTexture);
            }

            RenderTexture rt = new RenderTexture(800, 450, 16, RenderTextureFormat.RGB565);
            m_RenderTexture = rt;

            m_SSCamera.targetTexture = rt;

            // ReadPixels copies from RenderTexture.active, so this makes the readback see the
            // camera's output; both active and targetTexture stay on rt after return.
            RenderTexture.active = rt;
			
			
            m_SSCamera.Render();

            if (input == null)
            {
                Texture2D Image = new Texture2D(m_SSCamera.targetTexture.width, m_SSCamera.targetTexture.height);
                Image.ReadPixels(new Rect(0, 0, m_SSCamera.targetTexture.width, m_SSCamera.targetTexture.height), 0, 0);
                Image.Apply();

                return Image;
            }
            else 
            {
                // Resizing to 800x450 first makes the full-frame ReadPixels fit the caller's
                // texture.
                input.Resize(m_SSCamera.targetTexture.width, m_SSCamera.targetTexture.height);
                input.ReadPixels(new Rect(0, 0, m_SSCamera.targetTexture.width, m_SSCamera.targetTexture.height), 0, 0);
                input.Apply();
                return input;
            }
        }

        return null;     

        
    }

    
}
