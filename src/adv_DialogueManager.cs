using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs one dialogue tree at a time: shows its speeches in the speech box and walks its nodes.
/// Also the target of the dialogue interface's actions (speak counts, objectives, switching trees).
/// One persistent instance, made in the pre-main-menu scene.
/// </summary>
[AddComponentMenu("Adventure Framework/Managers/Dialogue Manager")]
public class adv_DialogueManager : MonoBehaviour
{
	public static adv_DialogueManager m_DialogueManager;

	/// <summary> True while a dialogue runs; kept in step with AdventureFrameworkHelper.m_IsShowingDialogue. </summary>
	public bool m_InDialogue = false;

	/// <summary> The speech box: shown during a dialogue. Every GUI reference may be left unset. </summary>
	public GameObject m_SpeechRoot;
	public UILabel m_NameLabel;
	public UILabel m_TextLabel;
	public UITexture m_Portrait;
	/// <summary> The continue button's label: it reads close on the last speech. </summary>
	public UILabel m_ButtonLabel;
	public AudioSource m_VoiceSource;

	/// <summary> The line last shown and its voice-over name. </summary>
	public string m_CurrentText;
	public string m_CurrentAudio;

	private adv_DialogueTree m_Tree;
	private int m_CurrentNode;

	/// <summary> How many dialogues each character (by ID) has finished. </summary>
	private Dictionary<string, int> m_SpeakCounts = new Dictionary<string, int>();

	private void Awake()
	{
		if (m_DialogueManager != null && m_DialogueManager != this)
		{
			Destroy(gameObject);
			return;
		}
		m_DialogueManager = this;
		DontDestroyOnLoad(gameObject);
		if (m_SpeechRoot != null)
		{
			m_SpeechRoot.SetActive(false);
		}
	}

	public void StartDialogue(adv_DialogueTree a_Tree)
	{
		if (a_Tree == null || a_Tree.NodeCount == 0)
		{
			Debug.LogWarning("Cannot start a dialogue without nodes.");
			return;
		}
		m_InDialogue = true;
		AdventureFrameworkHelper.m_IsShowingDialogue = true;
		m_Tree = a_Tree;
		m_Tree.ResetNodes();
		m_CurrentNode = 0;
		m_Tree.GetNode(0).Process();
	}

	/// <summary> Shows the next line, or runs the next node; past the last node the dialogue ends. </summary>
	public void Continue()
	{
		if (!m_InDialogue)
		{
			return;
		}
		adv_DialogueNode node = m_Tree.GetNode(m_CurrentNode);
		if (!node.FinishedProcessing())
		{
			node.Process();
			return;
		}
		int next = node.GetNext();
		node = m_Tree.GetNode(next);
		if (node == null)
		{
			EndDialogue();
			return;
		}
		m_CurrentNode = next;
		node.Reset();
		// Nodes other than speeches call Continue from their Process, so runs of them chain here.
		node.Process();
	}

	public void DisplaySpeechGUI(adv_CharacterData a_Speaker, string a_Text, string a_Audio, bool a_IsLast)
	{
		m_CurrentText = a_Text;
		m_CurrentAudio = a_Audio;
		Debug.Log("Dialogue: " + (a_Speaker != null ? a_Speaker.CharacterNameTranslated : "?") + ": " + a_Text + (a_IsLast ? " (last)" : string.Empty));
		if (m_SpeechRoot != null)
		{
			m_SpeechRoot.SetActive(true);
		}
		if (m_NameLabel != null)
		{
			m_NameLabel.text = a_Speaker != null ? a_Speaker.CharacterNameTranslated : string.Empty;
		}
		if (m_TextLabel != null)
		{
			m_TextLabel.text = a_Text;
		}
		if (m_Portrait != null)
		{
			m_Portrait.mainTexture = a_Speaker != null ? a_Speaker.GetPortrait() : null;
		}
		if (m_ButtonLabel != null)
		{
			m_ButtonLabel.text = I18nManager.GetTranslatedString(a_IsLast ? "Dialogue.Close" : "Dialogue.Continue");
		}

		adv_DialogueAudioDatabase voices = m_Tree != null ? m_Tree.GetComponent<adv_DialogueAudioDatabase>() : null;
		if (m_VoiceSource != null && voices != null && !string.IsNullOrEmpty(a_Audio))
		{
			AudioClip clip = voices.GetSound(a_Audio);
			if (clip != null)
			{
				m_VoiceSource.clip = clip;
				m_VoiceSource.volume = AudioHelper.SFXVolume;
				m_VoiceSource.mute = AudioHelper.SFXIsMuted;
				m_VoiceSource.Play();
			}
		}
	}

