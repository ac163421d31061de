/*
 * Backs the pause screen. It relays its debug and back buttons as events, sends resume to
 * PauseHandler, and manages a list of Objective widgets. Objectives get their text in Awake and
 * are switched to their pause display each time the menu is enabled. UpdateInfo stores the latest
 * run counters, which CheckIfOneObjectiveDone passes to one objective's data to test.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class PauseMenu : MonoBehaviour
{
	#region Serialize fields
	[SerializeField]
	private Button debugtton;
    [SerializeField]
    private Button _ResumeButton;
    [SerializeField]
    private Button _BackButton;
	[SerializeField]
	private PauseHandler _pauseHandler;
    [SerializeField]
    private List<Objective> _objectives;
	#endregion
	#region events
	[HideInInspector]
	public UnityEvent OnDebugClickEvent = new UnityEvent();
	[HideInInspector]
	public UnityEvent OnClickBackEvent = new UnityEvent();
	#endregion
	#region Private fields
    private Canvas _pauseCanvas;

	private int kills;
	private int headshots;
	private int specials;
	private int distance;
	private int combo;

	private int jumpshots;
	private int quickShots;
	private int reverseshots;
	private int closeShots;
	private int longShots;
	private int groupKillCount;
	#endregion
	#region Properties
    private Canvas PauseCanvas {
        get {
            if (_pauseCanvas == null) {
                // GetComponentInParent checks this object first, so the nearest Canvas on it or an
                // ancestor is cached on first use.
                _pauseCanvas = GetComponentInParent<Canvas>();
            }
            return _pauseCanvas;
        }
    }
	#endregion
	#region UnityMethods
    void Awake() {
        // Gives Resume the initial focus for keyboard or controller navigation.
        _ResumeButton.Select();
        SetObjectives();    
    }

    void OnEnable() {
        SetObjectivesInPause();
    }

	void Start () 
	{
		// The debug button is wired here once; PauseHandler controls its visibility through
		// enableDebugButton.
		debugtton.onClick.AddListener(OnClickButtonDebug);
	}
	#endregion

	#region Public methods
	public void enableDebugButton (bool value) 
	{
		debugtton.gameObject.SetActive(value);
	}

	public void OnClickButtonDebug() 
	{
		OnDebugClickEvent.Invoke();
	}

    public void OnClickBack() {
        OnClickBackEvent.Invoke();
    }

    public void OnClickResume() {
        _pauseHandler.Resume();
    }

    public void SetObjectives() {
        for (int i = 0; i < _objectives.Count; i++) {
            _objectives[i].SetUIText();
        }
    }

    void SetObjectivesInPause() {
        for (int i = 0; i < _objectives.Count; i++) {
            _objectives[i].SetInPause();
        }
    }

    /// <summary>
    /// objList must hold at least as many entries as _objectives, matched by index. A slot whose
    /// data is null keeps its previous objective; otherwise the slot is initialized from the result
    /// of that data's Copy().
    /// </summary>
    public void GetObjInfo(List<Objective> objList) {
        for (int i = 0; i < _objectives.Count; i++) {
            if (objList[i].data != null) {
                _objectives[i].Init(objList[i].data.Copy());
            }
        }
    }

	public void UpdateInfo(int lastKills, int lastHeadshots, int lastSpecials, int lastDistance, int lastCombo, int lastJump, int lastQuick, int lastReverse, int lastClose, int lastLong, int lastGroupKill) {
		// Overwrites every counter; nothing is accumulated here.
		kills = lastKills;
		headshots = lastHeadshots;
		specials = lastSpecials;
		distance = lastDistance;
		combo = lastCombo;
		jumpshots = lastJump;
		quickShots = lastQuick;
		reverseshots = lastReverse;
		closeShots = lastClose;
		longShots = lastLong;
		groupKillCount = lastGroupKill;
	}

	public void CheckIfOneObjectiveDone(int index) {
		// Uses the counters from the last UpdateInfo; the index must be valid for _objectives, and a
		// slot with no objective has nothing to check.
		if (_objectives [index].data == null)
			return;
		_objectives [index].data.CheckIfDone (kills, headshots, specials, distance, combo,jumpshots,quickShots,reverseshots,closeShots,longShots,groupKillCount);
		_objectives [index].CheckIfStrike ();
	}

    public void SetSortingOrder(int order) {
        // Goes through the lazy PauseCanvas property, so it works before any other canvas access.
        PauseCanvas.sortingOrder = order;
    }
    #endregion
}
