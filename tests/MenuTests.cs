/*
 * Tests drive the main menu, pause menu, settings, credits, language choice and start-up check in
 * scenes built in code. Small helpers create game objects and wire the fields each controller
 * reads. BuildMainMenu and BuildPausedLevel hand a builder to EngineHost.BuildScene and Step once
 * before the test acts. Level tests register builders by name so Application.LoadLevel can rebuild
 * a level. Each test starts with Fresh, presses the public button handlers, advances time with Run
 * or Step, and ends by asserting EngineHost.errors is empty.
 */
using System;
using UnityEngine;
using Xunit;

// The main menu, the pause menu, settings, credits, language choice and the start-up check.
public class MenuTests {
	/// <summary>
	/// The address WebsiteButtonPressed must hand to the host; the settings test looks for it in
	/// EngineHost.openedUrls.
	/// </summary>
	const string website = "www.adventure-game.example";

	/// <summary>
	/// Straight line over time 0 to 1, so the curve's last value is where a finished animation
	/// ends: MainMenu's camera curve (0, -400) leaves the camera at y -400.
	/// </summary>
	static AnimationCurve Curve(float from, float to) { return AnimationCurve.Linear(0, from, 1, to); }

	/// <summary>
	/// The tag is set only when one is given, before parenting; a null parent leaves the object at
	/// the scene root. The cameras and the subtitle label are later found by their tags.
	/// </summary>
	static GameObject Go(string name, Transform parent = null, string tag = null) {
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// The UIPanel is what the crossfade test reads alpha from.
	/// </summary>
	static GameObject Panel(string name, Transform parent = null) {
		GameObject go = Go(name, parent);
		go.AddComponent<UIPanel>();
		return go;
	}

	/// <summary>
	/// The three checkboxes are sprites under the panel; the tests read each sprite's enabled flag
	/// as the checkbox's on or off state.
	/// </summary>
	static SettingsMenuController Settings(GameObject go) {
		SettingsMenuController s = go.AddComponent<SettingsMenuController>();
		s.soundEffectsCheckbox = Go("Sound", go.transform).AddComponent<UI2DSprite>();
		s.musicCheckbox = Go("Music", go.transform).AddComponent<UI2DSprite>();
		s.subtitlesCheckbox = Go("Subtitles", go.transform).AddComponent<UI2DSprite>();
		return s;
	}

	/// <summary>
	/// An empty slot array gives the load panel no save buttons to fill in these menu tests.
	/// </summary>
	static LoadMenuPanel Load(GameObject go) {
		LoadMenuPanel l = go.AddComponent<LoadMenuPanel>();
		l.buttons = Go("Buttons", go.transform).AddComponent<UIWidget>();
		l.overrideDialogue = Go("Override", go.transform).AddComponent<UIWidget>();
		l.saveGameButtons = new UIWidget[0];
		return l;
	}

	/// <summary>
	/// Both cameras are tagged, so the main menu can find its camera by tag once this has run.
	/// </summary>
	static void Cameras() {
		Go("Main Camera", null, "MainCamera").AddComponent<Camera>().orthographic = true;
		Go("UI Camera", null, "UICamera").AddComponent<Camera>().orthographic = true;
	}

	static UILabel Label(string key, Transform parent = null, string tag = null) {
		GameObject go = Go("Label", parent, tag);
		UILabel label = go.AddComponent<UILabel>();
		// The text comes from this key: in the language test, "Play" becomes "Spielen" once German
		// is chosen.
		go.AddComponent<UILocalize>().key = key;
		return label;
	}

	// The main menu level: its three panels, the "our games" panel, the language panel and the dialogue label.
	static MainMenuController MainMenu() {
		// Cameras must come first, because cameraTransform is looked up by the MainCamera tag
		// further down.
		Cameras();
		Go("Save").AddComponent<SerialisationManager>();
		// An empty-key label tagged Dialogue is the subtitle line; the settings test finds it by
		// tag and checks that its enabled flag follows the subtitles setting.
		Label("", null, "Dialogue");
		Go("Dialogue").AddComponent<DialogueManager>();
		MainMenuController menu = Go("Menu").AddComponent<MainMenuController>();
		menu.mainMenuPanel = Panel("Main");
		menu.loadMenuPanel = Panel("Load");
		Load(menu.loadMenuPanel);
		menu.settingsMenuPanel = Panel("Settings");
		Settings(menu.settingsMenuPanel);
		menu.OurGamePanel = Go("OurGames");
		// Starts hidden so the "our games" test can see whether OpenOurGamePanel showed it.
		menu.OurGamePanel.SetActive(false);
		menu.cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
		menu.cameraMoveCurve = Curve(0, -400);
		menu.panelFadeCurve = Curve(1, 0);
		return menu;
	}

	static MainMenuController BuildMainMenu() {
		MainMenuController menu = null;
		// BuildScene takes an action, so the controller is captured from inside the builder; the
		// one Step afterwards runs a frame on the new scene before the test acts.
		EngineHost.BuildScene(() => menu = MainMenu());
		EngineHost.Step();
		return menu;
	}

	// A game level with the pause menu (its sub-panels made from prefabs), the touch manager and a saved object.
	static PauseMenuController GameLevel() {
		// The load and settings panels are prefabs; the sub-panel test later finds the settings
		// instance among the pause menu's children.
		GameObject loadPrefab = EngineHost.CreatePrefab("LoadPanel");
		loadPrefab.AddComponent<UIPanel>();
		Load(loadPrefab);
		GameObject settingsPrefab = EngineHost.CreatePrefab("SettingsPanel");
		settingsPrefab.AddComponent<UIPanel>();
		Settings(settingsPrefab);
		Cameras();
		Go("Save").AddComponent<SerialisationManager>();
		// This save key lets the touch manager's input state come back when the level is loaded
		// again in the quit test.
		Go("Touch").AddComponent<TouchManager>().serialisationGuid = "Touch";
		PauseMenuController pause = Go("Pause").AddComponent<PauseMenuController>();
		pause.pauseWidget = Panel("PauseWidget", pause.transform);
		pause.pauseWidget.SetActive(false);
		pause.pauseButton = Go("PauseButton");
		// Left active so the tests can check that Open hides it and Close shows it again.
		pause.deadHeadPanel = Go("DeadHead");
		pause.loadGamePanelPrefab = loadPrefab;
		pause.settingsPanelPrefab = settingsPrefab;
		pause.localizationPanelPrefab = EngineHost.CreatePrefab("Languages");
		pause.cityscapePrefab = EngineHost.CreatePrefab("Cityscape");
		pause.dialogue = Go("DialogueLabel");
		pause.inventory = Go("Inventory");
		pause.cameraTransform = Go("PauseCamera").transform;
		pause.hintCamera = Go("HintCamera").AddComponent<Camera>();
		// A finished move to a sub-panel leaves the pause camera at y -350, as the sub-panel test
		// asserts.
		pause.cameraMoveCurve = Curve(0, -350);
		pause.panelFadeCurve = Curve(1, 0);
		return pause;
	}

	static PauseMenuController BuildPausedLevel() {
		PauseMenuController pause = null;
		EngineHost.BuildScene(() => pause = GameLevel());
		EngineHost.Step();
		return pause;
	}

	static void Fresh() {
		// PlayerPrefs holds the settings and saves across a restart, so it is cleared here;
		// musicEnabled is static and would otherwise carry over from an earlier test.
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		MusicPlayer.musicEnabled = true;
	}

	[Fact]
	public void MainMenuPanelsCrossfadeWithTheCameraAndGoBack() {
		Fresh();
		MainMenuController menu = BuildMainMenu();
		Transform camera = menu.cameraTransform;
		menu.cameraMoveCurve = AnimationCurve.Linear(0, 0, 2, -400);   // longer than the fade

		menu.OpenSettingsPanel();
		EngineHost.Step();
		menu.OpenSaveGamePanel();   // dropped: a transition is running
		// 2.5 s covers the 2 s camera curve, so the camera ends exactly at the curve's last value
		// of -400.
		EngineHost.Run(2.5f);
		Assert.True(menu.settingsMenuPanel.activeSelf);
		Assert.False(menu.mainMenuPanel.activeSelf);
		Assert.False(menu.loadMenuPanel.activeSelf);
		Assert.Equal(1f, menu.settingsMenuPanel.GetComponent<UIPanel>().alpha, 3);
		Assert.Equal(-400f, camera.localPosition.y, 1);

		// Back reverses the move, so the camera returns to the curve's start value of 0.
		menu.settingsMenuPanel.GetComponent<SettingsMenuController>().BackButtonPressed();
		EngineHost.Run(2.5f);
		Assert.True(menu.mainMenuPanel.activeSelf);
		Assert.False(menu.settingsMenuPanel.activeSelf);
		Assert.Equal(0f, camera.localPosition.y, 1);

		menu.OpenSaveGamePanel();
		EngineHost.Run(2.5f);
		Assert.True(menu.loadMenuPanel.activeSelf);
		menu.loadMenuPanel.GetComponent<LoadMenuPanel>().OnBackButtonPressed();
		EngineHost.Run(2.5f);
		Assert.True(menu.mainMenuPanel.activeSelf);
		Assert.False(menu.loadMenuPanel.activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void OurGamesPanelOpensOnlyOnlineOnceThePromotionIsFetched() {
		Fresh();
		MainMenuController menu = BuildMainMenu();
		MoreGameControl promotion = Go("Promotion").AddComponent<MoreGameControl>();
		promotion.isDone = true;
		// The host is still at its reset reachability here, so the panel stays shut even though
		// the promotion is done.
		menu.OpenOurGamePanel();
		Assert.False(menu.OurGamePanel.activeSelf);

		// Now online but the promotion is not fetched: it still stays shut. Only online with
		// isDone set does it open.
		EngineHost.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		promotion.isDone = false;
		menu.OpenOurGamePanel();
		Assert.False(menu.OurGamePanel.activeSelf);

		promotion.isDone = true;
		menu.OpenOurGamePanel();
		Assert.True(menu.OurGamePanel.activeSelf);
		menu.CloseOurGame();
		Assert.False(menu.OurGamePanel.activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PauseByEscapeOrButtonFreezesTimeAndInputUntilClosed() {
		Fresh();
		PauseMenuController pause = BuildPausedLevel();

		// Escape toggles the pause: the first press opens it, the second closes it.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(TouchManager.instance.InputDisabled);
		Assert.True(pause.pauseWidget.activeSelf);
		Assert.False(pause.pauseButton.activeSelf);
		Assert.False(pause.dialogue.activeSelf);
		Assert.False(pause.hintCamera.enabled);
		// With time scale 0, a second of Run leaves Time.time unchanged.
		float time = Time.time;
		EngineHost.Run(1f);
		Assert.Equal(time, Time.time);

		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(TouchManager.instance.InputDisabled);
		Assert.False(pause.pauseWidget.activeSelf);
		Assert.True(pause.pauseButton.activeSelf);
		Assert.True(pause.dialogue.activeSelf);
		Assert.True(pause.hintCamera.enabled);

		TouchManager.instance.disabledTokenCounter.AddToken();   // held by a cutscene
		// A token already held by something else does not stop the pause from freezing time.
		pause.Open();   // the pause button
		Assert.Equal(0f, Time.timeScale);
		pause.Close();
		Assert.True(TouchManager.instance.InputDisabled);   // closing frees only the pause's own token
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PauseSubPanelsRunOnRealTimeAndCloseWaitsForTheTransition() {
		Fresh();
		PauseMenuController pause = BuildPausedLevel();
		// The true argument includes inactive children, and the settings instance starts inactive.
		GameObject settings = pause.GetComponentInChildren<SettingsMenuController>(true).gameObject;
		pause.Open();
		Assert.False(pause.deadHeadPanel.activeSelf);

		pause.SettingsButtonPressed();
		EngineHost.Step();
		pause.Close();   // ignored mid-transition
		EngineHost.Run(2.5f);
		// Time stays frozen, yet the 2.5 s run completes the move, so sub-panel transitions run on
		// real time.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(settings.activeSelf);
		Assert.False(pause.pauseWidget.activeSelf);
		Assert.Equal(-350f, pause.cameraTransform.localPosition.y, 1);
		settings.GetComponent<SettingsMenuController>().BackButtonPressed();
		EngineHost.Run(2.5f);
		Assert.True(pause.pauseWidget.activeSelf);
		Assert.False(settings.activeSelf);
		LoadMenuPanel load = pause.GetComponentInChildren<LoadMenuPanel>(true);
		pause.PauseButtonPressed();
		load.OnBackButtonPressed();
		EngineHost.Run(2.5f);
		Assert.True(pause.pauseWidget.activeSelf && !load.gameObject.activeSelf);

		pause.Close();
		// Open hid the dead-head panel; Close brings it back only because it was active when the
		// game paused, as the next three calls show.
		Assert.True(pause.deadHeadPanel.activeSelf);   // shown again: it was open when the game paused
		pause.deadHeadPanel.SetActive(false);
		pause.Open();
		pause.Close();
		Assert.False(pause.deadHeadPanel.activeSelf);
		pause.Open();
		pause.SettingsButtonPressed();
		EngineHost.Run(2.5f);
		// Closing while a sub-panel is open also hides that panel and returns the camera to y 0.
		pause.Close();
		Assert.False(settings.activeSelf);
		Assert.Equal(0f, pause.cameraTransform.localPosition.y, 1);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void QuitFromPauseSavesTheGameAndReturnsToTheMainMenu() {
		Fresh();
		// Quit loads MainMenu by name, so its builder must be registered first.
		EngineHost.RegisterLevel("MainMenu", () => MainMenu());
		PauseMenuController pause = BuildPausedLevel();
		// Input is off when the game is saved on quitting; after the reload it must still be off.
		TouchManager.instance.inputEnabled = false;
		pause.Open();
		pause.Quit();
		EngineHost.Step();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(GameObject.Find("Menu").GetComponent<MainMenuController>().mainMenuPanel.activeSelf);

		EngineHost.RegisterLevel("Game", () => GameLevel());
		Application.LoadLevel("Game");   // the game is loaded again
		EngineHost.Run(0.1f);
		Assert.False(TouchManager.instance.inputEnabled);
		Assert.Empty(EngineHost.errors);
	}

	static SettingsMenuController OpenSettings() {
		MainMenuController menu = BuildMainMenu();
		menu.OpenSettingsPanel();
		// 2.5 s lets the opening transition finish, so the settings panel is active when it is
		// returned.
		EngineHost.Run(2.5f);
		return menu.settingsMenuPanel.GetComponent<SettingsMenuController>();
	}

	[Fact]
	public void SettingsAreKeptAcrossARestartAndTheWebsiteOpens() {
		Fresh();
		SettingsMenuController settings = OpenSettings();
		Assert.True(settings.soundEffectsCheckbox.enabled);   // defaults: sound and music on, subtitles off
		Assert.True(settings.musicCheckbox.enabled);
		Assert.False(settings.subtitlesCheckbox.enabled);
		UILabel subtitle = GameObject.FindGameObjectWithTag("Dialogue").GetComponent<UILabel>();
		Assert.False(subtitle.enabled);

		settings.SoundEffectsButtonPressed();
		settings.MusicButtonPressed();
		settings.SubtitlesButtonPressed();
		// Sound off is seen as a global NGUI volume of 0.
		Assert.Equal(0f, NGUITools.soundVolume);
		Assert.False(MusicPlayer.musicEnabled);
		Assert.True(DialogueManager.instance.SubtitlesEnabled);
		// The label is enabled one Step later, not at once.
		EngineHost.Step();
		Assert.True(subtitle.enabled);
		settings.WebsiteButtonPressed();
		Assert.Contains(website, EngineHost.openedUrls);
		// This level builds its own Dialogue label and manager, so the subtitle setting must reach
		// a fresh label in a new scene.
		EngineHost.RegisterLevel("Game", () => { GameLevel(); Label("", null, "Dialogue"); Go("Dialogue").AddComponent<DialogueManager>(); });
		Application.LoadLevel("Game");   // into a room: its line shows without opening the settings
		EngineHost.Run(0.1f);
		Assert.True(GameObject.FindGameObjectWithTag("Dialogue").GetComponent<UILabel>().enabled);

		// Reset keeps PlayerPrefs, so the three settings must come back from there; musicEnabled
		// is set back to true so that the later false can only come from the saved setting.
		EngineHost.Reset();   // a restart
		MusicPlayer.musicEnabled = true;
		settings = OpenSettings();
		Assert.False(settings.soundEffectsCheckbox.enabled);
		Assert.Equal(0f, NGUITools.soundVolume);
		Assert.False(settings.musicCheckbox.enabled);
		Assert.False(MusicPlayer.musicEnabled);
		Assert.True(settings.subtitlesCheckbox.enabled);
		Assert.True(DialogueManager.instance.SubtitlesEnabled);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void CreditsRollThenReturnToTheMainMenuOrEndOnAClick() {
		Fresh();
		Transform roll = null;
		EngineHost.RegisterLevel("MainMenu", () => MainMenu());
		EngineHost.RegisterLevel("CreditsMenu", () => {
			CreditsGUI credits = Go("Credits").AddComponent<CreditsGUI>();
			credits.creditsRoll = roll = Go("Roll").transform;
			credits.creditLength = 60;
		});
		SettingsMenuController settings = BuildMainMenu().settingsMenuPanel.GetComponent<SettingsMenuController>();
		settings.CreditsButtonPressed();
		EngineHost.Step();
		Assert.Equal("CreditsMenu", Application.loadedLevelName);
		// The credits level builds no SerialisationManager, so the null shows the main menu's
		// manager did not carry over the load.
		Assert.True(SerialisationManager.instance == null);

		EngineHost.Run(1f);
		// At 30 units a second, one second moves the roll about 30.
		Assert.InRange(roll.localPosition.y, 29f, 32f);
		EngineHost.Run(3f);   // 60 units at 30 a second, then 1.5 s of logo
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Application.LoadLevel("CreditsMenu");
		EngineHost.Step();
		// A tap anywhere ends the credits early.
		EngineHost.Tap(Vector2.zero);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ChoosingALanguageRelocalisesLabelsAndFonts() {
		Fresh();
		// English maps Play to itself, so the label reads "Play" before any language is chosen.
		Localization.instance.languages["English"] = new System.Collections.Generic.Dictionary<string, string> { { "Play", "Play" } };
		Localization.instance.languages["German"] = new System.Collections.Generic.Dictionary<string, string> { { "Play", "Spielen" } };
		Font german = new Font();
		UILabel label = null;
		LocalizationMenuPanel panel = null;
		LocalizationSelectLanguageButton button = null;
		EngineHost.BuildScene(() => {
			label = Label("Play");
			LocaizedFontSwitcher fonts = label.gameObject.AddComponent<LocaizedFontSwitcher>();
			// A font is given for German only, so choosing German must put this font on the label.
			fonts.fonts.Add(new LocaizedFontSwitcher.LanguageFont { language = "German", font = german });
			panel = Go("Languages").AddComponent<LocalizationMenuPanel>();
			panel.selectionWidget = Panel("Selection", panel.transform).GetComponent<UIPanel>();
			panel.selectionWidget.gameObject.SetActive(false);
			button = Go("German", panel.transform).AddComponent<LocalizationSelectLanguageButton>();
			button.localizationKey = "German";
		});
		EngineHost.Step();
		Assert.Equal("Play", label.text);

		// Opening the panel shows the selection widget that was built hidden.
		panel.OnOpen();
		Assert.True(panel.selectionWidget.gameObject.activeSelf);
		button.OnClicked();
		Assert.Equal("German", Localization.instance.currentLanguage);
		Assert.Same(german, label.trueTypeFont);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void StartUpSkipsTheExpansionFileCheckOffAndroid() {
		Fresh();
		EngineHost.RegisterLevel("MainMenu", () => MainMenu());
		DownloadObbExample check = null;
		EngineHost.BuildScene(() => {
			check = Go("Obb").AddComponent<DownloadObbExample>();
			check.explanationLabel = Go("Explanation").AddComponent<UILocalize>();
			check.button = Go("Download");
		});
		// Off Android, one Step is enough for the check to move on to MainMenu and show its main
		// panel.
		EngineHost.Step();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(MainMenuController.instance.mainMenuPanel.activeSelf);
		Assert.Empty(EngineHost.errors);
	}
}
