using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScoringViewManager : MonoBehaviour
{
    //NOT TO BE EDITED IN THE UNITY EDITOR!! (read-only)

    static readonly string CURRENT_SCORE_PREFIX_TEXT = string.Empty;

    //Feedback outline color
    static readonly Color ACTION_FEEDBACK_OUTLINE_COLOR = new Color(1, 1, 1, 1.0f);
    /// <summary>
    /// Alpha below one gives a half-transparent combo outline.
    /// </summary>
    static readonly Color COMBO_FEEDBACK_OUTLINE_COLOR = new Color(0.83f, 1, 1, 0.47f);
    static readonly Color COMBO_RESET_FEEDBACK_OUTLINE_COLOR = new Color(0.76f, 0, 0, 1);
    static readonly Color BONUS_FEEDBACK_OUTLINE_COLOR = new Color(0.84f, 0.85f, 0.69f, 1);

    public Text scoreText;
    public Text lvlText;

    public Text coinText;
    public Text gainedCoinText;

    public Animator animator;
    public Animator coinAnimator;
    Vector3 _coinHudpositionInWorld;

    private ComboFeedback comboFeedBackScript = null;
    private ShotHistoric shotHistoricScript = null;

    [HideInInspector]
    public bool isInDarkZone;

    //Coin
    [SerializeField] Camera _cam;
    [SerializeField] RectTransform _coinRect;
    GameObject _coinTargetInHudObj;
    int _currentCoinInHud;
    GameObject _coinContainer;
    [HideInInspector] public UnityEvent OnHeadShotEvent = new UnityEvent();
    [HideInInspector] public UnityEvent OnCoinInHudResetEvent = new UnityEvent();

    void Start()
    {
        _coinContainer = new GameObject();
        _coinContainer.name = "CoinContainer";

        comboFeedBackScript = GetComponentInChildren<ComboFeedback>();
        shotHistoricScript = GetComponentInChildren<ShotHistoric>();
        shotHistoricScript.OnHeadShotEvent.AddListener(OnHeadShot);
        _coinTargetInHudObj = new GameObject();
    }

    void Update()
    {
        // The coin target sits at 5% of the width and 87% of the height of the screen, at the
        // depth that brings the main camera's plane back to z zero.
        _coinTargetInHudObj.transform.position = _cam.ScreenToWorldPoint(new Vector3(_cam.pixelWidth * 0.05f, _cam.pixelHeight * 0.87f, -Camera.main.transform.position.z));
    }

    #region SCORE
    public void UpdateCurrentScore(ScoringModel.ScoreUpdate scoreUpdate)
    {
        UpdateCurrentTotalScore(scoreUpdate.currentTotalScore);
    }
    public void UpdateCurrentTotalScore(int newScore)
    {
        scoreText.text = CURRENT_SCORE_PREFIX_TEXT + newScore;
    }
    #endregion

    #region COIN
    public void SpawnCoin(int coinValue, Vector3 pos)
    {
        // One coin object is spawned for each unit of coinValue, so zero or a negative value
        // spawns nothing.
        for (int i = 0; i < coinValue; i++)
        {
            GameObject coin = PoolManager.Instance.SpawnableElementPool.GetObjectForType(PoolableObject.Types.Coin, false);
            coin.transform.position = pos;
            // Parenting under the container is what lets HideAllCoin find every coin still in
            // flight.
            coin.transform.parent = _coinContainer.transform;
            CoinItem coinItem = coin.GetComponent<CoinItem>();
            coinItem.hudTargetTransform = _coinTargetInHudObj.transform;
            // Pooled coins keep listeners from earlier uses, so they are cleared first; otherwise
            // one arrival would count more than once.
            coinItem.CoinGetToHudEvent.RemoveAllListeners();
            coinItem.CoinGetToHudEvent.AddListener(UpdateCoinInHud);
        }

    }

    public void ResetCoinInHudAnimationEvent()
    {
        OnCoinInHudResetEvent.Invoke();
    }

    void UpdateCoinInHud()
    {
        coinAnimator.SetTrigger("Get");
        // The counter is only ever incremented here and is never reset in this class.
        _currentCoinInHud += 1;
        coinText.text = "" + _currentCoinInHud;
    }

    public void HideAllCoin()
    {
        // Walks backwards: each coin's arrival handler pools it, out of the container.
        for (int i = _coinContainer.transform.childCount - 1; i >= 0; i--)
        {
            Transform coin = _coinContainer.transform.GetChild(i);
            // Calling the arrival handler is the way every flying coin is ended at once.
            coin.GetComponent<CoinItem>().OnArrivedOnHudAnimationEvent();
        }
    }

    public void HideAllHistory()
    {
        shotHistoricScript.RemoveAllHistoric();
    }
    #endregion

    #region SCORING FEEDBACK and ACTION HISTORIC
    /// <summary>
    /// Affiche le feedback de points de l'action (falling/shooting) et check le comboCount pour l'update
    /// </summary>
    /// <param name="scoreUpdate">Variable recupere par la classe manager classe commune du gamplay</param>
    /// <param name="screenPosition">Position dans l'ecran de l'action</param>
    public void DisplayActionFeedback(ScoringModel.ScoreUpdate scoreUpdate, Vector3 screenPosition)
    {
        //Mise a jour de la variable de reference pour le feedback size
        int feedbackLevel = 0;

        // The highest step the score reaches wins, so scoringSteps must be in ascending order;
        // with a score below every step the level stays 0.
        for (int i = 0; i < GamePlayVariables.Instance.scoringSteps.Count; i++)
        {
            if (scoreUpdate.actionScore >= GamePlayVariables.Instance.scoringSteps[i])
            {
                feedbackLevel = i;
            }
        }

        //On recupere depuis la pool le feedback de points a afficher (image et texte)
        GameObject feedbackObject = PoolManager.Instance.ScoringFeedbackPool.GetObjectForType(PoolableObject.Types.UI_pointsFeedback, false);

        //Le feedback envoie le score a afficher
        feedbackObject.GetComponent<ScoringPointFeedback>().SetScoreLabel(scoreUpdate, feedbackLevel, isInDarkZone);

        //On parente le feedback au container pour l'affichage dans le scene et on active l'objet
        feedbackObject.transform.SetParent(this.transform, false);
        feedbackObject.transform.localScale = Vector3.one;
        feedbackObject.GetComponent<RectTransform>().anchoredPosition = screenPosition;

        //on update l'historique uniquement si ce n'est pas un tir d'arme
        if (scoreUpdate.actionLabel != " Shot")
            shotHistoricScript.UpdateHistoric(scoreUpdate.actionLabel, scoreUpdate.isHeadshot, feedbackLevel, isInDarkZone, false);
    }

    public void DisplayObjectiveDone(string label)
    {
        //add the current objective historic
        shotHistoricScript.UpdateHistoric(label, false, 0, isInDarkZone, true);
    }

    /// <summary>
    /// Affiche le feedback de combo s'il est superieur a 1 (bonus a 2 ou reset)
    /// </summary>
    /// <param name="comboValue">Variable recupere par la classe manager classe commune du gamplay</param>
    public void DisplayComboUpdateFeedback(int comboValue)
    {
        // A value of 1 or less, zero included, is treated as a combo reset.
        if (comboValue > 1)
        {
            comboFeedBackScript.UpdateCombo(comboValue);
        }
        else
        {
           comboFeedBackScript.ResetCombo();
        }
    }

    /// <summary>
    /// Affiche le label de bonus de fin de niveau
    /// </summary>
    /// <param name="bonusLabel">Recupere la valeur du bonus</param>
    public void DisplayBonusPointsFeedback(string bonusLabel)
    {
        GameObject feedbackObject = PoolManager.Instance.ScoringFeedbackPool.GetObjectForType(PoolableObject.Types.ScoringBonusPointsFeedback, false);
        feedbackObject.transform.SetParent(this.transform, false);

        ScoringFeedbackDisplay feedback = feedbackObject.GetComponent<ScoringFeedbackDisplay>();
        feedback.DisplayFeedback(bonusLabel, BONUS_FEEDBACK_OUTLINE_COLOR, ScoringFeedbackDisplay.FeedbackAnimType.bonusPoints);
        // The listener is added after DisplayFeedback, which is safe because the end event only
        // fires after displayDelay; a reused object's earlier registration is removed first.
        feedback.FeedbackDisplayEndedEvent.RemoveListener(PoolFeedbackObject);
        feedback.FeedbackDisplayEndedEvent.AddListener(PoolFeedbackObject);
        feedback.transform.localScale = Vector3.one;

        //bonus Sfx
        GameObject sfx = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_groupKill_Success, false);
        sfx.GetComponent<SfxLauncher>().Play();
    }

    public void DisplayGroupKill(int bonus)
    {
        //groupkill feedback
        GameObject feedbackObject = PoolManager.Instance.ScoringFeedbackPool.GetObjectForType(PoolableObject.Types.GroupKill_Feedback, false);
        feedbackObject.transform.SetParent(this.transform, false);
        GroupKill groupKill = feedbackObject.GetComponent<GroupKill>();
        groupKill.SetGroupKillValue(bonus);
    }

    void PoolFeedbackObject(GameObject feedbackObject)
    {
        // The end event returns bonus feedback to the pool; group kill objects are not sent back
        // from here.
        PoolManager.Instance.ScoringFeedbackPool.PoolObject(feedbackObject);
    }

    void OnHeadShot()
    {
        OnHeadShotEvent.Invoke();
    }
    #endregion
}
