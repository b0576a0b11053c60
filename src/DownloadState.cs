/// <summary>
/// State of a Downloader.
/// </summary>
public enum DownloadState {
	NotStarted,
	Downloading,
	Completed,
	Error
}
