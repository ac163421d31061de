/*
 * Backs the debug menu. It lists stats on screen, forwards button clicks to static iCloudTools
 * calls, and applies power-up effects through the GameManager found by object name in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuDebug : MonoBehaviour
{
    /// <summary>
    /// These public controls are read by PauseHandler, which subscribes to their events and sets
    /// their values.
    /// </summary>
    public Button back;
    public Toggle invincible;
    public Slider difficulty;
    public InputField comboChange;
    public Text statText;
    private GameManager _gameManager;

    private void Start()
    {
        // The power-up buttons depend on a scene object named GameManager being found here.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void showStatsScreen(IDictionary<string, object> statData)
    {
        string text = "Stats : ";
        // Builds one line per entry, so {kills: 3} gives "Stats : \nkills : 3". An empty
        // dictionary shows only the header.
        foreach(KeyValuePair<string, object> pair in statData)
        {
            text += "\n" + pair.Key + " : " + pair.Value;
        }
        statText.text = text;
    }

    public void OnClickTestReseau()
    {
        iCloudTools.TestICloudKey();
    }

    public void OnClickLoadData()
    {
        iCloudTools.LoadData();
    }

    public void OnClickResetPlayerPrefs()
    {
        iCloudTools.ResetPlayerPrefs();
    }

    public void OnClickTestConnection()
    {
        iCloudTools.TestConnection();
    }

    public void OnClickLogPlayerpref()
    {
    }

    public void OnClickTntPowerUp()
    {
        _gameManager.ActivatePowerUpEffect(PoolableObject.Types.PowerUp_TNT);
    }

    public void OnClick3WaysPowerUp()
    {
        _gameManager.ActivatePowerUpEffect(PoolableObject.Types.PowerUp_MultipleShot);
    }

    public void OnClickBulletTimePowerUp()
    {
        _gameManager.ActivatePowerUpEffect(PoolableObject.Types.PowerUp_BulletTime);
    }

    public void OnClickGuidePowerUp()
    {
        _gameManager.ActivatePowerUpEffect(PoolableObject.Types.PowerUp_Guide);
    }
}
