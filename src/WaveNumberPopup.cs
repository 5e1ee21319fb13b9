/*
 * Shows a popup with the wave number and hides it on the next left click or tap, raising static
 * shown and hidden events so other code can react to either change.
 */
using UnityEngine;

public class WaveNumberPopup : MonoBehaviour
{
    public static event System.Action OnWavePopupShown;
    public static event System.Action OnWavePopupHidden;

    private static void OnWavePopupShownEvent()
    {
        if (OnWavePopupShown != null)
        {
            OnWavePopupShown();
        }
    }

    private static void OnWavePopupHiddenEvent()
    {
        if (OnWavePopupHidden != null)
        {
            OnWavePopupHidden();
        }
    }

    public I18nUILabelPrefixSuffix m_WaveNumberLabel;

    public void Show(int a_WaveNumber, int a_MaxWaves)
    {
        // Wave numbers arrive zero-based, so wave 0 is shown as 1.
        m_WaveNumberLabel.IntValue = a_WaveNumber + 1;
        gameObject.SetActive(true);

        OnWavePopupShownEvent();
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        OnWavePopupHiddenEvent();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Hide();
        }
    }
}
