/*
 * Removes its own object in one of three ways: at once in Awake when m_Immediately is set, at the
 * end of the frame when m_Delay is zero, or once the time summed from scrTimeKeeper's delta
 * exceeds m_Delay.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour
{
    public bool m_Immediately = false;
    public float m_Delay = 0.0f;

    private float ticker = 0.0f;

    // Use this for initialization
    void Awake()
    {
        if (m_Immediately)
        {
            DestroyImmediate(gameObject);
        }
        else if (m_Delay == 0.0f)
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        ticker += scrTimeKeeper.Instance.f_deltaTime;

        if (!m_Immediately && (ticker > m_Delay))
        {
            Destroy(gameObject);
        }
    }
}
