/*
 * Sets an Image's fill once at start from the power-up duration table: the share by which the
 * duration at level _gageLvl falls short of the last level's duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpGage : MonoBehaviour
{
    [SerializeField]
    private int     _gageLvl;

    private Image   _gageImg;

    private void Start()
    {
        _gageImg = GetComponent<Image>();
        // The last level gives an empty fill and a level with zero duration gives a full one; the
        // fill is computed only here.
        _gageImg.fillAmount = (GamePlayVariables.Instance.powerUpsDuration[GamePlayVariables.Instance.powerUpsDuration.Length - 1] - GamePlayVariables.Instance.powerUpsDuration[_gageLvl]) / GamePlayVariables.Instance.powerUpsDuration[GamePlayVariables.Instance.powerUpsDuration.Length - 1];
    }
}
