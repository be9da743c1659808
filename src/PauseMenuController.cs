/*
 * Runs the in-game pause menu. Awake builds the load, settings, localization and cityscape panels
 * from prefabs and hides them. Open, which Escape toggles with Close, shows the pause widget,
 * hides the dialogue, the inventory and any open dead-head panel, blocks touch input with a token
 * and sets timeScale to 0; Close undoes each of these steps. Transition moves between the pause
 * widget and settings with realtime fades and a camera move, and blocks other transitions and
 * Close until it is done. Quit saves and loads the main menu scene.
 */
using System.Collections;
using UnityEngine;

public class PauseMenuController : MonoBehaviour
{
    public GameObject pauseWidget;
    public GameObject pauseButton;
    public GameObject deadHeadPanel;
    public GameObject loadGamePanelPrefab;
    public GameObject settingsPanelPrefab;
    public GameObject localizationPanelPrefab;
    public GameObject dialogue;
    public GameObject inventory;
    public GameObject cityscapePrefab;
    public string mainMenuSceneName = "MainMenu";

    private GameObject loadMenuPanelInstance;
    private GameObject settingsPanelInstance;
    private GameObject localizationPanelInstance;
    private GameObject cityScapeInstance;

    public AnimationCurve cameraMoveCurve;
    public AnimationCurve panelFadeCurve;
    private GameObject currentPanelOpened;
    private bool transitioning = false;
    public Transform cameraTransform;
    public Camera hintCamera;

    public float settingsOffset = -350;

    private TokenCounter.Token inputDisabledToken;
    private TokenCounter.Token inventoryHiddenToken;
    private bool opened = false;
    /// <summary>
    /// Records whether the dead-head panel was showing when the menu opened, so Close reopens it
    /// only in that case.
    /// </summary>
    private bool deadHeadPanelOpen = false;

