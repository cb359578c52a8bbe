/// <summary>
/// Two image formats, PNG or JPEG, for exporting screenshots.
/// </summary>
public enum ScreenshotExportFormat { PNG, JPEG }
