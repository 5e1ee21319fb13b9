/*
 * Each time it is enabled, turns off every PostEffectsBase component on this object, and every
 * ImageEffectBase component when m_RemoveImageEffects is set. This happens when quality is below
 * m_RemoveBelow, when the device is neither high nor ultra-high performance, or when
 * m_RemoveForOpenGL2 is set and the OGL2 define is present.
 */
using UnityEngine;

public class scrPostEffectsRemover : MonoBehaviour
{
    public JALVIBEXQualityLevel m_RemoveBelow = JALVIBEXQualityLevel.Ultra;
    public bool m_RemoveImageEffects = true;
    public bool m_RemoveForOpenGL2 = true;

    void OnEnable()
    {
        bool isLowQuality = JALVIBEXQuality.CurrentQualityLevel < m_RemoveBelow;
        if (isLowQuality || (!JALVIBEXQuality.IsHighPerformanceDevice() && !JALVIBEXQuality.IsUltraHighPerformanceDevice() || (m_RemoveForOpenGL2 && jalvibexBuildHelper.HasDefine("OGL2"))))
        {
            PostEffectsBase[] components = GetComponents<PostEffectsBase>();
            foreach (PostEffectsBase component in components)
            {
                component.enabled = false;
            }

            if (m_RemoveImageEffects == true)
            {
                ImageEffectBase[] imageComponents = GetComponents<ImageEffectBase>();
                foreach (ImageEffectBase component in imageComponents)
                {
                    component.enabled = false;
                }
            }
        }
    }
}
