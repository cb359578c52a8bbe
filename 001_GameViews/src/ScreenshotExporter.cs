using System;
using System.IO;

/// <summary>
/// Writes a screenshot to its file, creating the folder if needed.
/// </summary>
public static class ScreenshotExporter
{
	public static void Export(ScreenshotExportSettings settings)
	{
		// The engine stand-in encodes PNG only.
		if (settings.format != ScreenshotExportFormat.PNG)
			throw new NotSupportedException("Screenshots can only be exported as PNG.");

		Directory.CreateDirectory(settings.directory);
		File.WriteAllBytes(settings.filePath, settings.texture.EncodeToPNG());
		Utils.Log("Screenshot saved to " + settings.filePath);
	}
}
