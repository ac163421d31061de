/*
 * Runs the shop screen as a single persistent instance that builds its cards in Awake and then
 * hides until ShowMenu opens it. Each card's buy click reaches TryBuy. Real-money articles go to
 * PurchaseManager. Coin articles the player cannot afford only trigger a HUD animation. The
 * rewarded video plays an ad through AdTrial or Unity Ads, and any other coin article opens the
 * confirm popup. ConfirmBuy then charges the coins and raises the item level or stock, while ad
 * rewards and currency packs store a pending amount that OnClickOk counts into the HUD.
 * SetCoinValue must seed the balance before affordability checks mean anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using GameAnalyticsSDK;
using UnityEngine.Purchasing;

public class MenuShop : MonoBehaviour
{
    /// <summary>
    /// Articles fall into three groups used here and by ShopCard: coin-priced upgrades and
    /// consumables (TntUpgrade, TripleUpgrade, GuideUprade, Hook, Boots), the free RewardedVideo,
    /// and real-money articles handled by PurchaseManager (CoinDoubler, AdsRemover and the three
    /// packs).
    /// </summary>
    public enum ShopArticleType { TntUpgrade, TripleUpgrade, GuideUprade, Hook, Boots, RewardedVideo, CoinDoubler, AdsRemover, BronzePack, SilverPack, GoldPack }

    /// <summary>
    /// Set by the first Awake, and any later copy destroys itself; ShopCard reaches the live shop
    /// through this field.
    /// </summary>
    public static MenuShop Instance;

    #region Event
    /// <summary>
    /// Invoked only from LaunchMenuAnimationEvent; being hidden in the Inspector, its listeners are
    /// added from code.
    /// </summary>
    [HideInInspector]
    public UnityEvent LaunchBackToMainMenuEvent = new UnityEvent();
    #endregion


    /// <summary>
    /// Inspector entry for one article: Awake turns each authorized entry into a card, with
    /// titleKey and descriptionKey passed on as localization keys and available deciding whether an
    /// upgrade shows as coming soon.
    /// </summary>
    [System.Serializable]
    public struct ShopArticle
    {
        public ShopArticleType type;
        public Sprite iconSprite;
        public string titleKey;
        public string descriptionKey;
        public bool available;
    }

    #region Shop design variables
    [SerializeField]
    private GameObject _cardShopPrefab;
    [SerializeField]
    private Transform _cardShopContainer;
    private Animator _shopAnimator;
    private Canvas _canvas;
    public Button backButton;
    #endregion

    #region Logic variables
    /// <summary>
    /// Filled in Awake; articles whose type is not listed get no card, and a type listed twice in
    /// _articles gets two cards.
    /// </summary>
    private List<ShopArticleType> _authorizedTypes = new List<ShopArticleType>();
    /// <summary>
    /// Coins granted but not yet counted into the HUD: set by a watched ad or a bought pack, reset
    /// to 0 by OnPubError and consumed by OnClickOk.
    /// </summary>
    private int _currencyChange = 0;
    [SerializeField]
    private List<ShopArticle> _articles;
    /// <summary>
    /// Cards in creation order; Awake links the back button to index 0, so at least one authorized
    /// article must be configured or that lookup throws.
    /// </summary>
    private List<ShopCard> _shopCards;

    private ScoringViewManager _scoringView;
    /// <summary>
    /// Looked up by the ScoringUI tag on first use and cached, so the scoring HUD does not need to
    /// exist when the shop wakes.
    /// </summary>
    private ScoringViewManager ScoringView
    {
        get
        {
            if (_scoringView == null)
            {
                _scoringView = GameObject.FindGameObjectWithTag("ScoringUI").GetComponent<ScoringViewManager>();
            }
            return _scoringView;
        }
    }


    #endregion


    #region Confirm Popup design variables 
    [SerializeField]
    private Animator _confirmPopUpAnimator;
    #endregion

    #region Info popup design variables
    [SerializeField]
    private Animator _infoPopUpAnimator;
    [SerializeField]
    private Text _infoPopupText;
    public Image popUpIcon;
    #endregion

    #region Confirm popup logic variables
    /// <summary>
    /// Article from the last TryBuy call; ConfirmBuy reads it once the popup is accepted.
    /// </summary>
    private ShopArticleType _currentArticleType;
    /// <summary>
    /// Real coin balance used for affordability; _currentTotalCoinInHud is the number currently
    /// displayed, which trails this value while updateCoin counts toward it.
    /// </summary>
    private int _currentTotalCoin;
    private int _currentTotalCoinInHud;
    #endregion

    #region ui navigation
    [SerializeField]
    private Button _yesButton;
    [SerializeField]
    private Button _okButton;
    #endregion

    #region bullshit U3D
    /// <summary>
    /// Carries each coin delta: the negative price on a coin purchase, the positive amount on an ad
    /// reward or pack.
    /// </summary>
    [HideInInspector]
    public IntUnityEvent CoinUpdatedEvent = new IntUnityEvent();
    #endregion

    private void Awake()
    {
        //Ensure only one instance
        if (Instance == null)
        {
            Instance = this;
            // Keeps the shop alive across scene loads so its state and cards persist.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        _shopAnimator = GetComponent<Animator>();
        _shopCards = new List<ShopCard>();
        _canvas = GetComponent<Canvas>();

		// autorisation des articles

		_authorizedTypes.Add (ShopArticleType.TntUpgrade);
		_authorizedTypes.Add (ShopArticleType.TripleUpgrade);
		_authorizedTypes.Add (ShopArticleType.GuideUprade);
		_authorizedTypes.Add (ShopArticleType.RewardedVideo);
        _authorizedTypes.Add(ShopArticleType.CoinDoubler);
        _authorizedTypes.Add(ShopArticleType.AdsRemover);
        _authorizedTypes.Add(ShopArticleType.Boots);
        _authorizedTypes.Add(ShopArticleType.Hook);
        _authorizedTypes.Add(ShopArticleType.BronzePack);
        _authorizedTypes.Add(ShopArticleType.SilverPack);
        _authorizedTypes.Add(ShopArticleType.GoldPack);

		// Cards are created in _articles order, skipping unauthorized types.
		foreach (ShopArticle article in _articles)
		{
			if (_authorizedTypes.IndexOf (article.type) != -1) {
				GameObject shopCard = Instantiate(_cardShopPrefab);
				shopCard.transform.SetParent(_cardShopContainer);
				// SetParent keeps the world transform by default, which can leave the card
				// rescaled to the container; resetting localScale restores the prefab size.
				shopCard.transform.localScale = Vector3.one;
				shopCard.GetComponent<ShopCard>().SetValue(article.type, article.titleKey, article.descriptionKey, article.iconSprite, article.available);
				_shopCards.Add(shopCard.GetComponent<ShopCard>());
			}
		}
        
        // Navigation is a struct, so it is copied, edited and assigned back; right, left and down
        // from the back button all lead to the first card.
        Navigation nav = backButton.navigation;
        nav.selectOnRight = _shopCards[0].button;
        nav.selectOnLeft = _shopCards[0].button;
        nav.selectOnDown = _shopCards[0].button;
	    backButton.navigation = nav;
        // Hidden after setup; ShowMenu reactivates it.
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Real-money types return before the balance check and never read price. For coin articles
    /// with a balance of 150, a 200-coin Hook only plays the NotEnough animation, while a 100-coin
    /// Hook shows icon in the confirm popup and waits for ConfirmBuy.
    /// </summary>
    public void TryBuy(ShopArticleType type, int price, Sprite icon)
    {
        _currentArticleType = type;
        if (type == ShopArticleType.CoinDoubler)
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.CoinMultiplier);
            return;
        }
        if (type == ShopArticleType.AdsRemover)
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.RemoveAds);
            return;
        }
        if (type == ShopArticleType.BronzePack)
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.BronzePack);
            return;
        }
        if (type == ShopArticleType.SilverPack)
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.SilverPack);
            return;
        }
        if (type == ShopArticleType.GoldPack)
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.GoldPack);
            return;
        }
        

        if (price > _currentTotalCoin)
        {
            ScoringView.coinAnimator.SetTrigger("NotEnough");
        }
        else
        {
            // ShopCard gives RewardedVideo a price of 0, so it passes the check whenever the
            // balance is zero or more.
            if (type == ShopArticleType.RewardedVideo)
            {
                // AdTrial is tried first when it reports availability and has an ad, Unity Ads is
                // the fallback, and with neither the failure popup opens.
                if (Adtrial.AdTrial.Instance.Available && Adtrial.AdTrial.Instance.CheckAd())
                {
                    AnalyticsManager.NewDesignEvent("Ads:Rewarded:Show:AdTrial");
                    ShowRewardedAdTrial();
                }
                else if (Advertisement.IsReady("rewardedVideo"))
                {
                    AnalyticsManager.NewDesignEvent("Ads:Rewarded:Show:UnityAds");
                    var options = new ShowOptions { resultCallback = HandleShowResult };
                    Advertisement.Show("rewardedVideo", options);
                    // Game time freezes while the Unity ad plays; HandleShowResult restores
                    // timeScale to 1 for every result.
                    Time.timeScale = 0;
                }
                else
                {
                    AnalyticsManager.NewDesignEvent("Ads:Rewarded:NoAdAvailable");
                    OnPubError();
                }
            }
            else
            {
                popUpIcon.sprite = icon;
                _confirmPopUpAnimator.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The three static result events are subscribed before RequestAd so a result raised during the
    /// request is still caught; every handler and a failed request unsubscribe all three, so
    /// handlers do not pile up over repeated views.
    /// </summary>
    private void ShowRewardedAdTrial()
    {
        Adtrial.AdTrial.OnAdNoReward += OnAdTrialResultAdNoReward;
        Adtrial.AdTrial.OnNoAdAvailable += OnAdTrialResultNoAd;
        Adtrial.AdTrial.OnAdRewarded += OnAdTrialResultAdRewarded;
        
        bool result = Adtrial.AdTrial.Instance.RequestAd();
        if (!result)
        {
            OnPubError();
            removeAdTrialListener();
        }
    }

    /// <summary>
    /// AdTrial results map to the same outcomes as Unity Ads: no ad and no reward show the failure
    /// popup, a reward goes to OnPubFullyWatched; each logs analytics and unsubscribes.
    /// </summary>
    private void OnAdTrialResultNoAd()
    {
        OnPubError();
        removeAdTrialListener();
        AnalyticsManager.NewDesignEvent("Ads:Rewarded:Failed");
    }
    private void OnAdTrialResultAdNoReward()
    {
        OnPubError();
        removeAdTrialListener();
        AnalyticsManager.NewDesignEvent("Ads:Rewarded:Skipped");
    }


    private void OnAdTrialResultAdRewarded()
    {
        OnPubFullyWatched();
        AnalyticsManager.NewDesignEvent("Ads:Rewarded:Rewarded");
        removeAdTrialListener();
}

    private void removeAdTrialListener()
    {
        Adtrial.AdTrial.OnAdNoReward -= OnAdTrialResultAdNoReward;
        Adtrial.AdTrial.OnNoAdAvailable -= OnAdTrialResultNoAd;
        Adtrial.AdTrial.OnAdRewarded -= OnAdTrialResultAdRewarded;
    }

    /// <summary>
    /// Only Finished grants the reward; Skipped and Failed show the failure popup.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Rewarded");
                OnPubFullyWatched();
                break;
            case ShowResult.Skipped:
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Skipped");
                OnPubError();
                break;
            case ShowResult.Failed:
                AnalyticsManager.NewDesignEvent("Ads:Rewarded:Failed");
                OnPubError();
                break;
        }
        Time.timeScale = 1;
    }

    /// <summary>
    /// The price is read at the current level before the level rises, so buying TNT at level 1
    /// charges tntUpgradePrices[1] and leaves level 2. Types without a case here charge nothing and
    /// only close the popup.
    /// </summary>
    public void ConfirmBuy()
    {
        // Stops an earlier count so the new updateCoin starts from the HUD value where that count
        // stopped.
        StopAllCoroutines();
        int price = 0;
        bool valid = true;
        switch (_currentArticleType)
        {
            case ShopArticleType.TntUpgrade:
                price = GamePlayVariables.Instance.tntUpgradePrices[GamePlayVariables.Instance.TntLvl];
                GamePlayVariables.Instance.TntLvl++;
                break;
            case ShopArticleType.TripleUpgrade:
                price = GamePlayVariables.Instance.tripleUpgradePrices[GamePlayVariables.Instance.MultipleLvl];
                GamePlayVariables.Instance.MultipleLvl++;
                break;
            case ShopArticleType.GuideUprade:
                price = GamePlayVariables.Instance.guideUpgradePrices[GamePlayVariables.Instance.GuideLvl];
                GamePlayVariables.Instance.GuideLvl++;
                break;
            case ShopArticleType.Hook:
                price = GamePlayVariables.Instance.hookPrice;
                GamePlayVariables.Instance.HookCount++;
                break;
            case ShopArticleType.Boots:
                price = GamePlayVariables.Instance.bootsPrice;
                GamePlayVariables.Instance.BootsCount++;
                break;
            default:
                valid = false;
                break;
        }
        if (valid)
        {
            StartCoroutine(updateCoin(-price));
            CoinUpdatedEvent.Invoke(-price);
            AnalyticsManager.NewResourceEvent(GAResourceFlowType.Sink, "Coins", price, "ShopItem", _currentArticleType.ToString());
        }

        _confirmPopUpAnimator.SetTrigger("Hide");
        // Refreshes every card so new levels, stock and prices are shown.
        UpdateArticles();
    }

    /// <summary>
    /// Only a positive pending amount is counted into the HUD; after a failure it is 0 and the
    /// popup simply closes.
    /// </summary>
    public void OnClickOk()
    {
        if (_currencyChange > 0)
        {
            StopAllCoroutines();
            StartCoroutine(updateCoin(_currencyChange));
            _currencyChange = 0;
        }
        _infoPopUpAnimator.SetTrigger("Hide");
    }


    /// <summary>
    /// Analytics and CoinUpdatedEvent fire at once, but the HUD balance rises only when OK is
    /// pressed; also resets EndScreen's PartyPlayedCount.
    /// </summary>
    private void OnPubFullyWatched()
    {
        _currencyChange = GamePlayVariables.Instance.rewardedVideoEarnCoin;
        AnalyticsManager.NewResourceEvent(GAResourceFlowType.Source, "Coins", GamePlayVariables.Instance.rewardedVideoEarnCoin, "Reward", "videoReward");
        CoinUpdatedEvent.Invoke(GamePlayVariables.Instance.rewardedVideoEarnCoin);
        _infoPopupText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("VideoSuccess");
        _infoPopUpAnimator.gameObject.SetActive(true);
        EndScreen.Instance.PartyPlayedCount = 0;
    }

    /// <summary>
    /// Same pending-reward path as a watched ad, using the pack's coin amount and success text.
    /// </summary>
    public void OnCurencyPackBought(int coins)
    {
        _currencyChange = coins;
        AnalyticsManager.NewResourceEvent(GAResourceFlowType.Source, "Coins", coins, "Reward", "pack");
        CoinUpdatedEvent.Invoke(coins);
        _infoPopupText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("CurrencyBuySuccess");
        _infoPopUpAnimator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears any pending reward so a later OK adds nothing.
    /// </summary>
    void OnPubError()
    {
        _currencyChange = 0;
        _infoPopupText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("VideoFailed");
        _infoPopUpAnimator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets balance and displayed value together, so no count is pending afterwards.
    /// </summary>
    public void SetCoinValue(int totalCoin)
    {
        _currentTotalCoin = totalCoin;
        _currentTotalCoinInHud = totalCoin;
    }

    /// <summary>
    /// Applies coinDelta to the balance at once, then steps the displayed value toward it once per
    /// frame: gains move by a 120th of the gap (at least 1), losses by a 60th (at least 1 down).
    /// With the HUD at 0 and +600 the step is 5; the loop runs 119 frames to 595 and the final line
    /// writes 600.
    /// </summary>
    IEnumerator updateCoin(int coinDelta)
    {
        _currentTotalCoin = _currentTotalCoin + coinDelta;
        int coinRemaining = _currentTotalCoin - _currentTotalCoinInHud;
        // Integer division truncates toward zero, so a loss of 30 gives 0 here and the branch
        // below turns it into -1.
        int changeSpeed = coinRemaining / 60;
        if (coinRemaining > 0)
        {
            changeSpeed = Mathf.Max(coinRemaining / 120, 1);
        }
        else if (coinRemaining < 0)
        {
            changeSpeed = Mathf.Min(changeSpeed, -1);
        }

        ScoringView.coinAnimator.SetTrigger("Update");

        while ((coinRemaining < changeSpeed && coinRemaining < 0) || (coinRemaining > changeSpeed && coinRemaining > 0))
        {
            coinRemaining -= changeSpeed;
            _currentTotalCoinInHud += changeSpeed;
            ScoringView.coinText.text = string.Empty + _currentTotalCoinInHud;
            yield return null;
        }

        // The loop stops with up to one step left, so the text is snapped to the exact balance
        // here.
        ScoringView.coinText.text = string.Empty + _currentTotalCoin;

        ScoringView.coinAnimator.SetTrigger("Idle");
    }

    public void UpdateArticles()
    {
        foreach (ShopCard card in _shopCards)
        {
            card.UpdateValue();
        }
    }

    public void OnClickBackButton()
    {
        _shopAnimator.SetTrigger("Hide");
        _canvas.sortingOrder = 0;
    }

    /// <summary>
    /// Pulls the current total from MenuManager and refreshes cards before the Show animation;
    /// sorting order 200 draws this canvas above canvases with lower order, and OnClickBackButton
    /// drops it back to 0.
    /// </summary>
    public void ShowMenu()
    {
        gameObject.SetActive(true);
        SetCoinValue(MenuManager.Instance.GetTotalCoin());
        UpdateArticles();
        _shopAnimator.SetTrigger("Show");
        _canvas.sortingOrder = 200;
    }

    /// <summary>
    /// Relays to LaunchBackToMainMenuEvent listeners.
    /// </summary>
    public void LaunchMenuAnimationEvent()
    {
        LaunchBackToMainMenuEvent.Invoke();
    }

    public void SelectFirstButton()
    {

    }

    public void SelectYesButton()
    {
    }

    /// <summary>
    /// Deactivates the shop; ShowMenu is what turns it back on.
    /// </summary>
    public void DesableGameObject()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Escape closes the confirm popup, else the info popup (OK), else the shop itself; the else-ifs
    /// ensure one press closes one layer only.
    /// </summary>
    void Update()
    {
        if (_yesButton.interactable && _yesButton.gameObject.activeInHierarchy)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape on the confirm popup only hides it; no purchase is made.
                _confirmPopUpAnimator.SetTrigger("Hide");
            }
        }

        else if (_okButton.interactable && _okButton.gameObject.activeInHierarchy)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickOk();
            }
        }
        else if (backButton.interactable && backButton.gameObject.activeInHierarchy)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickBackButton();
            }
        }
    }
}
