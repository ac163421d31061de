using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

/// <summary>
/// Game over screen: score, coins, run and best counters, and the current objectives counted up
/// into the level. Every few runs it shows an interstitial, unless ads were removed.
/// </summary>
public class EndScreen : MonoBehaviour
{
    static EndScreen _instance;
    /// <summary>
    /// Set in Awake; looked up in the scene when asked before this screen woke (GameManager reads it
    /// in its own Awake) or after a scene load destroyed the previous one.
    /// </summary>
    public static EndScreen Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<EndScreen>();
            }
            return _instance;
        }
    }

    #region Events
    [HideInInspector]
    public IntUnityEvent OnObjectiveCountUpEvent = new IntUnityEvent();
    [HideInInspector]
    public UnityEvent OnRestartButtonClicked = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnQuitButtonClicked = new UnityEvent();
    [HideInInspector]
    public IntUnityEvent OnNewBestScore = new IntUnityEvent();
    #endregion

    #region Serialize fields
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private Button _restartButton;
    [SerializeField]
    private Button _quitButton;

    [SerializeField]
    private Text _scoreText;
    [SerializeField]
    private Text _bestScoreText;
    [SerializeField]
    private GameObject _newBestScoreObject;
    [SerializeField]
    private Text _coinText;
    [SerializeField]
    private Text _totalCoinText;

    [SerializeField]
    private Text _killText;
    [SerializeField]
    private Text _headText;
    [SerializeField]
    private Text _specialText;
    [SerializeField]
    private Text _distanceText;
    [SerializeField]
    private Text _comboText;
    [SerializeField]
    private Text _killBestText;
    [SerializeField]
    private Text _headBestText;
    [SerializeField]
    private Text _specialBestText;
    [SerializeField]
    private Text _distanceBestText;
    [SerializeField]
    private Text _comboBestText;

    [SerializeField]
    private List<Objective> _objectives;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Text _nextHeroText;
    [SerializeField]
    private VikingUnlockedAnimation _vikingUnlockedAnimation;

    // The objectives show _countUpDelay seconds after the screen, then one every _countUpInterval.
    [SerializeField]
    private float _countUpDelay = 1f;
    [SerializeField]
    private float _countUpInterval = 0.5f;
    [SerializeField]
    private float _coinCountUpDuration = 1f;

    // An interstitial is shown once this many runs were played since the last ad watched.
    [SerializeField]
    private int _partyCountBeforeInterstitial = 3;
    [SerializeField]
    private float _delayBeforeInterstitial = 1f;
    #endregion

    #region Private fields
    const string PARTY_PLAYED_COUNT_PREF = "PARTY_PLAYED_COUNT";
    const string INTERSTITIAL_PLACEMENT = "video";

    private int _objectiveDoneCount;
    private int _objectiveCountTarget;
    private int _runCoin;
    private int _totalCoinBeforeRun;
    // The objective slots are only set up once GetObjectiveInfos has run.
    private bool _objectivesInitialized;
    #endregion

    /// <summary>
    /// Runs played since the player last watched an ad; kept in PlayerPrefs so a restart, which
    /// reloads the scene, does not lose it.
    /// </summary>
    public int PartyPlayedCount {
        get { return PlayerPrefs.GetInt(PARTY_PLAYED_COUNT_PREF, 0); }
        set { PlayerPrefs.SetInt(PARTY_PLAYED_COUNT_PREF, value); }
    }

    void Awake()
    {
        _instance = this;

        _restartButton.onClick.AddListener(OnClickRestart);
        _quitButton.onClick.AddListener(OnClickQuit);
    }

    public void OnClickRestart()
    {
        AnalyticsManager.NewDesignEvent("UI:Game:btn_Restart");
        OnRestartButtonClicked.Invoke();
    }

    public void OnClickQuit()
    {
        AnalyticsManager.NewDesignEvent("UI:Game:btn_Quit");
        OnQuitButtonClicked.Invoke();
    }

    /// <summary>
    /// totalCoin is the total before this run; the animation counts the run's coins into it.
    /// </summary>
    public void SetCoin(int runCoin, int totalCoin)
    {
        _runCoin = runCoin;
        _totalCoinBeforeRun = totalCoin;
        _coinText.text = "+" + runCoin;
        _totalCoinText.text = string.Empty + totalCoin;
    }

    /// <summary>
    /// The best score has already been saved by ScoringModel; previousBestScore is the one this run
    /// had to beat.
    /// </summary>
    public void SetScore(int score, int bestScore, int previousBestScore)
    {
        _scoreText.text = string.Empty + score;
        _bestScoreText.text = string.Empty + bestScore;

        bool newBest = score > previousBestScore;
        _newBestScoreObject.SetActive(newBest);
        if (newBest)
        {
            OnNewBestScore.Invoke(score);
        }
    }

    public void SetStats(int kill, int head, int special, int distance, int combo, int killBest, int headBest, int specialBest, int distanceBest, int comboBest)
    {
        _killText.text = string.Empty + kill;
        _headText.text = string.Empty + head;
        _specialText.text = string.Empty + special;
        _distanceText.text = distance + "m";
        _comboText.text = "x" + combo;

        _killBestText.text = string.Empty + killBest;
        _headBestText.text = string.Empty + headBest;
        _specialBestText.text = string.Empty + specialBest;
        _distanceBestText.text = distanceBest + "m";
        _comboBestText.text = "x" + comboBest;
    }

    /// <summary>
    /// Indexes objList by this screen's slot count, like PauseMenu.GetObjInfo. doneCount is the level
    /// before the objectives of this run are counted; target is the level the next hero needs
    /// (0 or less when none is left to unlock).
    /// </summary>
    public void GetObjectiveInfos(List<Objective> objList, int doneCount, int target)
    {
        _objectiveDoneCount = doneCount;
        _objectiveCountTarget = target;

        for (int i = 0; i < _objectives.Count; i++)
        {
            // Copies keep the result display from sharing the run's data; a slot without data hides
            // itself when shown.
            _objectives[i].Init(objList[i].data == null ? null : objList[i].data.Copy());
        }
        _objectivesInitialized = true;

        UpdateObjectiveCountTexts();
    }

    public void StartEndScreenAnimation()
    {
        _animator.ResetTrigger("Reset");
        _animator.SetTrigger("Show");

        StartCoroutine(CoinCountUpCoroutine());
        StartCoroutine(ObjectiveCountUpCoroutine());

        PartyPlayedCount++;
        if (PartyPlayedCount >= _partyCountBeforeInterstitial && !GamePlayVariables.Instance.NoAdsActive)
        {
            Invoke("ShowInterstitial", _delayBeforeInterstitial);
        }
    }

    /// <summary>
    /// Puts the screen back in its hidden state for the next run.
    /// </summary>
    public void ResetEndScreenAnimator()
    {
        StopAllCoroutines();
        CancelInvoke("ShowInterstitial");

        _animator.ResetTrigger("Show");
        _animator.SetTrigger("Reset");
        _newBestScoreObject.SetActive(false);

        // Restart may come from the pause menu, before this screen ever set its slots up or woke
        // its unlocked hero.
        if (_objectivesInitialized)
        {
            for (int i = 0; i < _objectives.Count; i++)
            {
                _objectives[i].Reset();
            }
            _vikingUnlockedAnimation.HideViking();
        }
    }

    IEnumerator CoinCountUpCoroutine()
    {
        yield return new WaitForSeconds(_countUpDelay);

        float timer = 0f;
        while (timer < _coinCountUpDuration)
        {
            timer += Time.deltaTime;
            // Ends on the exact total, since the ratio is clamped to 1 on the last step.
            int shownTotal = _totalCoinBeforeRun + Mathf.RoundToInt(_runCoin * Mathf.Clamp01(timer / _coinCountUpDuration));
            _totalCoinText.text = string.Empty + shownTotal;
            yield return null;
        }
        _totalCoinText.text = string.Empty + (_totalCoinBeforeRun + _runCoin);
    }

    /// <summary>
    /// Shows the objectives one after another, strikes the done ones and counts each into the level,
    /// showing the next hero once the count reaches its target, then hides the struck ones.
    /// </summary>
    IEnumerator ObjectiveCountUpCoroutine()
    {
        yield return new WaitForSeconds(_countUpDelay);

        for (int i = 0; i < _objectives.Count; i++)
        {
            _objectives[i].ShowInResult();
            yield return new WaitForSeconds(_countUpInterval);
        }

        for (int i = 0; i < _objectives.Count; i++)
        {
            if (_objectives[i].data != null && _objectives[i].data.done)
            {
                _objectives[i].CheckIfStrike();
                _objectiveDoneCount++;
                UpdateObjectiveCountTexts();
                OnObjectiveCountUpEvent.Invoke(_objectiveDoneCount);
                if (_objectiveDoneCount == _objectiveCountTarget)
                {
                    _vikingUnlockedAnimation.ShowUnlockViking();
                }
                yield return new WaitForSeconds(_countUpInterval);
            }
        }

        for (int i = 0; i < _objectives.Count; i++)
        {
            if (_objectives[i].data != null && _objectives[i].data.done)
            {
                _objectives[i].HideInResult();
            }
        }
    }

    void UpdateObjectiveCountTexts()
    {
        _levelText.text = "Lvl " + _objectiveDoneCount;
        if (_objectiveCountTarget > 0)
            _nextHeroText.text = Mathf.Min(_objectiveDoneCount, _objectiveCountTarget) + "/" + _objectiveCountTarget;
        else
            _nextHeroText.text = string.Empty + _objectiveDoneCount;
    }

    void ShowInterstitial()
    {
        if (Advertisement.IsReady(INTERSTITIAL_PLACEMENT))
        {
            // The game is frozen while the ad plays; HandleShowResult sets the time back.
            Time.timeScale = 0f;
            ShowOptions options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            AnalyticsManager.NewDesignEvent("Ads:Interstitial:Show:UnityAds");
            Advertisement.Show(INTERSTITIAL_PLACEMENT, options);
        }
        else
        {
            // The count is kept, so the next run tries again.
            AnalyticsManager.NewDesignEvent("Ads:Interstitial:NoAdAvailable");
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            case ShowResult.Skipped:
                AnalyticsManager.NewDesignEvent("Ads:Interstitial:" + result.ToString());
                PartyPlayedCount = 0;
                break;
            case ShowResult.Failed:
                AnalyticsManager.NewDesignEvent("Ads:Interstitial:Failed");
                break;
        }
        Time.timeScale = 1f;
    }
}
