using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Main menu of the scene, seen through its own camera: plays the intro, shows the level and the
/// coin total, opens the options and the shop, and launches the run from its play button (or at
/// once after a restart). It also holds the death flash drawn above the game.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set by the menu of the loaded scene; a reloaded scene brings its own menu, which replaces it.
    /// </summary>
    public static MenuManager Instance;

    #region Event
    [HideInInspector]
    public UnityEvent OnGameLaunchedEvent = new UnityEvent();
    #endregion

    #region Serialize fields
    [SerializeField]
    private Camera _menuCamera;
    [SerializeField]
    private GameObject _mainMenuPanel;
    [SerializeField]
    private Button _playButton;
    [SerializeField]
    private Button _optionsButton;
    [SerializeField]
    private Button _shopButton;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Text _coinText;
    [SerializeField]
    private IntroAnimation _introAnimation;
    [SerializeField]
    private Animator _deathFlashAnimator;
    #endregion

    #region Private fields
    private CharacterSelect _characterSelect;
    private ScoringModel _scoringModel;
    private ObjectivesManager _objectivesManager;
    /// <summary>
    /// The menu takes input only once the intro is over.
    /// </summary>
    private bool _introFinished;
    #endregion

    #region UnityMethods
    void Awake()
    {
        Instance = this;

        _playButton.onClick.AddListener(OnClickPlay);
        _optionsButton.onClick.AddListener(OnClickOptions);
        _shopButton.onClick.AddListener(OnClickShop);
    }

    /// <summary>
    /// The options and the shop are kept across scene loads, so RestartMenu takes these listeners
    /// off again before the scene is reloaded.
    /// </summary>
    void Start()
    {
        MenuOptions.Instance.LaunchBackToMainMenuEvent.AddListener(OnBackToMainMenu);
        MenuShop.Instance.LaunchBackToMainMenuEvent.AddListener(OnBackToMainMenu);
        MenuShop.Instance.CoinUpdatedEvent.AddListener(OnCoinUpdated);
    }
    #endregion

    #region Public methods
    /// <summary>
    /// After a restart (QuickStartOnLoad) the menu is skipped and the run launched at once;
    /// otherwise the menu shows and the intro plays, and LongIntroFinished lets the menu take input.
    /// </summary>
    public void Init()
    {
        if (GamePlayVariables.Instance.QuickStartOnLoad)
        {
            GamePlayVariables.Instance.QuickStartOnLoad = false;
            _mainMenuPanel.SetActive(false);
            LaunchGame();
        }
        else
        {
            _introFinished = false;
            _menuCamera.gameObject.SetActive(true);
            ShowMainMenu();
            _introAnimation.GetComponent<Animator>().SetTrigger("LongIntro");
        }
    }

    public void LongIntroFinished()
    {
        _introFinished = true;
        if (_mainMenuPanel.activeSelf)
        {
            SetInteractable(true);
            _playButton.Select();
        }
    }

    public void SetCharacterSelectScript(CharacterSelect characterSelect)
    {
        _characterSelect = characterSelect;
    }

    public void SetScoringAndObjectiveManager(ScoringModel scoringModel, ObjectivesManager objectivesManager)
    {
        _scoringModel = scoringModel;
        _objectivesManager = objectivesManager;
        UpdateTexts();
    }

    public int GetTotalCoin()
    {
        return _scoringModel.TotalCoin;
    }

    public void DeactivateMenuCamera()
    {
        _menuCamera.gameObject.SetActive(false);
    }

    public void LaunchDeathFlash()
    {
        _deathFlashAnimator.SetTrigger("Flash");
    }

    /// <summary>
    /// Called just before the scene is reloaded: the options and the shop outlive the load, so
    /// their events must stop reaching this menu (a coin change would otherwise be counted twice),
    /// and the run launch must no longer reach the GameManager being unloaded.
    /// </summary>
    public void RestartMenu()
    {
        MenuOptions.Instance.LaunchBackToMainMenuEvent.RemoveListener(OnBackToMainMenu);
        MenuShop.Instance.LaunchBackToMainMenuEvent.RemoveListener(OnBackToMainMenu);
        MenuShop.Instance.CoinUpdatedEvent.RemoveListener(OnCoinUpdated);
        OnGameLaunchedEvent.RemoveAllListeners();
    }

    public void OnClickPlay()
    {
        AnalyticsManager.NewDesignEvent("UI:Menu:btn_Play");
        _mainMenuPanel.SetActive(false);
        LaunchGame();
    }

    public void OnClickOptions()
    {
        AnalyticsManager.NewDesignEvent("UI:Menu:btn_Options");
        HideMainMenu();
        MenuOptions.Instance.ShowMenu();
    }

    public void OnClickShop()
    {
        AnalyticsManager.NewDesignEvent("UI:Menu:btn_Shop");
        HideMainMenu();
        MenuShop.Instance.ShowMenu();
    }
    #endregion

    #region Private methods
    void LaunchGame()
    {
        SetInteractable(false);
        OnGameLaunchedEvent.Invoke();
    }

    void ShowMainMenu()
    {
        _mainMenuPanel.SetActive(true);
        UpdateTexts();
        SetInteractable(_introFinished);
    }

    void HideMainMenu()
    {
        SetInteractable(false);
        _mainMenuPanel.SetActive(false);
    }

    /// <summary>
    /// Raised by the options or the shop once their hide animation is over.
    /// </summary>
    void OnBackToMainMenu()
    {
        ShowMainMenu();
        _playButton.Select();
    }

    /// <summary>
    /// The shop sends signed deltas: negative for a purchase, positive for a reward.
    /// </summary>
    void OnCoinUpdated(int coinDelta)
    {
        _scoringModel.TotalCoin += coinDelta;
        UpdateTexts();
    }

    void UpdateTexts()
    {
        _levelText.text = "Lvl " + _objectivesManager.objectiveDoneCount;
        _coinText.text = "" + _scoringModel.TotalCoin;
    }

    /// <summary>
    /// The heroes of the character select take input together with the menu buttons.
    /// </summary>
    void SetInteractable(bool interactable)
    {
        _playButton.interactable = interactable;
        _optionsButton.interactable = interactable;
        _shopButton.interactable = interactable;
        _characterSelect.SetCharactersInteractable(interactable);
    }
    #endregion
}
