/*
 * Runs the options screen, which persists across scene loads. It copies the saved settings from
 * GamePlayVariables into its toggles and writes each toggle change back to those settings; audio
 * and input changes also go to the mixer and InputManager. ShowMenu activates the object, raises
 * its canvas sorting order and triggers Show, while the back button or Escape triggers Hide and
 * drops the order. The confirm and info popups have their own animators, and Update routes Escape
 * to whichever popup or the back button is available.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using InputManager = SimpleInputManager.InputManager;

public class MenuOptions : MonoBehaviour 
{
	/// <summary>
	/// Set by the first instance to wake; later copies destroy their GameObject.
	/// </summary>
	public static MenuOptions Instance;

    [SerializeField]
    private AudioMixer _audioMixer;
    [SerializeField]
    private Toggle _musicToggle;
    [SerializeField]
    private Toggle _sfxToggle;
    [SerializeField]
    private Toggle _tutorialToggle;
    [SerializeField]
    private Toggle _iCloudToggle;
    [SerializeField]
    private Toggle _hapticToggle;
    [SerializeField]
    private Toggle _invertTapAreaToggle;
    [SerializeField]
    private Toggle _invertShootDirectionToggle;
    [SerializeField]
    private Toggle _displayShootHelperToggle;

    [SerializeField]
    private Button _clearData;
    [SerializeField]
    private Button _rateButton;
    [SerializeField]
    private Button _restoreButton;
    [SerializeField]
    private Button _backButton;

    [SerializeField]
    private Animator _confirmPopUpAnimator;
    [SerializeField]
    private Animator _infoPopUpAnimator;
    [SerializeField]
    private Button _yesButton;
    [SerializeField]
    private Text _infoPopUpText;
    [SerializeField]
    private Button _okButton;

	[HideInInspector]
	public UnityEvent LaunchBackToMainMenuEvent = new UnityEvent();

    private Animator _optionsAnimator;

    private Canvas _canvas;

    private Animator OptionsAnimator 
    {
        get
        {
            if (_optionsAnimator == null)
            {
                _optionsAnimator = GetComponent<Animator>();
            }
            return _optionsAnimator;
        }
    }

    private void Awake()
    {
		// Singleton
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
            Destroy(gameObject);
		}

        // These three controls are hidden at startup, so their handlers cannot be reached from the
        // screen.
        _iCloudToggle.gameObject.SetActive(false);
        _clearData.gameObject.SetActive(false);
        _hapticToggle.gameObject.SetActive(false);

        _canvas = GetComponent<Canvas>();

        // Toggles are filled from the saved settings here and again on each ShowMenu, so the
        // screen matches settings changed elsewhere in between.
        SetToggles();
        gameObject.SetActive(false);
    }

    public void OnClickBackButton()
    {
		OptionsAnimator.SetTrigger("Hide");
        _canvas.sortingOrder = 0;
	}
	
	public void ShowMenu()
	{
		gameObject.SetActive(true);
        OptionsAnimator.SetTrigger("Show");
		// Sorting order 200 draws the options canvas above lower-ordered canvases while it is
		// shown; the back button returns it to 0.
		_canvas.sortingOrder = 200;
        SetToggles();
	}

    private void SetToggles() {
        // The tutorial toggle is on when the tutorial has never been seen or its display is
        // forced, so a seen but forced tutorial still shows on.
        if(!GamePlayVariables.Instance.TutorialAlreadySeen || GamePlayVariables.Instance.ForceTutorialDisplay) {
            _tutorialToggle.isOn = true;
        }
        else {
            _tutorialToggle.isOn = false;
        }
        _musicToggle.isOn = GamePlayVariables.Instance.MusicEnable;
        _sfxToggle.isOn = GamePlayVariables.Instance.SfxEnable;
        _iCloudToggle.isOn = GamePlayVariables.Instance.ICloudSyncEnable;
        _hapticToggle.isOn = GamePlayVariables.Instance.HapticEnable;
        _invertTapAreaToggle.isOn = GamePlayVariables.Instance.InvertTapArea;
        _invertShootDirectionToggle.isOn = GamePlayVariables.Instance.InvertShootDirection;
        _displayShootHelperToggle.isOn = GamePlayVariables.Instance.ShootHelperEnable;
    }

	public void LaunchMenuAnimationEvent()
	{
		LaunchBackToMainMenuEvent.Invoke ();
	}

	#region Public Methods
    /// <summary>
    /// Toggle handlers read the toggle's new state and store it in GamePlayVariables; music and SFX
    /// also apply it to the mixer immediately.
    /// </summary>
    public void OnClickMusic()
    {
        SetVolume("musicVol", _musicToggle.isOn);
        GamePlayVariables.Instance.MusicEnable = _musicToggle.isOn;
    }

    public void OnClickSFX()
    {
        SetVolume("sfxVol", _sfxToggle.isOn);
        GamePlayVariables.Instance.SfxEnable = _sfxToggle.isOn;
    }

    public void OnClickTutorial()
    {
        GamePlayVariables.Instance.ForceTutorialDisplay = _tutorialToggle.isOn;
    }
        
    public void OnToggleInverTapAreas()
    {
        // The input manager is updated directly, so the change applies in play at once as well as
        // being stored.
        InputManager.InvertTapArea = _invertTapAreaToggle.isOn;
        GamePlayVariables.Instance.InvertTapArea = _invertTapAreaToggle.isOn;
    }

    public void OnToggleInverShootDirection()
    {
        InputManager.InvertShootDirection = _invertShootDirectionToggle.isOn;
        GamePlayVariables.Instance.InvertShootDirection = _invertShootDirectionToggle.isOn;
    }

    public void OnToggleDisplyShootHelper()
    {
        GamePlayVariables.Instance.ShootHelperEnable = _displayShootHelperToggle.isOn;
    }

    public void OnCLickRateThisGame() {
        // Each localized string is trimmed before it is passed as the title, message, rate label
        // and postpone label.
        PaperPlaneTools.RateBox.Instance.ForceShow(LanguageManager.Instance.GetTextValue("RateboxTitle").Trim(), LanguageManager.Instance.GetTextValue("RateboxMessage").Trim(), LanguageManager.Instance.GetTextValue("RateboxButtonRate").Trim(), LanguageManager.Instance.GetTextValue("RateboxButtonPostpone").Trim());
    }

    public void OnClickClearData() {
        // Only opens the confirmation popup; the data is reset in ConfirmClearData.
        _confirmPopUpAnimator.gameObject.SetActive(true);
    }

    public void ConfirmClearData() {
        iCloudTools.ResetPlayerPrefs();
        _confirmPopUpAnimator.SetTrigger("Hide");
    }

    public void OnClickOk() {
        _infoPopUpAnimator.SetTrigger("Hide");
    }

    public void OnClickRestorePurchase() {
        PurchaseManager.Instance.RestorePurchases();
        // The info popup gets its text before it is activated, so it appears with the restore
        // message.
        _infoPopUpText.text = LanguageManager.Instance.GetTextValue("RestoreSuccess");
        _infoPopUpAnimator.gameObject.SetActive(true);
    }

    public void OnClickICloundSync() {
        GamePlayVariables.Instance.ICloudSyncEnable = _iCloudToggle.isOn;
    }

    public void OnClickHaptic() {
        GamePlayVariables.Instance.HapticEnable = _hapticToggle.isOn;
    }
	#endregion

	#region Local Methods
    private void SetVolume(string mixerParameter, bool active)
    {
        // Mixer parameters are in decibels. -80 is the mixer's lowest level and serves as off,
        // while 0 is unattenuated, so there are no in-between volumes.
        float vol = -80f;
        if (active)
        {
            vol = 0f;
        }
        _audioMixer.SetFloat(mixerParameter, vol);
    }

    public void SelectFirstButton() {
    }

    public void SelectYesButton() {
    }

    public void SelectOkButton() {
    }
	
	public void DesableGameObject()
	{
		gameObject.SetActive (false);
	}
	#endregion

    void Update() {
        // The yes button being interactable and active stands for the confirm popup being open,
        // and Escape then hides that popup.
        if (_yesButton.interactable && _yesButton.gameObject.activeInHierarchy) {
            if(Input.GetKeyDown(KeyCode.Escape)) {
                _confirmPopUpAnimator.SetTrigger("Hide");
            }
        }
        // The back button only answers Escape when the info popup's OK button is unavailable, so
        // one press closes the info popup first.
        if (_okButton.interactable && _okButton.gameObject.activeInHierarchy) {
            if(Input.GetKeyDown(KeyCode.Escape)) {
                OnClickOk();
            }
        }
        else {
            if (_backButton.interactable && _backButton.gameObject.activeInHierarchy) {
                if(Input.GetKeyDown(KeyCode.Escape)) {
                    OnClickBackButton();
                }
            }
        }
    }
}
