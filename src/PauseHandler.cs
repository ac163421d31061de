/*
 * Drives the in-game pause button. A click toggles between Pause, which shows the pause menu and
 * raises OnPause, and Resume, which hides both the pause and debug menus and raises OnResume. In
 * debug mode it also wires the debug menu's controls and turns their changes into
 * OnInvincibleChange, OnDifficultyChange and OnComboChange; otherwise the pause menu's debug
 * button is hidden. Listener setup runs in OnEnable, and UpdateValue pushes the current
 * difficulty, combo and stats back into the debug controls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using SimpleInputManager;

public class PauseHandler : MonoBehaviour
{
    [SerializeField]
    private PauseMenu menuPause;
    [SerializeField]
    private MenuDebug debugMenu;

    public bool inPause;

    private SpriteRenderer _sR;
    private Button btn;
    private Animator btnAnimator;

	public Vector2 buttonLimiteRelativeToUpRight;

    [HideInInspector]
    public UnityEvent OnPause = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnResume = new UnityEvent();

    [HideInInspector]
    public BoolUnityEvent OnInvincibleChange = new BoolUnityEvent();
    [HideInInspector]
    public IntUnityEvent OnDifficultyChange = new IntUnityEvent();
    [HideInInspector]
    public IntUnityEvent OnComboChange = new IntUnityEvent();

    void OnEnable()
    {
        btn = GetComponent<Button>();
        btnAnimator = GetComponent<Animator>();

        // InitiatePauseMenu runs each time the object is enabled; it removes its listeners before
        // adding them, so each change fires once.
        InitiatePauseMenu();
        // Enabling always starts unpaused, so the next button click pauses.
        inPause = false;

		LimitOfTheButtonSet();

		if(GamePlayVariables.Instance.debugMode) {
			// This runs after the listeners are added, so if the value differs, the toggle's
			// change event also raises OnInvincibleChange.
			debugMenu.invincible.isOn = GamePlayVariables.Instance.invincible;
			debugMenu.difficulty.maxValue = GamePlayVariables.Instance.performanceTimeSteps.Length - 1;
		}
    }

    private void InitiatePauseMenu()
    {
        if (GamePlayVariables.Instance.debugMode) {
            menuPause.enableDebugButton(true);
            menuPause.OnDebugClickEvent.RemoveListener(OpenDebugMenu);
            menuPause.OnDebugClickEvent.AddListener(OpenDebugMenu);
            debugMenu.back.onClick.RemoveListener(closeDebugMenu);
            debugMenu.back.onClick.AddListener(closeDebugMenu);
            debugMenu.invincible.onValueChanged.RemoveListener(OnChangeForInvincible);
            debugMenu.invincible.onValueChanged.AddListener(OnChangeForInvincible);
            debugMenu.comboChange.onValueChanged.RemoveListener(OnChangeForCombo);
            debugMenu.comboChange.onValueChanged.AddListener(OnChangeForCombo);
            debugMenu.difficulty.minValue = 0f;
            // The slider runs from 0 to one less than the number of time steps, so each whole
            // value indexes performanceTimeSteps; 5 steps gives 0 to 4.
            debugMenu.difficulty.maxValue = (float)GamePlayVariables.Instance.performanceTimeSteps.Length - 1;
            debugMenu.difficulty.onValueChanged.RemoveListener(OnChangeForDifficulty);
            debugMenu.difficulty.onValueChanged.AddListener(OnChangeForDifficulty);
        }
        else {
            menuPause.enableDebugButton(false);
        }
    }
		
	public void LimitOfTheButtonSet()
	{
		// Pixel limits at 92% of width and 89% of height, recomputed on each enable; 1920x1080
		// gives (1766.4, 961.2).
		float xLimit = Screen.width * 0.92f;
		float yLimit = Screen.height * 0.89f;
		buttonLimiteRelativeToUpRight = new Vector2(xLimit , yLimit);
	}

    public void OnClickButton()
    {
        // The click animation and heavy haptic play on every click, before the pause state flips.
        btnAnimator.SetTrigger("Click");
        HapticPlugin.PrepareAndPlay(HapticPlugin.Type.Heavy);
        if (inPause)
        {
            Resume();
        }
        else
        {
            Pause();
        }
    }

    public void SetInteract(bool value) 
    {
        // Animator parameters are only set while its object is active.
        if (btnAnimator.gameObject.activeSelf) 
        {
            btnAnimator.SetBool("interactable", value);
        }
    }

    public void UpdateValue(int difficulty, int comboChange, IDictionary<string, object> statsData)
    {
        // In debug mode, assigning the slider value and field text fires their change listeners,
        // so these values can re-raise OnDifficultyChange and OnComboChange.
        debugMenu.difficulty.value = difficulty;
        debugMenu.comboChange.text = comboChange.ToString();
        debugMenu.showStatsScreen(statsData);
    }

    public void Pause()
    {
        inPause = true;
        LaunchPauseOpenAnimation();
        OnPause.Invoke();
    }

    public void Resume()
    {
        inPause = false;
        LaunchPauseCloseAnimation();
        // Resume also closes the debug menu, so resuming from either screen leaves neither open.
        debugMenu.gameObject.SetActive(false);
        OnResume.Invoke();
    }

    private void LaunchPauseOpenAnimation()
    {
        menuPause.gameObject.SetActive(true);
    }

    private void LaunchPauseCloseAnimation()
    {
        menuPause.gameObject.SetActive(false);
    }

    #region Debug Menu
    /// <summary>
    /// The debug menu and pause menu swap places: opening one hides the other, and back restores
    /// the pause menu.
    /// </summary>
    private void OpenDebugMenu() 
    {
        LaunchPauseCloseAnimation();
        debugMenu.gameObject.SetActive(true);
    }

    private void closeDebugMenu() 
    {
        LaunchPauseOpenAnimation();
        debugMenu.gameObject.SetActive(false);
    }

    private void OnChangeForInvincible(bool value) 
    {
        OnInvincibleChange.Invoke(value);
    }

    private void OnChangeForDifficulty(float value) 
    {
        // The cast truncates toward zero, so 2.7 becomes 2.
        OnDifficultyChange.Invoke((int)value);
    }

    private void OnChangeForCombo(string value) 
    {
        // Empty or non-numeric input, e.g. a field cleared while typing, delivers no change.
        int combo;
        if (int.TryParse(value, out combo))
        {
            OnComboChange.Invoke(combo);
        }
    }
    #endregion
}
