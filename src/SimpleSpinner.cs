/*
 * Rotates the object about its local Z axis by m_SpinSpeed degrees per second, using the default
 * negative direction.
 */
using UnityEngine;

public class SimpleSpinner : MonoBehaviour
{
    public float m_SpinSpeed            = -250.0f;
    public bool m_SpinWhilePaused       = true;

    private void Update()
    {
        float deltaTime;
        if ( m_SpinWhilePaused )
        {
            // With no time keeper, this falls back to scaled Time.deltaTime, so the spinner then
            // halts under a zero time scale.
            if ( scrTimeKeeper.Instance != null )
            {
                deltaTime               = scrTimeKeeper.Instance.f_realDeltaTime;
            }
            else
            {
                deltaTime               = Time.deltaTime;
            }
        }
        else
        {
            deltaTime                   = Time.deltaTime;
        }

        transform.Rotate( new Vector3( 0, 0, m_SpinSpeed * deltaTime ) );
    }
}