	private void Awake()
	{
        loadMenuPanelInstance = NGUITools.AddChild(gameObject, loadGamePanelPrefab);
        loadMenuPanelInstance.GetComponent<LoadMenuPanel>().onBackButtonPressed += PauseBackButtonPressed;
        loadMenuPanelInstance.SetActive(false);

        settingsPanelInstance = NGUITools.AddChild(gameObject, settingsPanelPrefab);
        settingsPanelInstance.AddComponent<VignetteScaling>();
        settingsPanelInstance.GetComponent<SettingsMenuController>().onBackButtonPressed += PauseBackButtonPressed;
        settingsPanelInstance.transform.localPosition = new Vector3(0, settingsOffset, 0);
        settingsPanelInstance.SetActive(false);

        localizationPanelInstance = NGUITools.AddChild(pauseWidget, localizationPanelPrefab);
        localizationPanelInstance.SetActive(false);

        cityScapeInstance = NGUITools.AddChild(gameObject, cityscapePrefab);
        cityScapeInstance.SetActive(false);
	}
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(opened)
			{
				Close();
			}
			else
			{
				Open();
			}
		}
	}

    public void Open()
	{
		// Pausing is refused while an item is animating into the inventory.
		if(InventoryGUI.instance != null && InventoryGUI.instance.AnimatingAddingItem)
		{
			return;
		}
		
		opened = true;
		pauseWidget.SetActive(true);
		pauseButton.SetActive(false);
        localizationPanelInstance.SetActive(true);
        cityScapeInstance.SetActive(true);
        hintCamera.enabled = false;

        if(deadHeadPanel != null)
        {
            deadHeadPanelOpen = deadHeadPanel.activeSelf;
            deadHeadPanel.SetActive(false);
        }

        currentPanelOpened = pauseWidget;

        if (TouchManager.instance != null)
        {
            // The token is kept so Close can remove this exact one from the counter.
            inputDisabledToken = TouchManager.instance.disabledTokenCounter.AddToken();
        }

		if(InventoryGUI.instance != null)
		{
			InventoryManager.instance.DeselectItem();
			inventory.SetActive(false);
		}
		dialogue.SetActive(false);
        // Freezes scaled time, so only realtime tweens such as those in Transition keep running.
        Time.timeScale = 0;
	}

	public void Close()
	{
        // Closing during a transition is ignored; otherwise the running coroutine would keep
        // switching panels after the menu closed.
        if (transitioning)
            return;

		opened = false;
		currentPanelOpened.SetActive(false);
		// Resets the camera to the start of the curve, which is where the pause widget is shown,
		// in case the menu was left on settings.
		cameraTransform.localPosition = new Vector3(0, cameraMoveCurve.Evaluate(0), 0);
		pauseWidget.SetActive(false);
		pauseButton.SetActive(true);
        cityScapeInstance.SetActive(false);
        hintCamera.enabled = true;

        if (deadHeadPanelOpen && deadHeadPanel != null)
        {
            deadHeadPanel.SetActive(true);
        }
        localizationPanelInstance.SetActive(false);

		if(InventoryGUI.instance != null)
		{
			inventory.SetActive(true);
		}
        if (TouchManager.instance != null)
        {
            TouchManager.instance.disabledTokenCounter.RemoveToken(inputDisabledToken);
        }

		dialogue.SetActive(true);
        // Restores a time scale of 1, whatever it was before Open.
        Time.timeScale = 1;
	}

    private IEnumerator Transition(GameObject panel)
    {
        transitioning = true;

        UIPanel currentPanel = currentPanelOpened.GetComponent<UIPanel>();
        UIPanel newPanel = panel.GetComponent<UIPanel>();
        float cameraStartValue = 0;
        // The camera tween samples the whole move curve over the move curve's length.
        float cameraEndValue = cameraMoveCurve.lastTime();
        // Going back to the pause widget runs the camera curve in reverse, from its last time back
        // to 0.
        if (panel == pauseWidget)
        {
            cameraStartValue = cameraEndValue;
            cameraEndValue = 0;
        }
        StartCoroutine(pTween.RealtimeTo(cameraMoveCurve.lastTime(), cameraStartValue, cameraEndValue,
                                t => cameraTransform.localPosition = new Vector3(0, cameraMoveCurve.Evaluate(t), 0)));
        // The outgoing panel samples the fade curve forwards and the incoming one samples it
        // backwards, so one curve serves both fades.
        yield return StartCoroutine(pTween.RealtimeTo(panelFadeCurve.lastTime(), 0, 1, t => currentPanel.alpha = panelFadeCurve.Evaluate(t)));
        // The old panel is hidden, and the new one shown at alpha 0, only after the fade-out
        // finishes.
        currentPanelOpened.SetActive(false);
        newPanel.alpha = 0;
        panel.SetActive(true);
        yield return StartCoroutine(pTween.RealtimeTo(panelFadeCurve.lastTime(), 1, 0, t => newPanel.alpha = panelFadeCurve.Evaluate(t)));
        // Set last, so a Close after the transition hides the panel that is now shown.
        currentPanelOpened = panel;

        transitioning = false;
    }

    public void SettingsButtonPressed()
    {
		if(!transitioning)
		{
		    StartCoroutine(Transition(settingsPanelInstance));
		}
    }

    public void PauseBackButtonPressed()
	{
		if(!transitioning)
		{
	        StartCoroutine(Transition(pauseWidget));
		}
    }

    public void PauseButtonPressed()
    {
        // Switches to the load panel at once, with no transition; its back button later returns
        // through Transition.
        pauseWidget.SetActive(false);
        loadMenuPanelInstance.SetActive (true);
        currentPanelOpened = loadMenuPanelInstance;
    }

    public void Quit()
    {
        if (SaveGameInfoHandler.instance != null)
        {
            SaveGameInfoHandler.instance.SerialiseAndDestroy();
        }
        // The save runs before the manager object is destroyed and the main menu scene is loaded.
        SerialisationManager.instance.Save();
        Destroy(SerialisationManager.instance.gameObject);
        LevelLoadManager.LoadLevel(mainMenuSceneName, false);
    }
}
