using UnityEngine;
using System.Xml.Serialization;

/// <summary> This class holds the data for each character in the game. </summary>
/// <remarks> This is defined per adventure since the scope is not for the games in general, but
/// for the current game only. </remarks>
[System.Serializable]
public class adv_CharacterData {
    
    /// <summary> Holds the character's unique id. </summary>
    public string m_CharacterID = "";

    /// <summary> Holds the character's name string, used for ident. on dlg box </summary>
    public string m_CharacterNameTag = "";
    
    /// <summary> Holds the character's material to be used for ident. purposes. </summary>
    public string m_CharacterTexture = "";
    
    /// <summary> Defines whether the character is a good guy (or a bad guy). </summary>
    public bool m_IsGoodGuy = false;
    
    /// <summary> This is the constructor of this class. </summary>
    /// <param name="a_ID"> Supplies the character's unique id. </param>
    /// <param name="a_CharNameTag"> Supplies the character's name tag. </param>
    /// <param name="a_MaterialName"> Supplies the character's material to be used for portraits. </param>
    /// <param name="a_IsGoodGuy"> Supplies whether the character is a good guy (or a bad guy). </param>
    public adv_CharacterData(string a_ID, string a_CharNameTag, string a_MaterialName, bool a_IsGoodGuy){
        this.m_CharacterID = a_ID;
        this.m_CharacterNameTag = a_CharNameTag; // used when char data loaded to lookup name used in dlg boxes
        this.m_CharacterTexture = a_MaterialName;
        this.m_IsGoodGuy = a_IsGoodGuy;
    }
    
    
    /// <summary> Returns the translated character name for the current character. </summary>
    public string CharacterNameTranslated {
        get {
            I18nTag nametag = I18nManager.GetI18nTag(m_CharacterNameTag);
            return I18nManager.GetTranslatedString(nametag);
        }
    }

    /// <summary> This method returns the character portrait texture from the char manager. </summary>
    public Texture GetPortrait() {
        return adv_CharacterManager.m_CharManager.GetPortrait(m_CharacterTexture);
    }
    
    /// <summary> This function should write out the data to xml to store in the chardata.xml file
	///  provided added to the CharacterData section of the XML file. </summary>
	public string ToXML() {
		string outputString = string.Empty;

		outputString += "\t<CharData>" + "\n";
     
        outputString += "\t\t<id>" + System.Security.SecurityElement.Escape(m_CharacterID) + "</id>" + "\n";
		
		outputString += "\t\t<nametag>" + System.Security.SecurityElement.Escape(m_CharacterNameTag) + "</nametag>" + "\n";
    
        outputString += "\t\t<material>" + System.Security.SecurityElement.Escape(m_CharacterTexture) + "</material>" + "\n";
    
        outputString += "\t\t<goodGuy>" + m_IsGoodGuy.ToString() + "</goodGuy>" + "\n";
		
		outputString += "\t</CharData>" + "\n";
            
        return outputString;
    
    } // method ToXML

    
    
} // class adv_CharacterData
