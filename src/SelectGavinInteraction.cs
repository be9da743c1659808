/*
 * Tapping this object selects the item keyed by gavinItemKey, turns the gavin and bertram
 * characters toward each other, and plays a random select dialogue. Deselecting that item plays a
 * random deny dialogue, unless other code cleared RunDialogueOnDeselect first. The static
 * instance, set in Awake, lets other interactions clear that flag before they deselect the item.
 * Both dialogues set DialogueNotPausingGame, and the deselect handler clears it again. First and
 * later taps run the same DoInteraction.
 */
using UnityEngine;
using System;

public class SelectGavinInteraction : Interaction
{
    public int gavinSelectResponseCount = 3;
    public string gavinItemKey = "Gavin";
    public string bertramCharacterName = "Bertram";
    public bool RunDialogueOnDeselect { get; set; }

    public String selectCategoryName = "SelectResponses";
    public String denyCategoryName = "DenyResponses";

    Character gavin;
    Character bertram;
    int selectcounter;
    int denyCounter;

    /// <summary>
    /// Set in Awake; if several exist, the last one to wake is kept.
    /// </summary>
    public static SelectGavinInteraction instance { get; private set; }

    public CharacterDialogueContainer dialogueContainer;

    void Awake()
    {
        instance = this;
        RunDialogueOnDeselect = true;
    }

    public override void Start()
    {
        base.Start();

        selectcounter = UnityEngine.Random.Range(0, 1000);
        denyCounter = UnityEngine.Random.Range(0, 1000);

        gavin = CharacterManager.instance.GetCharacter(gavinItemKey);
        bertram = CharacterManager.instance.GetCharacter(bertramCharacterName);

        // Subscribed in Start, so deselections that happen before Start go unseen.
        InventoryManager.instance.OnItemDeselected += OnItemDeselected;
    }

    protected override void DoInteraction()
    {
        //Select Gavin
        InventoryManager.instance.SelectItem(gavinItemKey);
        

        base.DoInteraction();

        // The vector points from gavin to bertram: gavin takes its heading and bertram the
        // reverse. With gavin at (0, 0) and bertram at (4, 1), they get (4, 1) and (-4, -1), and
        // the vertical part is kept.
        Vector2 headingToHeadTowards = bertram.transform.GetPosition2D() - gavin.transform.GetPosition2D();
        gavin.characterHeading.SetHeading(UVector2.GetHeading(headingToHeadTowards));
        bertram.characterHeading.SetHeading(UVector2.GetHeading(-headingToHeadTowards));

        DialogueManager.instance.DialogueNotPausingGame = true;
        dialogueContainer.RunRandomDialogue(selectCategoryName);

        selectcounter++;
    }

    void OnItemDeselected(InventoryItem item)
    {
        if(item.nameLocalisationKey == gavinItemKey)
        {
            gavin.animationController.ChangeState(CharacterAnimationState.Idle);

            if (RunDialogueOnDeselect)
            {
                RunDenyDialogue();
            }

            DialogueManager.instance.DialogueNotPausingGame = false;

            // Resets the flag, so clearing it silences only one deselection.
            RunDialogueOnDeselect = true;
        }

    }

    void RunDenyDialogue()
    {
        DialogueManager.instance.DialogueNotPausingGame = true;
        dialogueContainer.RunRandomDialogue(denyCategoryName);
        denyCounter++;
    }

    protected override void DoInteractionAfterActivated ()
    {
        DoInteraction();
    }
}
