/*
 * Shows a panel that asks whether to resume a saved game, filled with the save's level name, wave
 * and remaining lives, and returns the player's choice through callbacks stored when the panel is
 * shown. The static ShowResumeGameManager forwards to the stored instance. The Yes and No handlers
 * hide the panel, then run the matching callback.
 */
using UnityEngine;

public class ResumeGameManager : MonoBehaviour
{
    private static ResumeGameManager m_Instance;

    public GameObject m_Parent;

    public I18nUILabelPrefixSuffix m_LevelName;
    public I18nUILabelPrefixSuffix m_WaveNumber;
    public I18nUILabelPrefixSuffix m_LivesLeft;

    private SiegecraftTDGameSave m_GameSave;

    private System.Action m_YesCallback;
    private System.Action m_NoCallback;

    private void Awake()
    {
        // Each Awake overwrites the instance, so the most recent one receives static calls; the
        // panel starts hidden.
        m_Instance = this;
        m_Parent.SetActive(false);
    }

    #region Methods
    private void _ShowResumeGameManager(SiegecraftTDGameSave a_GameSave, System.Action a_YesCallback, System.Action a_NoCallback)
    {
        m_GameSave = a_GameSave;
        m_YesCallback = a_YesCallback;
        m_NoCallback = a_NoCallback;

        m_LevelName.Text = a_GameSave.m_LevelLoadData.LevelName;
        m_WaveNumber.IntValue = a_GameSave.m_CurrentWave;
        m_LivesLeft.IntValue = a_GameSave.m_CurrentLives;

        m_Parent.SetActive(true);
    }
    #endregion

    #region Static Methods
    public static void ShowResumeGameManager(SiegecraftTDGameSave a_GameSave, System.Action a_YesCallback, System.Action a_NoCallback)
    {
        if (m_Instance != null)
        {
            m_Instance._ShowResumeGameManager(a_GameSave, a_YesCallback, a_NoCallback);
        }
    }
    #endregion

    #region Callbacks
    private void OnYesButtonPressed()
    {
        scrAudioSequencer.Instance.PlaySpecialSound(0, AudioHelper.SFXVolume);
        // The panel is hidden before the callback runs, so the callback can show it again without
        // being undone.
        m_Parent.SetActive(false);
        m_YesCallback();
    }

    private void OnNoButtonPressed()
    {
        m_Parent.SetActive(false);
        m_NoCallback();
    }
    #endregion
}
