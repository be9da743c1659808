/*
 * Shows a full-screen slideshow of sprites over a dimmed background, and each slide plays a
 * dialogue, optionally followed or preceded by subtitles. Activate centres the popup on the main
 * camera, hides the inventory with a hide-counter token and shows the first slide. Each tap calls
 * GoToNextSlide; stepping past the last slide runs the callback and Deactivate, which raises
 * OnInspectEnded. Visibility and the slide index are serialised, and Start reopens a popup that
 * was saved open at the same slide. SendMessage announces activation and slide changes to sibling
 * components.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent (typeof(SpriteRenderer))]
[RequireComponent (typeof(BoxCollider2D))]
public class InspectPopup : SerialisationBehaviour
{
	private const string subtitclesCharacterName = "Subtitles";

	/// <summary>
	/// One slide. The subtitles dialogue is used only when useSubtitles is set and the language is
	/// not English, and showSubtitlesFirst picks which of the two dialogues plays first.
	/// </summary>
	[System.Serializable]
	public class InspectObject
	{
		public Sprite sprite;
		public Dialogue dialogue;
		public Dialogue subtitles;
        public bool useSubtitles = false;
        public bool showSubtitlesFirst = true;
    }
	public List<InspectObject> objects = new List<InspectObject>();
	/// <summary>
	/// Index of the next slide to show, because GoToNextSlide advances it right after showing a
	/// slide; once slide 0 is shown it holds 1.
	/// </summary>
	private int shownObjectIndex;
	private SpriteRenderer spriteRenderer;
    private SpriteRenderer backgroundRenderer;
    private Color backgroundColor = new Color(0, 0, 0, 0.3f);
    private Action callback;
    private bool visible;
    private TokenCounter.Token inventoryHideToken;
    private Character character;

    public event Action OnInspectEnded;

    private Character subtitlesCharacter;
    private int subtitlesIndex;

    private void Reset()
    {
        Vector3 pos = transform.position;
        // Puts the popup at z -10 when the component is reset in the editor.
        pos.z = -10f;
        transform.position = pos;
    }
	private void Awake()
	{
		spriteRenderer = this.GetSpriteRenderer();
	}
	private void Start()
	{
        base.Start();

		spriteRenderer.enabled = visible;
		collider2D.enabled = visible;

        GameObject backgroundObject = new GameObject("Background");
        backgroundObject.transform.parent = transform;
        // Offset one unit along z from the slide and scaled by 9999, so the tinted white pixel
        // covers the whole view.
        backgroundObject.transform.localPosition = Vector3.forward;
        backgroundObject.transform.localScale = Vector3.one * 9999;
        backgroundRenderer = backgroundObject.AddComponent<SpriteRenderer>();
        backgroundRenderer.sprite = Resources.Load<Sprite>("whitePixel");
        backgroundRenderer.color = backgroundColor;
        backgroundRenderer.enabled = visible;
        backgroundRenderer.sortingLayerName = "InspectedObjects";

        if (visible)
        {
            inventoryHideToken = InventoryGUI.instance.AddHideCounter();

            SetPosition();
            // The saved index points at the next slide, so it is stepped back by one to show again
            // the slide that was open when saved.
            shownObjectIndex--;
            GoToNextSlide();
        }
	}

	public void Activate(Action callback = null)
	{
        this.callback = callback;
        // The callback is stored so it can run when the last slide is passed, and it is also added
        // to OnInspectEnded; Deactivate removes it before raising the event, so that path invokes
        // it once.
        OnInspectEnded += callback;

		// A second Activate while visible only swaps the callback; the slideshow does not restart.
		if(visible)
			return;

        SetPosition();
		visible = true;
        shownObjectIndex = 0;
		collider2D.enabled = visible;
		spriteRenderer.enabled = visible;
        backgroundRenderer.enabled = visible;
        inventoryHideToken = InventoryGUI.instance.AddHideCounter();

		SendMessage("OnInspectActivated", SendMessageOptions.DontRequireReceiver);
		
		GoToNextSlide();
	}

    private void SetPosition()
    {
        Vector3 pos = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        pos.z = transform.position.z;
        transform.position = pos;
    }

	public void Deactivate()
	{
		visible = false;
		collider2D.enabled = visible;
		spriteRenderer.enabled = visible;
        backgroundRenderer.enabled = visible;
        if(callback != null)
        {
            OnInspectEnded -= callback;
        }
        callback = null;

        // Raised after the stored callback is unsubscribed, so only the other listeners hear it.
        if(OnInspectEnded != null)
        {
            OnInspectEnded();
        }

        InventoryGUI.instance.RemoveHideCounter(inventoryHideToken);

	}
	
	public void OnTouchEnd(OnTapData data)
	{
		GoToNextSlide();
	}

    //Oh my it's s so messy and jumbled T_T Not even MVP compliant
	private void GoToNextSlide()
	{
		// With three slides, Activate shows slide 0 and the third tap then finds index 3 and
		// closes the popup; an empty list closes at once.
		if(shownObjectIndex >= objects.Count)
		{
		    if(callback != null)
            {
                callback();
            }
            Deactivate();
			return;
		}
		spriteRenderer.sprite = objects[shownObjectIndex].sprite;
        character = CharacterManager.instance.interactiveCharacter;
        // Slide 0 is announced through OnInspectActivated instead.
        if (shownObjectIndex != 0)
        {
            SendMessage("OnInspectChangeSlide", SendMessageOptions.DontRequireReceiver);
        }
        // Subtitled slides play two dialogues in sequence, AfterFirstDialogue playing the second;
        // in English only the main dialogue plays. The index advances as each slide is shown.
        if (objects[shownObjectIndex].useSubtitles && Localization.instance.currentLanguage != "English")
        {
            subtitlesCharacter = CharacterManager.instance.GetCharacter(subtitclesCharacterName);
            if (objects[shownObjectIndex].showSubtitlesFirst)
            {
                DialogueManager.instance.ShowDialogue(objects[shownObjectIndex].subtitles, subtitlesCharacter, AfterFirstDialogue);
            }
            else 
            { 
                DialogueManager.instance.ShowDialogue(objects[shownObjectIndex].dialogue, character, AfterFirstDialogue);
            }
            shownObjectIndex++;
        }
        else
        {
            DialogueManager.instance.ShowDialogue(objects[shownObjectIndex].dialogue, character, null);
            shownObjectIndex++;
        }
	}
    private void AfterFirstDialogue()
    {
        // Reads slide index - 1 because GoToNextSlide advanced the index right after starting the
        // first dialogue.
        if(!objects[shownObjectIndex - 1].showSubtitlesFirst)
        {
            DialogueManager.instance.ShowDialogue(objects[shownObjectIndex - 1].subtitles, subtitlesCharacter, null);
        }
        else
        {
            DialogueManager.instance.ShowDialogue(objects[shownObjectIndex - 1].dialogue, character, null);
        }
    }

	protected override void DeserialiseTokens (string[] tokens)
	{
		visible = SerialisationUtility.DeserialiseBool (tokens [0]);
		shownObjectIndex = SerialisationUtility.DeserialiseInt (tokens [1]);
	}

	public override string GetSerialisedString ()
	{
		// Two tokens are joined by the separator in the order DeserialiseTokens reads them:
		// visible, then the index.
		string tokens = SerialisationUtility.Serialise (visible);
		tokens += serialisationSeparator;
		tokens += SerialisationUtility.Serialise (shownObjectIndex);
		return tokens;
	}

	public override bool IsSingleInstance 
	{
		get
		{
			return false;
		}
	}
}
