/*
 * Runs a dialogue node that shows a sequence of translated lines for one speaker, one line per
 * Process call, and passes the text, the audio name and a last-speech flag to the manager's speech
 * GUI. The position is kept in m_CurrentSpeech; FinishedProcessing reports true once every entry
 * has been shown, and Reset rewinds to the start. On the final entry, the flag comes from walking
 * the following nodes until a speech or random-choice node means more talk, or a negative next
 * index means the end. Initialise resolves the speaker from "#Self", "#Player" or a character ID
 * and copies the entries.
 */
using UnityEngine;

/// <summary>
/// Speech.
/// </summary>
public class adv_DialogueSpeech : adv_DialogueNode
{

	/// <summary>
	/// The speaker.
	/// </summary>
	private adv_CharacterData m_Speaker;

	/// <summary>
	/// The text and audio.
	/// </summary>
	public TextAndAudio[] m_TextAndAudio;

	/// <summary>
	/// The character string - used for display translation.
	/// </summary>
	private string m_CharacterString;

	/// <summary>
	/// Index of the next entry to show, running from 0 up to the entry count.
	/// </summary>
	private int m_CurrentSpeech = 0;

	/// <summary>
	/// Initializes a new instance of the <see cref="adv_DialogueSpeech"/> class.
	/// </summary>
	public adv_DialogueSpeech()
	{
		m_TextAndAudio = new TextAndAudio[0];
	}

	/// <summary>
	/// Process this node.
	/// </summary>
	public override void Process ()
	{		
		// Shows the line before advancing; with 3 entries, the calls show 0, 1 and 2, after which
		// the counter is 3 and the node is finished.
		Display();
		m_CurrentSpeech++;
	}
	
	private void Display()
	{
		bool lastSpeech = false;
		// The end check runs only for the final entry; every earlier entry passes false.
		if(m_CurrentSpeech == GetTextArrayLength()-1)
		{
			int next_node = GetNext();
			// A negative next index means no node follows.
			if(next_node < 0)
			{	/// This is the last node, it has no more children on the line!
				Debug.Log("This node is the last node! Last one!");
				lastSpeech = true;
			}else{
				
				/// Loop while we haven't got a negative one.
				while(true)
				{
					adv_DialogueNode t_next = m_Tree.GetNode(next_node);
					// A speech or random-choice node further on means more lines may follow, so
					// this is not the last speech.
					if(t_next is adv_DialogueSpeech || t_next is adv_DialogueRandomChoice)
					{	/// Stop looking, there are more speeches.
						Debug.Log("Node [" + next_node + "] is a speech or random choice node - this is NOT the end of the dialogue!");
						lastSpeech = false;
						break;
					}else{
						// Other node types are stepped over through their own next index until one
						// is negative.
						if(t_next.GetNext() < 0)
						{	/// This is the last one in the chain baby!
							Debug.Log("Node [" + next_node + "] is the last node - this must be the last speech node then!");
							lastSpeech = true;
							break;
						}else{	/// Node is not speech node and we have more children, there could be a speech further down the line!
							next_node = t_next.GetNext();
						}
					}
				}
			}
		}
		// With no entries, index 0 is out of range, so a warning is logged and the audio name
		// passed is null.
		adv_DialogueManager.m_DialogueManager.DisplaySpeechGUI(m_Speaker, GetTranslatedText(m_CurrentSpeech), GetAudioText(m_CurrentSpeech), lastSpeech);
	}

	/// <summary>
	/// Whether or not we're done processing.
	/// </summary>
	/// <returns>
	/// Returns true if all depth subnodes have been processed.
	/// </returns>
	public override bool FinishedProcessing ()
	{
		// Uses >= so that extra Process calls past the end still report finished.
		return (m_CurrentSpeech >= GetTextArrayLength());
	}
	
	/// <summary>
	/// Resets this instance, ready to run from the start.
	/// </summary>
	public override void Reset ()
	{
		// Rewinds to the first line so the node can be shown again from the start.
		m_CurrentSpeech = 0;
	}
	
