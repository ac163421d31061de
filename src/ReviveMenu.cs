/*
 * Runs the revive prompt shown after a death. StartReviveMenu picks the revive source: a hook for
 * falls or boots for spikes when the player owns one, otherwise a rewarded video. StartTimerButton
 * then enables the buttons and starts a countdown bar. Reviving raises OnReviveEvent with the
 * stored death type, while declining, timing out or a failed or skipped ad raises
 * OnCancelReviveEvent. Both paths end in HideMenu. Video revives try AdTrial first, then the Unity
 * Ads rewardedVideo placement, and restart the timer if neither has an ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Adtrial;
using UnityEngine.Advertisements;
using SmartLocalization;

public class ReviveMenu : MonoBehaviour 
{
    public enum DeathType
    {
        HitBySpike,
        FallToDeath,
        HitByEnemy
    }

    public enum ReviveType
    {
        ReviveWithHook,
        ReviveWithBoots,
        ReviveWithVideo
    }

    [HideInInspector]
    public DeathUnityEvent OnReviveEvent = new DeathUnityEvent();
    [HideInInspector]
    public UnityEvent OnCancelReviveEvent = new UnityEvent();

    [SerializeField]
    private Sprite _bootsIcon;
    [SerializeField]
    private Sprite _hookIcon;
    [SerializeField]
    private Sprite _pubIcon;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Image _backRound;
    [SerializeField]
    private Text _countTxt;
    [SerializeField]
    private Text _descriptiontxt;
    [SerializeField]
    private RectTransform _maskRect;
    [SerializeField]
    private Button _reviveButton;
    [SerializeField]
    private Button _cancelButton;

    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Countdown length in seconds; _currentTimer counts up toward it.
    /// </summary>
    [SerializeField]
    private float _initialTimer;
    private float _currentTimer;
    private bool _timerIsActive;

    private DeathType _lastDeathType;
    private ReviveType _reviveType;

    public void StartReviveMenu(DeathType deathType)
    {
        // The mask width starts at 0 and grows to 100 as the countdown runs.
        _maskRect.sizeDelta = new Vector2(0f, _maskRect.sizeDelta.y);

        _lastDeathType = deathType;
        _backRound.enabled = true;

        // Hook and boots are only offered for their matching death with a count above zero, so
        // HitByEnemy always falls through to the video option.
        if(deathType == DeathType.FallToDeath && GamePlayVariables.Instance.HookCount > 0)
        {
            _reviveType = ReviveType.ReviveWithHook;
            _icon.sprite = _hookIcon;
            _descriptiontxt.text = LanguageManager.Instance.GetTextValue("UseHook");
            _countTxt.text = "x" + GamePlayVariables.Instance.HookCount;
        }
        else if(deathType == DeathType.HitBySpike && GamePlayVariables.Instance.BootsCount > 0) 
        {
            _reviveType = ReviveType.ReviveWithBoots;
            _icon.sprite = _bootsIcon;
            _descriptiontxt.text = LanguageManager.Instance.GetTextValue("UseBoots");
            _countTxt.text = "x" + GamePlayVariables.Instance.BootsCount;
        }
        else
        {
            _reviveType = ReviveType.ReviveWithVideo;
            _icon.sprite = _pubIcon;
            _descriptiontxt.text = LanguageManager.Instance.GetTextValue("VideoRevive");
            _countTxt.text = string.Empty;
            // The count background is hidden for video, since there is no count to show.
            _backRound.enabled = false;
        }

        _animator.SetTrigger("Show");
    }

    public void StartTimerButton()
    {
        _reviveButton.interactable = true;
        _cancelButton.interactable = true;

        _currentTimer = 0f;
        _timerIsActive = true;
    }

    void Update()
    {
        if(_timerIsActive)
        {
            _currentTimer += Time.deltaTime;
            // Width is the elapsed fraction times 100, so 1.5 s into a 3 s timer gives 50.
            _maskRect.sizeDelta = new Vector2(_currentTimer/_initialTimer * 100f, _maskRect.sizeDelta.y);
            if(_currentTimer >= _initialTimer)
            {
                TimeOver();
            }
            // Escape is only handled while the timer runs, so it cannot cancel twice after the
            // menu closes, nor on the frame the timer ends.
            else if(Input.GetKeyDown(KeyCode.Escape)) {
                OnClickNoThanks();
            }
        }
    }

    private void TimeOver()
    {
        // Clamped to 100 because the final frame's step can overshoot the timer.
        _maskRect.sizeDelta = new Vector2(100f, _maskRect.sizeDelta.y);
        _timerIsActive = false;
        OnCancelReviveEvent.Invoke();
        HideMenu();
    }

    private void HideMenu()
    {
        DisableButtonInteraction();
        _timerIsActive = false;
        _animator.SetTrigger("Hide");
    }

    public void OnClickRevive()
    {
        // Buttons are disabled at once, so repeated taps are not processed as further revives.
        DisableButtonInteraction();
        AnalyticsManager.NewDesignEvent("UI:Game:btn_Revive");
        
        if(_reviveType == ReviveType.ReviveWithHook)
        {
            // Consumes one item and shows the new count before reviving.
            GamePlayVariables.Instance.HookCount--;
            _countTxt.text = "x" + GamePlayVariables.Instance.HookCount;
        }
        else if(_reviveType == ReviveType.ReviveWithBoots) 
        {
            GamePlayVariables.Instance.BootsCount--;
            _countTxt.text = "x" + GamePlayVariables.Instance.BootsCount;
        }
        else if(_reviveType == ReviveType.ReviveWithVideo) 
        {
            // The countdown stops while an ad is attempted; if no ad exists, StartTimerButton
            // restarts it from zero.
            _timerIsActive = false;
            if(AdTrial.Instance.Available && AdTrial.Instance.CheckAd()) {
			    ShowRewardedAdTrial();
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Show:AdTrial");
            }
            else if (Advertisement.IsReady("rewardedVideo")) 
            {
                // Game time is frozen while the Unity ad plays and is restored to 1 in
                // HandleShowResult, whatever the result.
                Time.timeScale = 0f;
                ShowOptions options = new ShowOptions
                {
                    resultCallback = HandleShowResult
                };

                Advertisement.Show("rewardedVideo", options);
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Show:UnityAds");
            }
            else {
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:NoAdAvailable");
                StartTimerButton();
            }
            // Video revives return here; the revive happens later from an ad callback.
            return;
        }
        
        ReviveAndHideMenu();
    }

    public void ReviveAndHideMenu()
    {
        OnReviveEvent.Invoke(_lastDeathType);
        HideMenu();
    }

    private void ShowRewardedAdTrial() {
        // Every result handler, and a failed request, unsubscribes all three, so a later attempt
        // does not receive duplicate callbacks.
        AdTrial.OnAdNoReward += OnAdTrialResultAdNoReward;
        AdTrial.OnNoAdAvailable += OnAdTrialResultNoAd;
        AdTrial.OnAdRewarded += OnAdTrialResultAdRewarded;
        bool available = AdTrial.Instance.RequestAd();
        if (!available) {
            OnClickNoThanks();
            removeAdTrialListener();
        }
    }

    private void OnAdTrialResultNoAd() {
        OnClickNoThanks();
        removeAdTrialListener();
        AnalyticsManager.NewDesignEvent("Ads:Rewarded:Failed");
    }
    private void OnAdTrialResultAdNoReward() {
        OnClickNoThanks();
        removeAdTrialListener();
        AnalyticsManager.NewDesignEvent("Ads:Rewarded:Skipped");
    }
    private void OnAdTrialResultAdRewarded() {
        // Increments pubReviveCount and resets EndScreen.PartyPlayedCount to 0, matching the Unity
        // Ads Finished branch.
        GamePlayVariables.Instance.pubReviveCount++;
        ReviveAndHideMenu();
        AnalyticsManager.NewDesignEvent("Ads:Rewarded:Rewarded");
		EndScreen.Instance.PartyPlayedCount = 0;
        removeAdTrialListener();
    }

    private void removeAdTrialListener() {
        AdTrial.OnAdNoReward -= OnAdTrialResultAdNoReward;
        AdTrial.OnNoAdAvailable -= OnAdTrialResultNoAd;
        AdTrial.OnAdRewarded -= OnAdTrialResultAdRewarded;
    }

    private void HandleShowResult(ShowResult result) 
	{
		// Finished revives the player; Skipped and Failed decline through OnClickNoThanks, which
		// also logs the no-thanks analytics event.
		switch (result) 
		{
		    case ShowResult.Finished:
                GamePlayVariables.Instance.pubReviveCount++;
                ReviveAndHideMenu();
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Rewarded");
				EndScreen.Instance.PartyPlayedCount = 0;
		        break;
		    case ShowResult.Skipped:
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Skipped");
                OnClickNoThanks();
		        break;
		    case ShowResult.Failed:
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Failed");
                OnClickNoThanks();
		        break;
		}
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Shared by the cancel button, Escape, and every skipped or failed ad path, so each of them
    /// logs this button's analytics event.
    /// </summary>
    public void OnClickNoThanks()
    {
        AnalyticsManager.NewDesignEvent("UI:Game:btn_NoThanks");
        DisableButtonInteraction();
        OnCancelReviveEvent.Invoke();
        HideMenu();
    }

    private void DisableButtonInteraction()
    {
        _reviveButton.interactable = false;
        _cancelButton.interactable = false;
    }

    private void HideFinishAnimationEvent()
    {
        gameObject.SetActive(false);
    }
}
