using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Parent of the CharacterSelectable entries on the selection screen. It numbers the entries, locks
/// or unlocks them from the objectives done, keeps a single one selected and closes the choice when
/// a run starts.
/// </summary>
public class CharacterSelect : MonoBehaviour
{
    /// <summary>
    /// Objectives needed for the next hero still locked, or 0 when no hero is left to unlock.
    /// </summary>
    [HideInInspector]
    public int objectiveCountTarget;

    private List<CharacterSelectable> _characters = new List<CharacterSelectable>();

    /// <summary>
    /// Entries are taken in hierarchy order; that order is the index used by
    /// GamePlayVariables.ObjToUnlocks and lastPlayerCharacterIndex. An entry with no value in
    /// ObjToUnlocks is a hero that needs an update of the game to be unlocked.
    /// </summary>
    public void Init()
    {
        _characters.Clear();
        _characters.AddRange(GetComponentsInChildren<CharacterSelectable>(true));

        List<int> objToUnlocks = GamePlayVariables.Instance.ObjToUnlocks;
        for (int i = 0; i < _characters.Count; i++)
        {
            _characters[i].index = i;
            if (i < objToUnlocks.Count)
            {
                _characters[i].objectiveNeededToUnlock = objToUnlocks[i];
                _characters[i].updateNeededToUnlock = false;
            }
            else
            {
                _characters[i].objectiveNeededToUnlock = 0;
                _characters[i].updateNeededToUnlock = true;
            }
        }
    }

    /// <summary>
    /// Must run after Init. Also picks the next hero to unlock (the locked one needing the fewest
    /// objectives) for objectiveCountTarget and GamePlayVariables.CharacterToUnlockIndex.
    /// </summary>
    public void UnlockCharacters(int objectiveDone)
    {
        objectiveCountTarget = 0;

        foreach (CharacterSelectable character in _characters)
        {
            if (character.updateNeededToUnlock)
            {
                continue;
            }

            if (objectiveDone >= character.objectiveNeededToUnlock)
            {
                character.Unlock();
            }
            else
            {
                character.Lock();

                if (objectiveCountTarget == 0 || character.objectiveNeededToUnlock < objectiveCountTarget)
                {
                    objectiveCountTarget = character.objectiveNeededToUnlock;
                    GamePlayVariables.Instance.CharacterToUnlockIndex = character.index;
                }
            }
        }
    }

    /// <summary>
    /// Must run after UnlockCharacters: each entry's Init reads its locked flag, and the entry of
    /// the last played hero selects itself. With a single unlocked hero there is no choice, so its
    /// cursor is hidden. A locked hero's stone still takes clicks (to show what it needs) but not
    /// the selection, which would make it the hero of the run.
    /// </summary>
    public void InitCharacterSelect()
    {
        int unlockedCount = 0;
        CharacterSelectable unlockedCharacter = null;

        foreach (CharacterSelectable character in _characters)
        {
            character.Init();
            Navigation navigation = character.vikingButton.navigation;
            navigation.mode = character.locked ? Navigation.Mode.None : Navigation.Mode.Automatic;
            character.vikingButton.navigation = navigation;
            if (!character.locked)
            {
                unlockedCount++;
                unlockedCharacter = character;
            }
        }

        if (unlockedCount == 1)
        {
            unlockedCharacter.SetOnlyPlayableCharacter();
        }
    }

    public void UnselectAll()
    {
        foreach (CharacterSelectable character in _characters)
        {
            character.UnSelectCharacter();
        }
    }

    /// <summary>
    /// Returns -1 when no entry is selected.
    /// </summary>
    public int GetCharacterSelectedIndex()
    {
        foreach (CharacterSelectable character in _characters)
        {
            if (character.Selected)
            {
                return character.index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Lets the menu switch the entries' buttons off while it does not take input (intro, options,
    /// shop).
    /// </summary>
    public void SetCharactersInteractable(bool interactable)
    {
        foreach (CharacterSelectable character in _characters)
        {
            character.vikingButton.interactable = interactable;
        }
    }

    /// <summary>
    /// Closes the choice for the run: no entry can be clicked nor shows its cursor, and the heroes
    /// not chosen have their controller switched off.
    /// </summary>
    public void OnGameStart()
    {
        foreach (CharacterSelectable character in _characters)
        {
            character.DisableButton();
            character.HideCursor();

            if (!character.Selected)
            {
                character.DisableCharacterGroup();
            }
        }
    }
}
