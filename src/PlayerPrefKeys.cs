/// <summary>
/// Preference names shared between classes.
/// </summary>
public static class PlayerPrefKeys {
	// The save slot SaveGameInfoHandler loads is the save SerialisationManager reads.
	public const string currentSaveGameName = SerialisationManager.lastActiveSaveGameKey;
}
