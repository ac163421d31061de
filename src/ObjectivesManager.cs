/*
 * Builds the full objective list from inspector entries, restores which objectives are done from
 * PlayerPrefs, and gives up to three unfinished ones to the Objective slots. Init runs these three
 * steps in that order. ShowObjectives makes the slots appear one after another, then hides this
 * object once every filled slot has reported it is hidden. CheckObjectiveDone passes the game
 * counters to each filled slot and copies completion back into the full list. During play it
 * raises OnObjDoneInGameEvent once per slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectivesManager : MonoBehaviour
{

    [SerializeField]
    List<ObjectiveStructure> _objectiveList;
    List<Objective.ObjectiveData> _gameObjectives = new List<Objective.ObjectiveData>();

    [SerializeField]
    List<Objective> _currentObjectives;
    public List<Objective> CurrentObjectives
    {
        get { return _currentObjectives; }
        private set { _currentObjectives = value; }
    }

    [HideInInspector]
    public ObjUnityEvent OnObjDoneInGameEvent = new ObjUnityEvent();

    [System.Serializable]
    public struct ObjectiveStructure
    {
        public float target;
        public Objective.ObjectiveType type;
        public bool done;

    }

    /// <summary>
    /// This is static and is overwritten with the size of the built list in
    /// CreateGameObjectiveList.
    /// </summary>
    public static int objectiveCount = 64;

    [HideInInspector]
    public const string PLAYER_PREF_OBJ_PREFIX = "Objective";

    /// <summary>
    /// Starts at 1, not 0, and goes up by one for each done objective; with two done it reads 3.
    /// </summary>
    public int objectiveDoneCount = 1;

    [SerializeField]
    float _delay = 2f;

    [SerializeField]
    float _interval = 0.5f;

    int _objAnimationFinishedCount = 0;

    public void Init()
    {
        CreateGameObjectiveList();
        LoadCurrentObjectives();
        SetUIObjectives();
    }

    public void ResetAll()
    {
    }

    void LoadCurrentObjectives()
    {
        objectiveDoneCount = 1;
        // Saved flags are cleared for indices 0 to count minus 1, then the request is switched off
        // so later calls keep the saved progress.
        if(GamePlayVariables.Instance.resetObjectiveSavedAtStart)
        {
            for (int i = 0; i < _gameObjectives.Count; ++i)
            {
                PlayerPrefs.SetInt(PLAYER_PREF_OBJ_PREFIX + i, 0);
            }

            GamePlayVariables.Instance.resetObjectiveSavedAtStart = false;
        }

        for (int i = 0; i < _gameObjectives.Count; i++)
        {
            // Any saved value other than 1 counts as not done, including a missing key, which
            // PlayerPrefs.GetInt reads as 0.
            _gameObjectives[i].done = PlayerPrefs.GetInt(PLAYER_PREF_OBJ_PREFIX + i) == 1;

            // In debug mode, the first startObjectiveDone entries are forced to done in memory
            // only; nothing is written to PlayerPrefs here.
            if (GamePlayVariables.Instance.debugMode && i < GamePlayVariables.Instance.startObjectiveDone)
                _gameObjectives[i].done = true;

            if(_gameObjectives[i].done)
            {
                objectiveDoneCount++;
            }
        }

        int curInd = 0;
        for (int i = 0; i < _gameObjectives.Count; i++)
        {
            if (!_gameObjectives[i].done)
            {
                // Slots receive copies, so a slot's completion only reaches _gameObjectives
                // through CheckObjectiveDone. Selection follows list order: if objectives 0 and 1
                // are done, the slots get 2, 3 and 4.
                _currentObjectives[curInd].Init(_gameObjectives[i].Copy());
                curInd++;
                if (curInd > 2)
                    break;
            }
        }
    }

    void CreateGameObjectiveList()
    {
        // Each entry's index is its list position, which is also its PlayerPrefs key suffix. The
        // done flag from the inspector is kept only in debug mode.
        for (int i = 0; i < _objectiveList.Count; i++)
        {
			if(GamePlayVariables.Instance.debugMode)
				_gameObjectives.Add(new Objective.ObjectiveData(_objectiveList[i].target, _objectiveList[i].type, i, _objectiveList[i].done));
			else
				_gameObjectives.Add(new Objective.ObjectiveData(_objectiveList[i].target, _objectiveList[i].type, i, false));
        }
        objectiveCount = _gameObjectives.Count;
    }

    void SetUIObjectives()
    {
        foreach (Objective obj in _currentObjectives)
        {
            obj.SetUIText();
            obj.alreadyDisplayedInUI = false;
        }
            
    }

    public void ShowObjectives()
    {
        for (int i = 0; i < _currentObjectives.Count; i++)
        {
            // Slot i appears after _delay + i * _interval seconds, so 2, 2.5 and 3 seconds with
            // the defaults.
            StartCoroutine(ShowObjectiveCoroutine(_currentObjectives[i], _delay + i * _interval));
            // Listeners are replaced rather than added, so calling this again does not count one
            // hide twice.
            _currentObjectives[i].OnObjectiveInGameHideEvent.RemoveAllListeners();
            _currentObjectives[i].OnObjectiveInGameHideEvent.AddListener(CheckObjectivesAnimationsFinishedToHideCanvas);
        }
        _objAnimationFinishedCount = 0;
    }

    void CheckObjectivesAnimationsFinishedToHideCanvas()
    {
        _objAnimationFinishedCount++;

        // The manager hides itself once every slot holding an objective has sent its hide event.
        if (_objAnimationFinishedCount == _currentObjectives.FindAll(obj => obj.data != null).Count)
            gameObject.SetActive(false);
    }

    IEnumerator ShowObjectiveCoroutine(Objective obj, float timer)
    {
        float delay = timer;
        while(delay > 0)
        {
            delay -= Time.deltaTime;
            yield return 0;
        }
        obj.LaunchAppearAnimation();
    }

    public void CheckObjectiveDone(int kills, int heads, int specials, int distance, int combo, int jump, int quick, int reverse, int close, int longs, int group)
    {
        foreach (Objective obj in _currentObjectives)
        {
            if(obj.data != null)
            {
                obj.data.CheckIfDone(kills, heads, specials, distance, combo, jump, quick, reverse, close, longs, group);
                // The stored index maps the slot's copy back to its entry in the full list.
                _gameObjectives[obj.data.index].done = obj.data.done;

                // alreadyDisplayedInUI limits the event to one raise per slot. Before the game
                // starts, a completion is recorded without the event and the flag stays false, so
                // the event can still fire once play begins.
                if (obj.data.done && GamePlayVariables.Instance.IsGameStarted && !obj.alreadyDisplayedInUI)
                {
                    obj.alreadyDisplayedInUI = true;
                    OnObjDoneInGameEvent.Invoke(obj);
                }
            }
        }        
    }
}

/// <summary>
/// A serializable UnityEvent subclass so that listeners taking an Objective can be bound to it.
/// </summary>
[System.Serializable]
public class ObjUnityEvent : UnityEngine.Events.UnityEvent<Objective>
{
}
