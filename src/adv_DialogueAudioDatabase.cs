/*
 * Maps a character's voice clip file names to entries of an inspector-filled library and loads the
 * matching clip on request. Start builds the name-to-index dictionary, so it must have run before
 * GetSound is called. When shared audio is switched on, every lookup is forwarded to another
 * database instead. A clip is loaded from the audio directory plus character tag, with a second
 * attempt that adds the loaded level's name to the path.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Audio info.
/// </summary>
[System.Serializable]
public class AudioInfo
{
	
	/// <summary>
	/// The character tag.
	/// </summary>
	public string m_CharTag;
	
	/// <summary>
	/// The filename.
	/// </summary>
	public string m_Filename;
}


/// <summary>
/// Audio database container containing all the audio for a character.
/// </summary>
[RequireComponent(typeof(adv_DialogueTree))]
public class adv_DialogueAudioDatabase : MonoBehaviour
{
	
	/// <summary>
	/// The directory to the Audio.
	/// </summary>
	public string m_AudioDirectory = "VoiceOvers/";
	
	/// <summary>
	/// The character tag.
	/// </summary>
	public string m_CharTag;
	
	/// <summary>
	/// Whether or not were sharing our langage audio.
	/// </summary>
	public bool m_SharedAudio = false;

	/// <summary>
	/// The sound library, used at startup to build the runtime dictionary.
	/// </summary>
	public AudioInfo[] m_SoundLibrary;

	/// <summary>
	/// The shared audio database
	/// </summary>
	public adv_DialogueAudioDatabase m_SharedAudioDB;

	/// <summary>
	/// The sound DB mapping sound name to index.
	/// </summary>
	private Dictionary<string,int> m_SoundDB;
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		m_SoundDB = new Dictionary<string, int>();
		
		for(int i=0,il=m_SoundLibrary.Length; i<il; i++)
		{
			// Entries with an empty file name are skipped, and for duplicate names the first index
			// wins.
			if(m_SoundLibrary[i].m_Filename != string.Empty &&  !m_SoundDB.ContainsKey(m_SoundLibrary[i].m_Filename))
			{
				m_SoundDB.Add(m_SoundLibrary[i].m_Filename, i);
			}
		}
	}
	
	/// <summary>
	/// Gets a sound.
	/// </summary>
	/// <returns>
	/// The sound.
	/// </returns>
	/// <param name='a_Name'>
	/// Audio clip.
	/// </param>
	public AudioClip GetSound(string a_Name)
	{
		// In shared mode this database's own dictionary is never consulted; the request goes
		// straight to m_SharedAudioDB.
		if(!m_SharedAudio)
		{
			int index = 0;
			if(m_SoundDB.TryGetValue(a_Name, out index))
			{
				// Example path: directory "VoiceOvers/", tag "CharA" and file "line01" give
				// "VoiceOvers/CharA/line01".
				AudioClip clip = jalvibexResources.Load(m_AudioDirectory + m_SoundLibrary[index].m_CharTag + "/" + m_SoundLibrary[index].m_Filename, typeof(AudioClip)) as AudioClip;
				if(clip == null)
				{
					// The fallback puts the level name between directory and tag, e.g.
					// "VoiceOvers/Level1/CharA/line01".
					clip = jalvibexResources.Load(m_AudioDirectory + Application.loadedLevelName + "/" + m_SoundLibrary[index].m_CharTag + "/" + m_SoundLibrary[index].m_Filename, typeof(AudioClip)) as AudioClip;
				}
				return clip;
			}
			// A name that is not in the dictionary returns null, so callers must handle a missing
			// clip.
			return null;
		}else{
			return m_SharedAudioDB.GetSound(a_Name);
		}
	}
	
    /// <summary>
    /// Deletes the audio clips in memory
	/// Actually deletes all assets not currently used in scene, as checked through reference list.
    /// </summary>
    public void DeleteCurrentAudio()
    {
		// Unloads every asset no longer referenced, not only the clips loaded through this
		// database.
		Resources.UnloadUnusedAssets();
    }
}