	/// <summary>
	/// Initialise the specified a_Speaker, a_Text, a_Audio and a_Tree.
	/// </summary>
	/// <param name='a_Speaker'>
	/// A_ speaker.
	/// </param>
	/// <param name='a_Text'>
	/// A_ text.
	/// </param>
	/// <param name='a_Audio'>
	/// A_ audio.
	/// </param>
	/// <param name='a_Tree'>
	/// A_ tree.
	/// </param>
	public void Initialise(string a_Speaker, TextAndAudio[] a_TextAndAudio, adv_DialogueTree a_Tree)
	{
		// Returning early leaves the speaker and tree unset and keeps the empty entry array from
		// the constructor.
		if(adv_CharacterManager.m_CharManager == null)
		{
			Debug.Log("Character manager is null! You probably need to run from premain menu to get dialogue working!");
			return;
		}
		m_CharacterString = a_Speaker;
		// "#Self" uses the tree owner's character ID and "#Player" uses the player's data; any
		// other text is used as a character ID. If no data is found, m_Speaker keeps its previous
		// value, which is null on a new node.
		if(a_Speaker == "#Self")
		{
			adv_CharacterData t_CharData = adv_CharacterManager.m_CharManager.GetCharData(a_Tree.m_Owner.m_CharacterID);
			if(t_CharData != null)
			{
				m_Speaker = t_CharData;
			}
		}else if(a_Speaker == "#Player"){
			m_Speaker = adv_CharacterManager.m_CharManager.GetPlayerData();
		}else{
			adv_CharacterData t_CharData = adv_CharacterManager.m_CharManager.GetCharData(a_Speaker);
			if(t_CharData != null)
			{
				m_Speaker = t_CharData;
			}
		}
		m_Tree = a_Tree;
		m_TextAndAudio = new TextAndAudio[a_TextAndAudio.Length];
		for(int i = 0; i < a_TextAndAudio.Length; i ++)
		{
			// New entry objects are made so that edits to this node do not change the caller's
			// entries.
			TextAndAudio ta = new TextAndAudio();
			ta.m_TextI18nTag = a_TextAndAudio[i].m_TextI18nTag;
			ta.m_AudioText = a_TextAndAudio[i].m_AudioText;
			m_TextAndAudio[i] = ta;
		}
	}

	/// <summary>
	/// To xml.
	/// </summary>
	/// <returns>
	/// The xml.
	/// </returns>
	public override string ToXML ()
	{
		string ret = string.Empty;
		ret += "	" + "<node type = \"speech\">\n";
		ret += "		" + "<actor>" + System.Security.SecurityElement.Escape(m_CharacterString) + "</actor>\n";
		ret += "		" + "<speeches count = \"" + m_TextAndAudio.Length.ToString() + "\">\n";
		for(int i = 0; i < m_TextAndAudio.Length; i ++)
		{
			ret += 	"			" + "<speech>\n";
			ret += "				" + "<texttag>" + System.Security.SecurityElement.Escape(m_TextAndAudio[i].m_TextI18nTag) + "</texttag>\n";
			ret +=		"				" + "<audio>" + System.Security.SecurityElement.Escape(m_TextAndAudio[i].m_AudioText) + "</audio>\n";
			ret +=	"			" + "</speech>\n";
		}
		ret += "		" + "</speeches>\n";
		ret += 	"		" + "<next>" + m_Sibling.ToString() + "</next>\n";
		ret += "	" + "</node>\n";
		return ret;
	} 
	
	/// <summary>
	/// Gets the actor.
	/// </summary>
	/// <returns>
	/// The actor.
	/// </returns>
	public string GetActor()
	{
		return m_CharacterString;
	}
	
	/// <summary>
	/// Sets the actor.
	/// </summary>
	/// <param name='a_Actor'>
	/// A_ actor.
	/// </param>
	public void SetActor(string a_Actor)
	{
		m_CharacterString = a_Actor;
	}
	
	/// <summary>
	/// Gets the length of the text array.
	/// </summary>
	/// <returns>
	/// The text array length.
	/// </returns>
	public int GetTextArrayLength()
	{
		return m_TextAndAudio.Length;
	}
	
