/*
 * Keeps track of which scene character the player controls, and saves and restores that choice as
 * a single name. On scene start it begins with the standard character. If a message says which
 * scene the player came from, it finds the matching scene-entry point, switches control to the
 * arriving character and walks it, and Gavin too when owned, along a two-point path. Update and
 * OnGUI add debug keys for game speed, screenshots and a scene-jump window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterManager : SerialisationBehaviour {
	// Hard coded character name required to handle character enter new scene interactions
	const string gavinItemName = "Gavin";
	
	public string StandardInteractiveCharacter;

	private string _interactiveCharacterName;
	/// <summary>
	/// The setter also resolves the Character, so interactiveCharacter becomes null when no
	/// character has that name.
	/// </summary>
	public string interactiveCharacterName {
		get {
			return _interactiveCharacterName;
		}
		private set {
			_interactiveCharacterName = value;
			
			interactiveCharacter = GetCharacter(value);
		}
	}
	
	/// <summary>
	/// The old character is hidden before the name changes, and the new one is shown after.
	/// SetActive does nothing when visibility is already at the requested state.
	/// </summary>
	public void SetInteractiveCharacter(Character character) {
		interactiveCharacter.SetActive(false);
		
		interactiveCharacterName = character.name;
		
		interactiveCharacter.SetActive(true);
	}
	
	[HideInInspector]
	public Character interactiveCharacter { get; private set; }
	
	public static CharacterManager instance { get; private set; }
	
	private List<Character> characters = new List<Character>();

	void Awake() {
		instance = this;
		
		// Only characters present at Awake are recorded, so GetCharacter cannot find characters
		// created later.
		characters.AddRange(FindObjectsOfType(typeof(Character)) as Character[]);
	}
	
	public override void Start ()
	{
		// The standard character is set before base.Start, so any name restored through
		// DeserialiseTokens replaces it. The scene-entry logic then runs last and can override
		// both.
		interactiveCharacterName = StandardInteractiveCharacter;

		base.Start ();
		
		SetInteractiveCharacterOnSceneEnter();
	}
 
	public override bool IsSingleInstance { get { return false; } }
	
	void SetInteractiveCharacterOnSceneEnter ()
	{
		CameFromSceneMessage message = CameFromSceneMessage.GetMessage();
		
		// With no message, nothing here changes the interactive character.
		if (message != null) { 
			EnterOtherSceneInteraction[] interactions = FindObjectsOfType (typeof(EnterOtherSceneInteraction)) as EnterOtherSceneInteraction[];
			
			// Find EnterOtherSceneInteraction prefab from levels this level a gets name mathing came from scene name
			foreach (EnterOtherSceneInteraction interaction in interactions) {
				
				// Every entry point whose otherSceneName matches is handled, not only the first.
				if (interaction.otherSceneName == message.sceneName) {
					
					// Find corresponding character and set it as active character
					Character incommingCharacter = GetCharacter (message.activeCharacterName);
					SetInteractiveCharacter(incommingCharacter);
					// Build path to the incoming character
					Vector2[] path = new Vector2[2];
					// Offsets are relative to the entry point's position. An entry at (10, 0) with
					// offsets (1, 0) and (3, 0) gives the path (11, 0) to (13, 0).
					path[0] = interaction.pointToWalkToOffset + interaction.transform.GetPosition2D();
					path[1] = interaction.OnEnterSceneWalkToOffset + interaction.transform.GetPosition2D();
					
					// Make the incoming character follow the path
					incommingCharacter.stateMachine.RunAction(new FollowPathCharacterAction(incommingCharacter, path));
					
					// Make the gavin character follow the appropriate path if gavin was collected
					if (InventoryManager.instance.IsItemOwnedByName(gavinItemName)) {
						// The path array is reused; the first character's mover already copied it.
						path[0] = interaction.OnEnterSceneGavinStartPoint + interaction.transform.GetPosition2D();
						path[1] = interaction.OnEnterSceneGavinWalkToOffset + interaction.transform.GetPosition2D();
						Character gavin = instance.GetCharacter(gavinItemName);
						gavin.stateMachine.RunAction(new FollowPathCharacterAction(gavin, path));
					}
										 
					// Unity's Destroy takes effect later in the frame, so the message is still
					// readable for the rest of this loop.
					Destroy (message.gameObject);
				}
			}
		}
	}

	protected override void DeserialiseTokens(string[] tokens)
	{
		interactiveCharacterName = tokens[0];
	}
	
	public override string GetSerialisedString ()
	{
		return interactiveCharacterName;
	}
	
	public Character GetCharacter(string name) {
		// A null or empty name, or a name with no match, returns null. If two characters share a
		// name, the first in the list wins.
		if (!string.IsNullOrEmpty (name) && characters.Exists(c => c.name == name))
		{
			return characters.First(c => c.name == name);
		}
		
		return null;
	}
	
	private bool showDebugWindow = false;
	private Vector2 sceneScrollPos = Vector2.zero;
	
	private float debugTimer = 0f;
	private const float debugTimeThreshold = 1f;
	
	/// <summary>
	/// Debug keys: D toggles the scene window, P and K take screenshots, and digits 1 to 9 set the
	/// game speed.
	/// </summary>
	void Update () {
		SetGameSpeed ();
			
		if (Input.GetKeyDown(KeyCode.D))
		{
			showDebugWindow = !showDebugWindow;
		}

		if (Input.GetKeyDown(KeyCode.P))
		{
			// Take hi resolution screenshot with watermark
			System.DateTime now = System.DateTime.Now;
			// The date and time fields are not zero-padded, so the file names vary in length.
			string filename = "Bertram-Screenshot-2x" +
							  now.Day.ToString() +
							  "-" + now.Month.ToString() +
						      "-" + now.Year.ToString() +
						      "--" + now.Hour.ToString() +
						      "-" + now.Minute.ToString() +
						      "-" + now.Second.ToString() +
							  ".png";
			
			// A supersize of 2 captures at twice the screen resolution.
			Application.CaptureScreenshot(filename, 2);
		}
		
		if (Input.GetKeyDown(KeyCode.K))
		{
			// Take regular screenshot no watermark
			System.DateTime now = System.DateTime.Now;
			string filename = "Bertram-Screenshot-" +
							  now.Day.ToString() +
							  "-" + now.Month.ToString() +
						      "-" + now.Year.ToString() +
						      "--" + now.Hour.ToString() +
						      "-" + now.Minute.ToString() +
						      "-" + now.Second.ToString() +
							  ".png";
			
			Application.CaptureScreenshot(filename);
		}
		
		// Debug menu shortcut for touch devices
		if (Input.touchCount >= 2) {
			// Time.deltaTime is scaled by Time.timeScale, so at speed 0.1 a two-finger hold needs
			// about ten real seconds to toggle.
			debugTimer += Time.deltaTime;
		}
		else {
			debugTimer = 0f;
		}
		
		// The timer is reset after each toggle, so a held two-finger touch toggles the window once
		// per second.
		if (debugTimer > debugTimeThreshold) {
			debugTimer = 0f;
			showDebugWindow = !showDebugWindow;
		}
	}
	
	/// <summary>
	/// These are the scene names shown as buttons in the debug window.
	/// </summary>
	string[] levels = new string[] {
		
		"BertramBedroom",
		"BertramStaircase",
		"BertramStudy",
		"BertramWifeRoom",
		"BertramHallway",
		"OutsideBertramHouse",
		"GeoffChaseScene",
		"StreetAfterChase",
		
		"OutsideAdventurersClub",
		"AdventurersClub",
		"DodoRoom",
		"ExclusiveHall",
		"HolmesRoom",
		
		"OutsideArthwipesHouse",
		"InsideArthwipesHouse",
		"AfterCoachRide",
		
		"GatedAlley",
		"OutsideFulchmucklesHouse",
		
		"OutsideRavishamsHouse",
		"RavishamStaircase",
		"BeforeDarkAlley",
		"DarkAlley",
		"DodgyDocks",
		"RavishamLivingRoom",
		"RavishamGarden_1",
		"RavishamGarden_2",
		"ManholeAlley",
		"StreetsweepersStreet",
		
		"Bridge",
		"FortuneTellerGate",
		
		"OutsideBruceHouse",
		"BruceLivingRoom",
		"Seance",
		"GhostChase",
		
		"AtGeoffsHouse",
		"InsideGeoffsHouse"
	};
	
	/// <summary>
	/// Each Begin call must be matched by its End call in reverse order.
	/// </summary>
	void OnGUI() {

		if (showDebugWindow)
		{
			GUILayout.BeginHorizontal();
			sceneScrollPos = GUILayout.BeginScrollView(sceneScrollPos);
			GUILayout.BeginVertical();

			foreach (string level in levels) {
				if (GUILayout.Button(level)) {
					LevelLoadManager.LoadLevel(level, false);
				}
			}
			
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			GUILayout.EndHorizontal();
		}
	}
	
	/// <summary>
	/// Keys 1 to 9 map to speeds 0.1, 0.5, 1, 2, 3, 4, 5, 6 and 7.
	/// </summary>
	private void SetGameSpeed() {
		
		if (Input.GetKeyDown(KeyCode.Alpha1)) {
			SetGameSpeed(0.1f);
		}

		if (Input.GetKeyDown(KeyCode.Alpha2)) {
			SetGameSpeed(0.5f);
		}

		if (Input.GetKeyDown(KeyCode.Alpha3)) {
			SetGameSpeed(1f);
		}

		if (Input.GetKeyDown(KeyCode.Alpha4)) {
			SetGameSpeed(2f);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha5)) {
			SetGameSpeed(3f);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha6)) {
			SetGameSpeed(4f);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha7)) {
			SetGameSpeed(5f);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha8)) {
			SetGameSpeed(6f);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha9)) {
			SetGameSpeed(7f);
		}
	}
	
	private void SetGameSpeed(float speed) {
		// timeScale is global, so this changes the speed of all scaled time in the game.
		Time.timeScale = speed;
	}
}
