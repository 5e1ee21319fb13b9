using UnityEngine;

public class AsyncLevelCatapult : MonoBehaviour
{
    // Animation object.
    public Animation m_Animation;

    // Ball shoot out spot, for instantiation.
    public Transform m_CatapultLaunchPosition;

    public string m_FireAnimationName = "catapultShoot";

    public void PlayShootAnimation()
    {
        m_Animation.Play( m_FireAnimationName );
    }
}
