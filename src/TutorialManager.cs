using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs the first-run tutorial. The tutorial canvas's animation announces each phase (UpgardePhase)
/// and the end (TutorialFinished) through its TutorialAnimationEvent; each phase says what the player
/// may do and waits for the jump or shot that moves it on.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public enum TutorialAction
    {
        None,
        Jump,
        Shoot
    }

    /// <summary>
    /// One phase, indexed by the number its UpgardePhase animation event carries.
    /// </summary>
    [System.Serializable]
    public struct TutorialPhase
    {
        public bool canJump;
        public bool canShoot;
        // The action that ends the phase.
        public TutorialAction waitedAction;
        // What to press, shown while the phase waits; may be left empty.
        public GameObject buttonHighlight;
    }

    #region Events
    [HideInInspector]
    public UnityEvent OnTutorialDone = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnPlayerRecoverEvent = new UnityEvent();
    [HideInInspector]
    public BoolUnityEvent SetPlayerCanTouchEvent = new BoolUnityEvent();
    [HideInInspector]
    public BoolUnityEvent SetPlayerCanShootEvent = new BoolUnityEvent();
    [HideInInspector]
    public BoolUnityEvent SetPlayerCanJumpEvent = new BoolUnityEvent();
    // Raised by GameManager for every jump and every shot, in the tutorial or not.
    [HideInInspector]
    public UnityEvent OnJumpShotEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnArrowShotEvent = new UnityEvent();
    #endregion

    // Shown by GameManager when the run starts, if the shoot helper option is on.
    public TouchFeedback touchFeedback;

    /// <summary>
    /// Carries the Animator and the TutorialAnimationEvent; "Phase0", "Phase1"... start the phase
    /// animations and "TutoEnd" the closing one.
    /// </summary>
    [SerializeField]
    GameObject _canvasTuto;
    [SerializeField]
    TutorialBrickSpawner _tutorialBrickSpawner;
    /// <summary>
    /// Kept inactive outside the tutorial: an element without its manager throws when it reaches its
    /// respawn limit.
    /// </summary>
    [SerializeField]
    List<TutorialElementMoveAndQuickRespawn> _tutorialElements = new List<TutorialElementMoveAndQuickRespawn>();
    [SerializeField]
    List<TutorialPhase> _phases = new List<TutorialPhase>();
    [SerializeField]
    float _delayBetweenPhases = 1f;
    [SerializeField]
    float _delayBeforeRecover = 1f;

    const string PHASE_TRIGGER_PREFIX = "Phase";
    const string END_TRIGGER = "TutoEnd";

    Animator _tutoAnimator;
    TutorialAnimationEvent _tutoAnimationEvent;

    bool _inTutorial;
    bool _isRecovering;
    // The phase asked of the animation, and the one its event has started (-1 before the first).
    int _requestedPhase = -1;
    int _currentPhase = -1;
    TutorialAction _waitedAction = TutorialAction.None;

    /// <summary>
    /// True from EnableCanvasTuto until the closing animation's TutorialFinished event.
    /// </summary>
    public bool InTutorial {
        get {
            return _inTutorial;
        }
    }

    void Awake()
    {
        _tutoAnimator = _canvasTuto.GetComponent<Animator>();
        _tutoAnimationEvent = _canvasTuto.GetComponent<TutorialAnimationEvent>();
        _tutoAnimationEvent.UpgradePhaseEvent.AddListener(OnUpgradePhase);
        _tutoAnimationEvent.TutoDoneEvent.AddListener(OnTutoFinished);

        OnJumpShotEvent.AddListener(OnPlayerJumped);
        OnArrowShotEvent.AddListener(OnPlayerShot);
    }

    public void EnableCanvasTuto()
    {
        _inTutorial = true;
        _isRecovering = false;
        _requestedPhase = -1;
        _currentPhase = -1;
        _waitedAction = TutorialAction.None;

        _canvasTuto.SetActive(true);

        foreach (TutorialElementMoveAndQuickRespawn element in _tutorialElements)
        {
            element.SetManager(this);
            element.EnableMove(true);
            element.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called by name through Invoke. Asks the canvas for the next phase's animation; the phase
    /// itself starts with that animation's UpgardePhase event. Past the last phase the closing
    /// animation plays, and its TutorialFinished event ends the tutorial.
    /// </summary>
    void UpdateTutorialPhase()
    {
        // Until the first phase starts the player may do nothing (GameManager listens by now).
        if (_currentPhase < 0 && !_isRecovering)
        {
            ApplyPhaseInput();
        }

        _requestedPhase++;
        if (_requestedPhase < _phases.Count)
        {
            _tutoAnimator.SetTrigger(PHASE_TRIGGER_PREFIX + _requestedPhase);
        }
        else
        {
            _tutoAnimator.SetTrigger(END_TRIGGER);
        }
    }

    void OnUpgradePhase(int newPhase)
    {
        _currentPhase = newPhase;
        _requestedPhase = newPhase;
        _tutorialBrickSpawner.SetPhase(newPhase);

        _waitedAction = _phases[newPhase].waitedAction;

        // While the hero recovers, OnRecoverFinished gives the phase's input.
        if (!_isRecovering)
        {
            ApplyPhaseInput();
        }
        SetButtonHighlight();
    }

    void ApplyPhaseInput()
    {
        bool canJump = false;
        bool canShoot = false;
        if (_currentPhase >= 0)
        {
            canJump = _phases[_currentPhase].canJump;
            canShoot = _phases[_currentPhase].canShoot;
        }
        SetPlayerCanJumpEvent.Invoke(canJump);
        SetPlayerCanShootEvent.Invoke(canShoot);
        // Touch is the master switch: without it neither jump nor shot gets through.
        SetPlayerCanTouchEvent.Invoke(canJump || canShoot);
    }

    /// <summary>
    /// Shows what to press while the current phase waits (again after a pause or a recovery).
    /// </summary>
    public void SetButtonHighlight()
    {
        // All are hidden first, since phases may share a highlight.
        HideButtonHighlight();
        if (_inTutorial && !_isRecovering && _currentPhase >= 0 && _waitedAction != TutorialAction.None)
        {
            GameObject highlight = _phases[_currentPhase].buttonHighlight;
            if (highlight != null)
            {
                highlight.SetActive(true);
            }
        }
    }

    void HideButtonHighlight()
    {
        foreach (TutorialPhase phase in _phases)
        {
            if (phase.buttonHighlight != null)
            {
                phase.buttonHighlight.SetActive(false);
            }
        }
    }

    void OnPlayerJumped()
    {
        if (_waitedAction == TutorialAction.Jump)
        {
            OnWaitedActionDone();
        }
    }

    void OnPlayerShot()
    {
        if (_waitedAction == TutorialAction.Shoot)
        {
            OnWaitedActionDone();
        }
    }

    void OnWaitedActionDone()
    {
        _waitedAction = TutorialAction.None;
        HideButtonHighlight();
        Invoke("UpdateTutorialPhase", _delayBetweenPhases);
    }

    /// <summary>
    /// The hero was hit: GameManager has stopped the world; input is cut and the hero is told to
    /// recover after a short delay.
    /// </summary>
    public void OnTakeDamageOnTutorial()
    {
        _isRecovering = true;
        HideButtonHighlight();
        SetPlayerCanTouchEvent.Invoke(false);

        CancelInvoke("PlayerRecover");
        Invoke("PlayerRecover", _delayBeforeRecover);
    }

    void PlayerRecover()
    {
        OnPlayerRecoverEvent.Invoke();
    }

    public void OnRecoverFinished()
    {
        // GameManager keeps forwarding the hero's recoveries after the tutorial.
        if (!_inTutorial)
            return;

        _isRecovering = false;
        ApplyPhaseInput();
        SetButtonHighlight();
        SetElementsMove(true);
    }

    public void OnWorldStop()
    {
        SetElementsMove(false);
    }

    /// <summary>
    /// The elements wait for the end of a recovery, so the hero is not hit again as the world
    /// starts.
    /// </summary>
    public void OnWorldMoving()
    {
        if (!_isRecovering)
        {
            SetElementsMove(true);
        }
    }

    void SetElementsMove(bool active)
    {
        foreach (TutorialElementMoveAndQuickRespawn element in _tutorialElements)
        {
            // Elements destroy themselves once past the screen after the tutorial.
            if (element != null)
            {
                element.EnableMove(active);
            }
        }
    }

    void OnTutoFinished()
    {
        _inTutorial = false;
        _waitedAction = TutorialAction.None;
        CancelInvoke("UpdateTutorialPhase");
        HideButtonHighlight();
        // Elements move on and are destroyed once past the screen.
        SetElementsMove(true);

        _canvasTuto.SetActive(false);

        OnTutorialDone.Invoke();
    }
}
