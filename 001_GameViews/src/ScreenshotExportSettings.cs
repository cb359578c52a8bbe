using System.IO;
using UnityEngine;

/// <summary>
/// What ScreenshotExporter writes: the texture, and the folder and file name (without extension) to
/// write it to in the given format.
/// </summary>
public class ScreenshotExportSettings
{
	public readonly Texture2D texture;
	public readonly string directory;
	public readonly string fileName;
	public readonly ScreenshotExportFormat format;

	/// <param name="quality">JPEG quality; PNG ignores it.</param>
	public ScreenshotExportSettings(Texture2D texture, string directory, string fileName, ScreenshotExportFormat format, int quality)
	{
		this.texture = texture;
		this.directory = directory;
		this.fileName = fileName;
		this.format = format;
	}

	/// <summary>
	/// E.g. "…/<product> Screenshots/game_postcard_1.png".
	/// </summary>
	public string filePath
	{
		get { return Path.Combine(directory, fileName + "." + format.ToString().ToLower()); }
	}
}
