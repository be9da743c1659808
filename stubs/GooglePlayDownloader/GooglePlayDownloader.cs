// Stand-in for the Android expansion-file plug-in (GooglePlayDownloader), written for this project's scripts.
// It talks to the device's storage and store; this machine is not Android, so there are no expansion files.
public static class GooglePlayDownloader {
	public static bool RunningOnAndroid() { return false; }
	public static string GetExpansionFilePath() { return null; }
	public static string GetMainOBBPath(string expansionFilePath) { return null; }
	public static string GetPatchOBBPath(string expansionFilePath) { return null; }
	public static void FetchOBB() { }
}
