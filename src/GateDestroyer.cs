/*
 * Swaps a gate between an intact and a broken model in response to player life. Losing the first
 * life of a round blows it open with sound and debris, while loading a save where life is already
 * down shows it broken without either.
 */
using UnityEngine;

public class GateDestroyer : MonoBehaviour {

    public GameObject m_DoorFull;
    public GameObject m_DoorBroken;
    public GameObject[] m_DoorBrokenBits;
    public AudioClip m_DoorBreakSound;

    void Start()
    {
        m_DoorFull.SetActive(true);
        m_DoorBroken.SetActive(false);
        foreach (GameObject brokenDoor in m_DoorBrokenBits)
        {
            brokenDoor.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Removing a fresh delegate in OnDisable works because delegates compare equal by target
        // and method.
        GameControl.onLifeE += new GameControl.LifeHandler(LifeHandler);
        GameControl.onSaveGameLoadedE += new GameControl.SaveGameLoadedHandler(SetupHandler);
    }

    void OnDisable()
    {
        GameControl.onLifeE -= new GameControl.LifeHandler(LifeHandler);
        GameControl.onSaveGameLoadedE -= new GameControl.SaveGameLoadedHandler(SetupHandler);
    }

    public void SetupHandler()
    {
        if (GameControl.GetPlayerLife() < GameControl.GetRoundStartPlayerLife())
        {
            m_DoorFull.SetActive(false);
            m_DoorBroken.SetActive(true);
            foreach (GameObject brokenDoor in m_DoorBrokenBits)
            {
                brokenDoor.SetActive(false);
            }
        }
    }

    public void Explode()
    {
        if (m_DoorBreakSound != null)
        {
            AudioManager.PlaySound(m_DoorBreakSound, this.transform.position, 1f);
        }
        m_DoorFull.SetActive(false);
        m_DoorBroken.SetActive(true);
        foreach (GameObject brokenDoor in m_DoorBrokenBits)
        {
            brokenDoor.SetActive(true);
        }
    }

    public void Open()
    {
        m_DoorFull.SetActive(false);
        m_DoorBroken.SetActive(true);
    }

    /// <summary>
    /// Fires only when life is exactly one below the round start, so with a start of 20 the drop to
    /// 19 explodes the gate and later losses do nothing.
    /// </summary>
    public void LifeHandler()
    {
        if (GameControl.GetPlayerLife() == GameControl.GetRoundStartPlayerLife() - 1)
        {
            Explode();
        }
    }
}
