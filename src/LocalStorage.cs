/*
 * Reads, writes and deletes whole files as bytes or text, at paths the caller builds, for example
 * with GetFullPath under Application.persistentDataPath. Saves first create the parent folder
 * through CreateFolder. Reads of a missing file return an empty array or an empty string instead
 * of throwing.
 */
using UnityEngine;
using System.IO;

public class LocalStorage
{
	public static string GetFullPath(string a_FileName)
	{
		return Application.persistentDataPath + "/" + a_FileName;
	}

	public static void SaveBytes( string path, byte[] bytes )
	{
		// Passes everything up to and including the last slash. With no slash, LastIndexOf gives
		// -1, so the folder string is empty and no directory is made.
		CreateFolder( path.Substring( 0, path.LastIndexOf( '/' ) + 1 ) );
		File.WriteAllBytes( path, bytes );
	}


	public static byte[] ReadBytes( string path )
	{
		if( HasFileAtPath( path ) )
		{
			return File.ReadAllBytes( path );
		}
		else
		{
			return new byte[0];
		}
	}

	public static void SaveString( string path, string text )
	{
		CreateFolder( path.Substring( 0, path.LastIndexOf( '/' ) + 1 ) );
		File.WriteAllText( path, text );
	}

	public static string ReadString( string path )
	{
		if( HasFileAtPath( path ) )
		{
			return File.ReadAllText( path );
		}
		else
		{
			return string.Empty;
		}
	}

	public static bool HasFileAtPath( string path )
	{
		return File.Exists( path );
	}

	/// <summary>
	/// Helper function to create a folder.
	/// Sourced from StackOverflow http://stackoverflow.com/questions/12594540/how-to-create-folder-with-c-sharp
	/// </summary>
	/// <param name="newFolder">New folder.</param>
	public static void CreateFolder(string newFolder)
	{
		// Build the folder path, skipping a trailing file name.
		string[] folderLayers = newFolder.Split('/');
		// Keeps a leading slash so absolute paths stay absolute. Empty segments from doubled or
		// trailing slashes are dropped below.
		string folderPathString = newFolder.StartsWith("/") ? "/" : string.Empty;
		
		for(int i = 0 ; i < folderLayers.Length ; i++)
		{
			if(!string.IsNullOrEmpty(folderLayers[i]))
			{
				if(i != folderLayers.Length - 1 || !folderLayers[i].Contains("."))
				{
					folderPathString += (folderPathString.Length > 0 && !folderPathString.EndsWith("/") ? "/" : "") + folderLayers[i];
				}
			}
			
		}
		
		// Now create the directory.
		if(folderPathString.Length > 0)
			Directory.CreateDirectory(folderPathString);
	}

	public static void DeleteFileAtPath( string path )
	{
		if( File.Exists( path ) )
		{
			File.Delete( path );
		}
	}
}
