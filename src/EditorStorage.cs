/*
 * Reads and writes whole files as bytes or text, and creates the parent folders first when saving.
 * A missing file reads back as an empty array or an empty string, and copying skips a missing
 * source.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Editor storage is for reading and saving data in the Editor
/// environment ONLY!
/// </summary>
public class EditorStorage
{
	public static void SaveBytes(string path, byte[] bytes)
	{
		// The substring keeps everything up to and including the last '/', so "Data/Saves/a.bin"
		// creates "Data/Saves/"; a path with no '/' gives an empty string and no folder is
		// created.
		CreateFolder(path.Substring(0, path.LastIndexOf('/') + 1));
		
		using(FileStream fs = new FileStream(path, FileMode.Create))
		using(BinaryWriter bw = new BinaryWriter(fs))
		{
			bw.Write(bytes);
			bw.Close();
		}
	}
	
	public static byte[] ReadBytes(string path)
	{
		if(HasFileAtPath(path))
		{
			List<byte> byteList = new List<byte>();
			
			// Reads in 16384-byte chunks until Read returns 0, and adds only the bytes actually
			// read on each pass.
			byte[] buffer = new byte[16384];
			
			using(FileStream fs = new FileStream(path, FileMode.Open))
			using(BinaryReader br = new BinaryReader(fs))
			{
				int read = br.Read(buffer, 0, 16384);
				
				while(read > 0)
				{
					for(int i = 0 ; i < read ; i++)
					{
						byteList.Add(buffer[i]);
					}
					
					read = br.Read(buffer, 0, 16384);
				}
				
				return byteList.ToArray();
			}
		}
		
		return new byte[0];
	}
	
	public static void SaveString(string path, string text)
	{
		CreateFolder(path.Substring(0, path.LastIndexOf('/') + 1));
		
		using(FileStream fs = new FileStream(path, FileMode.Create))
		using(TextWriter tw = new StreamWriter(fs))
		{
			tw.Write(text);
			tw.Close();
		}
	}
	
	public static string ReadString(string path)
	{
		if(HasFileAtPath(path))
		{
			using(FileStream fs = new FileStream(path, FileMode.Open))
			using(TextReader tr = new StreamReader(fs))
			{
				return tr.ReadToEnd();
			}
		}
		
		return string.Empty;
	}
	
	public static bool HasFileAtPath(string path)
	{
		return File.Exists(path);
	}
	
	public static void CreateFolder(string newFolder)
	{
		// Empty segments are dropped, so "a//b/" becomes "a/b"; a leading "/" is kept by prefixing
		// the first segment with it.
		string[] split = newFolder.Split('/');
		
		string composite = string.Empty;
		
		for(int i = 0 ; i < split.Length ; ++i)
		{
			if(!string.IsNullOrEmpty(split[i]))
			{
				// Avoid creating the file, by trimming off the last split if we find a period in it.
				if(i != split.Length - 1 || !split[i].Contains("."))
				{
					composite = (composite.Length == 0 && !newFolder.StartsWith("/")) ? split[i] : composite + "/" + split[i];
				}
			}
		}
		
		if(composite.Length > 0)
			Directory.CreateDirectory(composite);
	}
	
	public static void DeleteFileAtPath(string path)
	{
		File.Delete(path);
	}
	
	public static string[] AllFilesAtPath( string a_Path, string a_SearchPattern )
	{
		// Remove trailing "/" as it creates a bug where C# can't find the directory.
		if(a_Path.EndsWith("/"))
		{
			// Only one trailing slash is removed.
			a_Path = a_Path.Substring(0, a_Path.Length-1);
		}
		
		return Directory.GetFiles( a_Path, a_SearchPattern );
	}
	
	public static void CopyFile( string a_SourcePath, string a_DestinationPath )
	{
		if( HasFileAtPath(a_SourcePath) )
		{
			byte[] bytes = ReadBytes( a_SourcePath );
			SaveBytes( a_DestinationPath, bytes );
		}
	}
	
	public static void MoveFile( string a_SourcePath, string a_DestinationPath )
	{
		// The source is deleted only after CopyFile returns, so an exception during the write
		// leaves the source in place.
		CopyFile (a_SourcePath, a_DestinationPath);
		
		DeleteFileAtPath(a_SourcePath);
	}
}
