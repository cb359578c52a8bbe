/*
 * Opens the configured folder via FileX.Open, doing nothing when the directory does not exist.
 */
using UnityEngine;
using System.IO;

public class OpenFolderPath : MonoBehaviour
{
	[FolderPath(20)]public string folderPath;

	public bool pathValid
	{
		get { return Directory.Exists(folderPath);}
	}
	
	public void OpenPath()
	{
		if(!pathValid) return;
		
		FileX.Open(folderPath);
	}
}
