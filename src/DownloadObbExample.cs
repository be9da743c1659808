/*
 * Checks for the expansion storage path on Android, waits for the main OBB file, loads it through
 * WWW and then switches to the "MainMenu" scene. Outside Android it skips all of this and loads
 * that scene at once. If the main file is missing, a localized explanation is shown and the button
 * starts a fetch. Start and DownloadButtonHit can each start the loadLevel coroutine;
 * downloadStarted lets only the first one that finishes waiting do the load.
 */
using UnityEngine;
using System.Collections;

public class DownloadObbExample : MonoBehaviour
{
    /// <summary>
    /// These constants are localization keys assigned to explanationLabel, not the text that is
    /// displayed.
    /// </summary>
    private const string ExplanationKey = "OBBExplanation";
    private const string SdCardErrorKey = "OBBSdCardError";
    private const string AndroidWarning = "OBBOnlyOnAndroid";
    
    private string expPath;
    
    private string logtxt;
    private bool alreadyLogged;
    private bool downloadStarted;
    
    public UILocalize explanationLabel;
    public GameObject button;

    private string nextScene = "MainMenu";
    
    /// <summary>
    /// Appends each message as a new line of logtxt and prints it with a "MYLOG " prefix so it can
    /// be filtered in the device log.
    /// </summary>
    private void log(string t) {
        logtxt += t + "\n";
        print("MYLOG " + t);
    }
    
    private void Start() {
        if (!GooglePlayDownloader.RunningOnAndroid()) {
        	explanationLabel.key = AndroidWarning;
            button.SetActive(false);
            Application.LoadLevel(nextScene);
            return;
        }
        expPath = GooglePlayDownloader.GetExpansionFilePath();
        // A null path means there is no usable expansion storage, so the storage error key is
        // shown and the button is hidden, leaving no way to start a download.
        if (expPath == null) {
            explanationLabel.key = SdCardErrorKey;
            button.SetActive(false);
        } else {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
            // This guard makes the logging and the coroutine start happen at most once per
            // instance.
            if (!alreadyLogged) {
                alreadyLogged = true;
                log("expPath = " + expPath);
                log("Main = " + mainPath);
                // Logs the main path relative to expPath; for example, expPath "/a/obb" and main
                // "/a/obb/m.obb" log "/m.obb".
                log("Main = " + (mainPath != null ? mainPath.Substring(expPath.Length) : null));

                if (mainPath != null) {
                    StartCoroutine(loadLevel());
                }
            }            
            // With no main file yet, the explanation key prompts the player to use the button.
            if (mainPath == null) {
                explanationLabel.key = ExplanationKey;
            }
        }
    }
    
    public void DownloadButtonHit()
    {
        // After the fetch request, loadLevel polls until the main OBB path appears.
        GooglePlayDownloader.FetchOBB();
        StartCoroutine(loadLevel());
    }

    /// <summary>
    /// Polls GetMainOBBPath once per frame until it is non-null, then loads the file and changes
    /// scene only if the load reports no error.
    /// </summary>
    protected IEnumerator loadLevel() {
        string mainPath;
        do {
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            log("waiting mainPath " + mainPath);
            yield return 0;
        }
        while (mainPath == null);
        // Both Start and the button may have started this coroutine, and this flag keeps a second
        // one from loading the file again.
        if (!downloadStarted) {
            downloadStarted = true;
            string uri = "file://" + mainPath;
            log("downloading " + uri);

            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
            yield return www;
            if (www.error != null) {
                log("wwww error " + www.error);
            } else {
                Application.LoadLevel(nextScene);
            }
        }
    }
}
