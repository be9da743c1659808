/*
 * Switches between the main, load and settings menu panels. A coroutine fades the current panel
 * out while moving the camera along a curve, then fades the new panel in. Awake registers the
 * singleton, subscribes to the back events of the load and settings panels, and leaves only the
 * main panel visible. OpenPanel ignores requests while a transition runs, so quick clicks can't
 * overlap transitions. The "our game" panel is toggled directly, without any transition.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour
{
    public GameObject mainMenuPanel;
    public GameObject loadMenuPanel;
    public GameObject settingsMenuPanel;
    public GameObject OurGamePanel;
    /// <summary>
    /// The panel faded out by the next transition; it changes only when a transition completes.
    /// </summary>
    private GameObject currentPanelOpened;

    public Transform cameraTransform;
    public AnimationCurve cameraMoveCurve;
    public AnimationCurve panelFadeCurve;

    public static MainMenuController instance { get; private set; }

    void Awake() {
        Debug.Log ("main menu");
        instance = this;
        
        currentPanelOpened = mainMenuPanel;

        loadMenuPanel.GetComponent<LoadMenuPanel>().onBackButtonPressed += BackButtonToMenuPressed;
        settingsMenuPanel.GetComponent<SettingsMenuController>().onBackButtonPressed += BackButtonToMenuPressed;

        mainMenuPanel.SetActive(true);
        loadMenuPanel.SetActive(false);
        settingsMenuPanel.SetActive(false);

    }

    #region panelManipulations

    private void OpenPanel(GameObject panel) {
        if (!transitioning) {
            StartCoroutine(Transition(panel));
        }
    }
    private bool transitioning = false;

	IEnumerator Transition(GameObject panel)
	{
        transitioning = true;
		UIPanel currentPanel = currentPanelOpened.GetComponent<UIPanel>();
		UIPanel newPanel = panel.GetComponent<UIPanel>();

		// On the camera curve's time axis, 0 is the main menu position and lastTime is the
		// sub-panel position; going back to main plays the curve in reverse.
		float cameraStartValue = 0;
		float cameraEndValue = cameraMoveCurve.lastTime();
		if (panel == mainMenuPanel) {
			cameraStartValue = cameraEndValue;
			cameraEndValue = 0;
		}

		//camera movement can be in parallel
		StartCoroutine (pTween.RealtimeTo (cameraMoveCurve.lastTime (), cameraStartValue, cameraEndValue, (t) => {
			cameraTransform.localPosition = new Vector3 (0, cameraMoveCurve.Evaluate (t), 0);
		}));
        
        // Uses real time, so it still runs when timeScale is 0, and waits for the fade-out to
        // finish; the fade curve is sampled at t from 0 to 1 over lastTime seconds.
        yield return StartCoroutine(pTween.RealtimeTo(panelFadeCurve.lastTime(), 0, 1, (t) =>
		{
            currentPanel.alpha = panelFadeCurve.Evaluate(t);
        }));

		// The new panel is set to alpha 0 before it is activated so it doesn't flash at full
		// opacity for a frame.
		currentPanelOpened.SetActive (false);
        newPanel.alpha = 0;
        panel.SetActive(true);
        
        // Samples the fade curve backwards, from t=1 to t=0, for the new panel.
        yield return StartCoroutine(pTween.RealtimeTo(panelFadeCurve.lastTime(), 1, 0, (t) => {
			newPanel.alpha = panelFadeCurve.Evaluate(t);

		}));
        
		currentPanelOpened = panel;
        transitioning = false;
	}

    #endregion

    #region Buttons




    public void OpenSettingsPanel()
    {
        OpenPanel(settingsMenuPanel);
    }

    public void BackButtonToMenuPressed() {
        OpenPanel(mainMenuPanel);
    }

    public void OpenSaveGamePanel() {
        OpenPanel(loadMenuPanel.gameObject);
    }

    public void OpenOurGamePanel()
    {
        // The panel opens only when the network is reachable and MoreGameControl has finished;
        // otherwise the press does nothing.
        if (Application.internetReachability != NetworkReachability.NotReachable
            && MoreGameControl.instance.isDone)
        {
            OurGamePanel.SetActive(true);
            MoreGameControl.instance.UpdateTexture();
        }
    }

    public void CloseOurGame()
    {
        OurGamePanel.SetActive(false);
    }

    #endregion
}
