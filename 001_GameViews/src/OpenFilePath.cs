/*
 * Opens the configured file via FileX.Open, doing nothing if it does not exist.
 */
using UnityEngine;
using System.IO;

public class OpenFilePath : MonoBehaviour
{
	[FilePath(20)]public string filePath;

	public bool pathValid
	{
		get { return File.Exists(filePath);}
	}
	
	public void OpenPath()
	{
		if(!pathValid) return;
		
		FileX.Open(filePath);
	}
}
