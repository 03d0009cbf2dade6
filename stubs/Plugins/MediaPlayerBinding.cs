// Stands in for the iOS media player plugin (MediaPlayerBinding). Headless stand-in written from the
// game's calls: the device music player is never playing.
public static class MediaPlayerBinding
{
	public static bool isPlaying() { return false; }
}
