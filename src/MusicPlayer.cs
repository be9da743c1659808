/// <summary>
/// The music setting; MusicController stays silent while it is off.
/// </summary>
public static class MusicPlayer {
	public static bool musicEnabled = true;
}
