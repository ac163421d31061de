/*
 * Drives one entry of a character selection screen: its lock and selected state, the animator
 * flags that show them, and which objects go live when it is picked. Init wires the button and
 * restores the selection saved in GamePlayVariables.lastPlayerCharacterIndex. Selecting copies the
 * character's shot and jump tuning into the shared GamePlayVariables fields that the archer reads.
 * When the entry is unlocked and needs no update, selecting also hands its controller to
 * GameManager. Selection then activates the entry's script objects and raises
 * OnSelectionChangedEvent. Lock, Unlock and DisableCharacterGroup do nothing while
 * updateNeededToUnlock is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class CharacterSelectable : MonoBehaviour
{
    /// <summary>
    /// When true, Lock, Unlock and DisableCharacterGroup leave this entry alone, and
    /// SetNewSelection does not hand over its controller.
    /// </summary>
    [HideInInspector]
    public bool updateNeededToUnlock;

    /// <summary>
    /// Compared with lastPlayerCharacterIndex in Init, and picks the tuning set in
    /// SetNewGamePlayVariableValue. Only 0 to 3 have a set.
    /// </summary>
    [HideInInspector]
    public int index;

    [SerializeField]
    bool selected;

    [HideInInspector]
    public int objectiveNeededToUnlock;

    [SerializeField]
    private List<GameObject> renderGameObjects;

    /// <summary>
    /// Activated on selection and deactivated on unselection. renderGameObjects instead follow the
    /// lock state.
    /// </summary>
    [SerializeField]
    private List<GameObject> scriptsGameObjects;

    [SerializeField]
    private ArcherCharacterStateController characterControllerScript;

    [SerializeField]
    Animator _canvasAnimator;

    [SerializeField]
    Text _textObjCount;

    [SerializeField]
    Image _cursor;

    public Button vikingButton;

    CharacterSelect _characterSelectScript;

    [HideInInspector]
    public UnityEvent OnSelectionChangedEvent = new UnityEvent();

    [HideInInspector]
    public bool locked = true;

    /// <summary>
    /// Every write mirrors the value into the animator's selected flag. HideCursor clears only that
    /// flag.
    /// </summary>
    public bool Selected
    {
        get{ return selected; }
        set
        { 
            selected = value;
            _canvasAnimator.SetBool("selected", selected);
        }
    }

    public void Init()
    {
        // Needs a CharacterSelect on this object or on a parent, because SelectCharacter calls it.
        _characterSelectScript = GetComponentInParent<CharacterSelect>();
        vikingButton.onClick.AddListener (() => Click ());
        // Shows the objective count as plain text.
        _textObjCount.text = "" + objectiveNeededToUnlock;

        _canvasAnimator.SetBool ("update", updateNeededToUnlock);
        _canvasAnimator.SetBool ("locked", locked);
        _canvasAnimator.SetTrigger ("Init");
        _canvasAnimator.SetBool ("selected", selected);
            

        // Restores the saved selection. Every other entry is unselected, which also hides its
        // script objects.
        if (GamePlayVariables.Instance.lastPlayerCharacterIndex == index)
        {
            SetNewSelection();
        }
        else
        {
            UnSelectCharacter();
        }
    }

    public void SetOnlyPlayableCharacter()
    {
        _cursor.enabled = false;
    }

    public void Lock()
    {
        
        // Skipped entirely while updateNeededToUnlock is set, leaving locked and the visuals as
        // they were.
        if (!updateNeededToUnlock) 
        {
        
            locked = true;

            // The controller reference is optional.
            if (characterControllerScript != null) 
            {
                characterControllerScript.enabled=false;
            }

            foreach(GameObject render in renderGameObjects){
                render.SetActive(false);
            }

            _canvasAnimator.SetBool ("locked", true);

            _canvasAnimator.SetTrigger ("Init");
        }
    }

    public void Unlock()
    {
        if (!updateNeededToUnlock) 
        {
        
            locked = false;

            if (characterControllerScript != null) 
            {
                characterControllerScript.enabled=true;
            }

            foreach(GameObject render in renderGameObjects){
                render.SetActive(true);
            }

            _canvasAnimator.SetBool ("locked", false);

            _canvasAnimator.SetTrigger ("Init");
        }
    }

    void ShowObjective()
    {
        _canvasAnimator.SetTrigger ("Objective");
    }

    void Click()
    {
        // A locked entry only plays its objective animation. An unlocked one reselects only when
        // not already selected, so repeated taps do nothing.
        if (!locked)
        {
            if (!Selected) {
                SetNewSelection ();
            }
        }
        else
        {
            ShowObjective ();
        }
    }

    public void SetNewSelection()
    {
        // SelectCharacter runs in every case, so a locked entry still becomes selected and copies
        // its tuning. Only the GameManager controller switch is held back.
        if (!locked && !updateNeededToUnlock)
        {
            GameManager.singleton.ChangeCurrentCharacterController(characterControllerScript);
        }

        SelectCharacter();
    }
     
    public void UnSelectCharacter()
    {
        Selected = false;
        foreach(GameObject go in scriptsGameObjects){
            go.SetActive(false);
        }
    }

    public void DisableButton()
    {
        if (vikingButton != null) {
            vikingButton.enabled = false;
        }
    }

    void SelectCharacter()
    {
        // Tuning is copied first, so it is already in place when OnSelectionChangedEvent listeners
        // run.
        SetNewGamePlayVariableValue();
        
        _characterSelectScript.UnselectAll();

        // Set after UnselectAll, so this entry ends up selected whatever that call did to it.
        Selected = true;

        // Saved so that a later Init restores this choice.
        GamePlayVariables.Instance.lastPlayerCharacterIndex = index;

        foreach(GameObject go in scriptsGameObjects){
            go.SetActive(true);
        }

        OnSelectionChangedEvent.Invoke ();

    }

    public void DisableCharacterGroup()
    {
        if (!updateNeededToUnlock && characterControllerScript != null) {
            characterControllerScript.enabled=false;
        }
    }

    public void HideCursor()
    {
        // Clears only the animator flag. The selected field and the script objects are unchanged.
        _canvasAnimator.SetBool("selected", false);
    }

    /// <summary>
    /// Copies one character's shot delay, force multiplier, max force, gravity multiplier and jump
    /// curve into the live fields that ArcherBowStateController reads at every draw and release. An
    /// index outside 0 to 3 changes nothing and keeps the previous character's values.
    /// </summary>
    private void SetNewGamePlayVariableValue(){

        //Nott
        if (index==0){
            GamePlayVariables.Instance.minDelayBetweenShots                  = GamePlayVariables.Instance.nottMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier                       = GamePlayVariables.Instance.nottForceMultiplier;
            GamePlayVariables.Instance.maxBowForce                           = GamePlayVariables.Instance.nottMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier           = GamePlayVariables.Instance.nottProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve        = GamePlayVariables.Instance.nottJumpVerticalForceOverTimeCurve;
         }
         //CrossbowMan
         else if (index == 1){
            GamePlayVariables.Instance.minDelayBetweenShots                  = GamePlayVariables.Instance.crossbowMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier                       = GamePlayVariables.Instance.crossbowForceMultiplier;
            GamePlayVariables.Instance.maxBowForce                           = GamePlayVariables.Instance.crossbowMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier           = GamePlayVariables.Instance.crossbowProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve        = GamePlayVariables.Instance.crossbowJumpVerticalForceOverTimeCurve;
         }
         //The Berzerk
         else if (index == 2){
            GamePlayVariables.Instance.minDelayBetweenShots                  = GamePlayVariables.Instance.berserkMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier                       = GamePlayVariables.Instance.berserkForceMultiplier;
            GamePlayVariables.Instance.maxBowForce                           = GamePlayVariables.Instance.berserkMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier           = GamePlayVariables.Instance.berserkProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve        = GamePlayVariables.Instance.berserkJumpVerticalForceOverTimeCurve;
         }
         //OldMan
         else if (index == 3){
            GamePlayVariables.Instance.minDelayBetweenShots                  = GamePlayVariables.Instance.oldManMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier                       = GamePlayVariables.Instance.oldManForceMultiplier;
            GamePlayVariables.Instance.maxBowForce                           = GamePlayVariables.Instance.oldManMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier           = GamePlayVariables.Instance.oldManProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve        = GamePlayVariables.Instance.oldManJumpVerticalForceOverTimeCurve;
         }
    }
}