	/// <summary>
	/// Sets the length of the text array.
	/// </summary>
	/// <param name='a_NewLength'>
	/// A_ new length.
	/// </param>
	public void SetTextArrayLength(int a_NewLength)
	{
		// Zero or negative lengths are ignored. Growing adds new entries whose fields are null;
		// shrinking drops the tail. Kept entries are the same objects as before, not copies.
		if(a_NewLength > 0)
		{
			TextAndAudio[] t_TAA = m_TextAndAudio;
			m_TextAndAudio = new TextAndAudio[a_NewLength];
			for(int i = 0, il = Mathf.Min(a_NewLength, t_TAA.Length); i < il; i ++)
			{
				m_TextAndAudio[i] = t_TAA[i];
			}

			if(t_TAA.Length < a_NewLength)
			{
				for(int i = t_TAA.Length; i < a_NewLength; i ++)
				{
					m_TextAndAudio[i] = new TextAndAudio();
				}
			}
		}
	}

	public TextAndAudio GetTextAndAudio(int a_Index)
	{
		if(m_TextAndAudio == null || a_Index < 0 || a_Index >= m_TextAndAudio.Length)
		{
			// Concatenating the array prints its type name, not its contents.
			Debug.LogWarning("Index [" + a_Index + "] out of range for m_TextAndAudio [" + m_TextAndAudio + "].");
			return null;
		}
		return m_TextAndAudio[a_Index];
	}

	public void SetTextAndAudio(int a_Index, TextAndAudio a_TA)
	{
		if(m_TextAndAudio == null || a_Index < 0 || a_Index >= m_TextAndAudio.Length)
		{
			Debug.LogWarning("Index [" + a_Index + "] out of range for m_TextAndAudio [" + m_TextAndAudio + "].");
		}else{
			m_TextAndAudio[a_Index] = a_TA;
		}
	}

	public string GetTextI18nTag(int a_Index)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			return ta.m_TextI18nTag;
		}else{
			// A null tag is returned here and passed on by GetTranslatedText.
			return null;
		}
	}

	public void SetTextI18nTag(int a_Index, string a_Tag)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			ta.m_TextI18nTag = a_Tag;
		}else{
			//Ignore errors as getting index handles it.
		}
	}

	public string GetTranslatedText(int a_Index)
	{
		string tag = GetTextI18nTag(a_Index);
		// The tag is resolved to an I18nTag first, and the translated string is then looked up
		// from it.
		I18nTag I = I18nManager.GetI18nTag(tag);
		string ret = I18nManager.GetTranslatedString(I);
		return ret;
	}

	public string GetAudioText(int a_Index)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			return ta.m_AudioText;
		}else{
			return null;
		}
	}
	
	public void SetAudioText(int a_Index, string a_AudioText)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			ta.m_AudioText = a_AudioText;
		}else{
			//Ignore errors as getting index handles it.
		}
	}
	
	/// <summary>
	/// Builds the template for a new speech node: one empty speech by "#Self", with next set to 0.
	/// </summary>
	public static string GetDefaultNode()
	{
		string ret = string.Empty;
		ret += "	" + "<node type = \"speech\">\n";
		ret += "		" + "<actor>#Self</actor>\n";
		ret += "		" + "<speeches count = \"" + 1.ToString() + "\">\n";
		for(int i = 0; i < 1; i ++)
		{
			ret += 	"			" + "<speech>\n";
			ret += "				" + "<texttag></texttag>\n";
			ret +=		"				" + "<audio></audio>\n";
			ret +=	"			" + "</speech>\n";
		}
		ret += "		" + "</speeches>\n";
		ret += 	"		" + "<next>" + "0" + "</next>\n";
		ret += "	" + "</node>\n";
		return ret;		
	}

	/// <summary>
	/// Pairs a translation tag with an audio file name; on a new instance both fields are null.
	/// </summary>
	public class TextAndAudio
	{
		public string m_TextI18nTag;
		public string m_AudioText;
	}
}