	public void EndDialogue()
	{
		m_InDialogue = false;
		AdventureFrameworkHelper.m_IsShowingDialogue = false;
		if (m_SpeechRoot != null)
		{
			m_SpeechRoot.SetActive(false);
		}
		if (m_Tree != null)
		{
			if (m_Tree.m_Owner != null)
			{
				m_SpeakCounts[m_Tree.m_Owner.m_CharacterID] = GetCharSpeakCount(m_Tree.m_Owner.m_CharacterID) + 1;
			}
			m_Tree.ResetNodes();
			m_Tree = null;
		}
	}

	/// <summary> "Switch Dialogue": starts the tree of that name (one of the owner's, else a scene object's); with none, goes on. </summary>
	public void SwitchDialogue(string a_TreeName)
	{
		adv_DialogueTree next = null;
		adv_NonPlayerCharacter_Section section = m_Tree != null ? m_Tree.m_Owner as adv_NonPlayerCharacter_Section : null;
		if (section != null && section.m_DialogueTrees != null)
		{
			foreach (adv_DialogueTree tree in section.m_DialogueTrees)
			{
				if (tree != null && tree.name == a_TreeName)
				{
					next = tree;
				}
			}
		}
		if (next == null)
		{
			GameObject go = GameObject.Find(a_TreeName);
			next = go != null ? go.GetComponent<adv_DialogueTree>() : null;
		}
		if (next == null)
		{
			Debug.LogWarning("No dialogue tree [" + a_TreeName + "] to switch to.");
			Continue();
			return;
		}
		m_Tree.ResetNodes();
		StartDialogue(next);
	}

	/// <summary> "Send Objective": tells the watchers of that object ID. </summary>
	public void SendDialogueObjective(string a_ObjectID)
	{
		if (adv_DialogueCallbackManager.m_DlgCallbackManager != null)
		{
			adv_DialogueCallbackManager.m_DlgCallbackManager.Interacted(a_ObjectID);
		}
	}

	/// <summary> "Set Tree Speak Count": "n" for the current character, or "id,n". </summary>
	public void SetSpeakCount(string a_Argument)
	{
		string[] parts = a_Argument.Split(',');
		m_SpeakCounts[CharacterID(parts, 2)] = int.Parse(parts[parts.Length - 1].Trim());
	}

	/// <summary> "Randomise Count in Range": "min,max" (inclusive) for the current character, or "id,min,max". </summary>
	public void SetRandomSpeakCountInRange(string a_Argument)
	{
		string[] parts = a_Argument.Split(',');
		int min = int.Parse(parts[parts.Length - 2].Trim());
		int max = int.Parse(parts[parts.Length - 1].Trim());
		m_SpeakCounts[CharacterID(parts, 3)] = Random.Range(min, max + 1);
	}

	/// <summary> "Get Speak Count": the character's count, 0 before the end of a first dialogue. An empty ID means the current character. </summary>
	public int GetCharSpeakCount(string a_CharacterID)
	{
		int count;
		m_SpeakCounts.TryGetValue(CharacterID(new string[] { a_CharacterID }, 1), out count);
		return count;
	}

	/// <summary> The ID given first when the argument has that many parts, else the current tree owner's. </summary>
	private string CharacterID(string[] a_Parts, int a_PartsWithID)
	{
		string id = a_Parts[0] == null ? string.Empty : a_Parts[0].Trim();
		if (a_Parts.Length >= a_PartsWithID && id != string.Empty)
		{
			return id;
		}
		return (m_Tree != null && m_Tree.m_Owner != null) ? m_Tree.m_Owner.m_CharacterID : string.Empty;
	}
}
