/*
 * Shows and refreshes one shop article. SetValue, called once from MenuShop's Awake, stores the
 * type, icon, localization keys and availability; UpdateValue reruns the same layout after
 * purchases or when the shop opens. SetPriceAndButton reads levels, stock and prices from
 * GamePlayVariables and PurchaseManager, shows either a level gauge or a stock count, and turns on
 * exactly one button state. OnClickBuyButton passes the click to MenuShop.TryBuy only while a
 * buyable state is showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ShopCard : MonoBehaviour
{
    #region parameters
    private MenuShop.ShopArticleType _type;

    /// <summary>
    /// variable represent the level of this item
    /// </summary>
    private int _lvl;
    /// <summary>
    /// Coin price shown on the card and passed to TryBuy; for upgrades it keeps its previous value
    /// once the level has no entry in the price list.
    /// </summary>
    private int _price;
    [HideInInspector]
    public Animator buttonAnimator;
    [HideInInspector]
    public Button button;
    /// <summary>
    /// False marks a coin upgrade as coming soon; the other article types reach their button state
    /// before this flag is checked.
    /// </summary>
    private bool _available = true;
    #endregion

    #region design variables
    private Sprite _iconSprite;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private GameObject _SelectedBack;
    [SerializeField]
    private TranslationByKey _titleTranslate;
    [SerializeField]
    private TranslationByKey _DescriptionTranslate;

    [SerializeField]
    private Text _priceTxt;
    [SerializeField]
    private Text _purchasePriceTxt;
    [SerializeField]
    private Text _hardPriceTxt;
    [SerializeField]
    private Text _earnCoinTxt;
    [SerializeField]
    private Text _stockTxt;
    [SerializeField]
    private List<Image> _lvlGages;
    [SerializeField]
    private GameObject _buttonAvailable;
    [SerializeField]
    private GameObject _comingSoonObj;
    [SerializeField]
    private GameObject _completeObj;
    [SerializeField]
    private GameObject _purchaseObj;
    [SerializeField]
    private GameObject _freeObj;
    [SerializeField]
    private GameObject _hardCurrencyObj;
    [SerializeField]
    private GameObject _notConnectedObj;
    #endregion

    #region init logic methodk
    /// <summary>
    /// Instantiate runs this Awake immediately for an active prefab, which lets MenuShop read
    /// button right after creating the card.
    /// </summary>
    private void Awake()
    {
        button = GetComponent<Button>();
        buttonAnimator = button.GetComponent<Animator>();
    }

    public void SetValue(MenuShop.ShopArticleType type, string title, string description, Sprite icon, bool available)
    {
        _type = type;

        _iconSprite = icon;
        _icon.sprite = icon;

        _titleTranslate.key = title;
        _titleTranslate.ReloadString();
        _DescriptionTranslate.key = description;
        _DescriptionTranslate.ReloadString();
        _available = available;

        SetPriceAndButton();
        _earnCoinTxt.text = "+ " + GamePlayVariables.Instance.rewardedVideoEarnCoin;
    }

    public void UpdateValue()
    {
        SetPriceAndButton();
    }
    #endregion

    #region Methods
    private void SetPriceAndButton()
    {
        // fill the price calue in depend of the article type
        #region set price
        switch (_type)
        {
            case MenuShop.ShopArticleType.TntUpgrade:
                _lvl = GamePlayVariables.Instance.TntLvl;
                // The Count - 1 guard skips levels past the list, e.g. with four TNT prices TntLvl
                // 2 shows tntUpgradePrices[2] and TntLvl 4 leaves _price unchanged.
                if (_lvl <= GamePlayVariables.Instance.tntUpgradePrices.Count - 1)
                    _price = GamePlayVariables.Instance.tntUpgradePrices[_lvl];
                break;
            case MenuShop.ShopArticleType.TripleUpgrade:
                _lvl = GamePlayVariables.Instance.MultipleLvl;
                if (_lvl <= GamePlayVariables.Instance.tripleUpgradePrices.Count - 1)
                    _price = GamePlayVariables.Instance.tripleUpgradePrices[_lvl];
                break;
            case MenuShop.ShopArticleType.GuideUprade:
                _lvl = GamePlayVariables.Instance.GuideLvl;
                if (_lvl <= GamePlayVariables.Instance.guideUpgradePrices.Count - 1)
                    _price = GamePlayVariables.Instance.guideUpgradePrices[_lvl];
                break;

            case MenuShop.ShopArticleType.Hook:
                _price = GamePlayVariables.Instance.hookPrice;
                break;
            case MenuShop.ShopArticleType.Boots:
                _price = GamePlayVariables.Instance.bootsPrice;
                break;
            case MenuShop.ShopArticleType.RewardedVideo:
                _price = 0;
                break;
        }

        // Real-money articles show PurchaseManager's price string in _hardPriceTxt; every other
        // type writes the coin price to both coin texts.
        switch (_type)
        {
            case MenuShop.ShopArticleType.CoinDoubler:
                _hardPriceTxt.text = PurchaseManager.Instance.GetDoubleCoinPrice();
                break;
            case MenuShop.ShopArticleType.AdsRemover:
                _hardPriceTxt.text = PurchaseManager.Instance.GetNoAdsPrice();
                break;
            case MenuShop.ShopArticleType.BronzePack:
                _hardPriceTxt.text = PurchaseManager.Instance.GetBronzePackPrice();
                break;
            case MenuShop.ShopArticleType.SilverPack:
                _hardPriceTxt.text = PurchaseManager.Instance.GetSilverPackPrice();
                break;
            case MenuShop.ShopArticleType.GoldPack:
                _hardPriceTxt.text = PurchaseManager.Instance.GetGoldPackPrice();
                break;

            default:
                _priceTxt.text = _price.ToString();
                _purchasePriceTxt.text = _price.ToString();

                break;
        }
        #endregion

        #region set type parameter

        // Hook and Boots hide the gauge and show stock instead, as the localized InStock text
        // followed by " : " and the count.
        if (_type == MenuShop.ShopArticleType.Hook || _type == MenuShop.ShopArticleType.Boots)
        {
            _lvlGages[0].transform.parent.gameObject.SetActive(false);
            _stockTxt.gameObject.SetActive(true);
            _stockTxt.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InStock");
             
            if (_type == MenuShop.ShopArticleType.Hook)
            {
                _stockTxt.text += " : " + GamePlayVariables.Instance.HookCount;
            }
            else if (_type == MenuShop.ShopArticleType.Boots)
            {
                _stockTxt.text += " : " + GamePlayVariables.Instance.BootsCount;
            }
        }
        else if (_type == MenuShop.ShopArticleType.RewardedVideo || _type == MenuShop.ShopArticleType.CoinDoubler || _type == MenuShop.ShopArticleType.AdsRemover
            || _type == MenuShop.ShopArticleType.BronzePack || _type == MenuShop.ShopArticleType.SilverPack || _type == MenuShop.ShopArticleType.GoldPack)
        {
            _lvlGages[0].transform.parent.gameObject.SetActive(false);
            _stockTxt.gameObject.SetActive(false);
        }
        else
        {
            // set the good number of gage
            _lvlGages[0].transform.parent.gameObject.SetActive(true);
            _stockTxt.gameObject.SetActive(false);
            // Gauges below the current level are fully opaque and the rest drawn at 0.4 alpha, so
            // level 2 lights the first two.
            for (int i = 0; i < _lvlGages.Count; i++)
            {
                if (i <= _lvl - 1)
                    _lvlGages[i].color = new Color(_lvlGages[i].color.r, _lvlGages[i].color.g, _lvlGages[i].color.b, 1);
                else
                    _lvlGages[i].color = new Color(_lvlGages[i].color.r, _lvlGages[i].color.g, _lvlGages[i].color.b, .4f);
            }
        }
        #endregion

        #region set button display
        // Every state object is switched off first so that only the one chosen below is active.
        _freeObj.SetActive(false);
        _hardCurrencyObj.SetActive(false);

        _buttonAvailable.SetActive(false);
        _comingSoonObj.SetActive(false);
        _completeObj.SetActive(false);
        _notConnectedObj.SetActive(false);
        _purchaseObj.SetActive(false);

        if (_type == MenuShop.ShopArticleType.Hook || _type == MenuShop.ShopArticleType.Boots)
        {
            _purchaseObj.SetActive(true);
        }
        else if (_type == MenuShop.ShopArticleType.CoinDoubler)
        {
            if (GamePlayVariables.Instance.CoinDoublerActive)
            {
                _completeObj.SetActive(true);
            }
            else if (_hardPriceTxt.text == string.Empty)
            {
                _notConnectedObj.SetActive(true);
            }
            else
            {
                _hardCurrencyObj.SetActive(true);
            }
        }
        else if (_type == MenuShop.ShopArticleType.AdsRemover)
        {

            if (GamePlayVariables.Instance.NoAdsActive)
            {
                _completeObj.SetActive(true);
            }
            else if (_hardPriceTxt.text == string.Empty)
            {
                _notConnectedObj.SetActive(true);
            }
            else
            {
                _hardCurrencyObj.SetActive(true);
            }
        }
        else if (_type == MenuShop.ShopArticleType.BronzePack || _type == MenuShop.ShopArticleType.SilverPack || _type == MenuShop.ShopArticleType.GoldPack)
        {
            _hardCurrencyObj.SetActive(true);
        }
        else if (_type == MenuShop.ShopArticleType.RewardedVideo)
        {
            _freeObj.SetActive(true);
        }
        else if (!_available)
        {
            _comingSoonObj.SetActive(true);
        }
        else if (_lvl >= 4)
        {
            _completeObj.SetActive(true);
        }
        else
        {
            _buttonAvailable.SetActive(true);
        }
        #endregion
    }

    /// <summary>
    /// Only the available, purchase, free and hard-currency states respond; coming-soon, complete
    /// and not-connected cards ignore the click.
    /// </summary>
    public void OnClickBuyButton()
    {
        if (_buttonAvailable.activeInHierarchy 
            || _purchaseObj.activeInHierarchy 
            || _freeObj.activeInHierarchy
            || _hardCurrencyObj.activeInHierarchy)
        {
            buttonAnimator.SetTrigger("Click");
            MenuShop.Instance.TryBuy(_type, _price, _iconSprite);
        }
    }

    #endregion


}
