using Prime31;
using UnityEngine;
using Xunit;

public class CloudSaveTests
{
    const string DebugMenu = "PauseCanvas/DebugMenu/";

    static void OpenDebugMenu()
    {
        GameHost.Click("PauseCanvas/PauseButton");
        GameHost.Click("PauseCanvas/PauseMenu/DebugButton");
    }

    [Fact]
    public void PauseAndSyncKeepTheLargerValueAndResetClearsOnlyTheLocalOnes()
    {
        GameScene.DebugMode = true;
        try
        {
            TestGame.FreshInstall();
            PlayerPrefs.SetInt("TOTAL_KILL", 7);
            PlayerPrefs.SetInt("BEST_COMBO", 3);
            P31Prefs.setInt("TOTAL_KILL", 2);
            P31Prefs.setInt("BEST_COMBO", 9);
            TestGame.StartRun();

            // The pause saves to the cloud what is larger locally, and lowers nothing there.
            OpenDebugMenu();
            Assert.Equal(7, P31Prefs.getInt("TOTAL_KILL"));
            Assert.Equal(9, P31Prefs.getInt("BEST_COMBO"));
            Assert.Equal(3, PlayerPrefs.GetInt("BEST_COMBO"));

            // The sync brings down what is larger in the cloud.
            GameHost.Click(DebugMenu + "LoadDataButton");
            Assert.Equal(9, PlayerPrefs.GetInt("BEST_COMBO"));
            Assert.Equal(7, PlayerPrefs.GetInt("TOTAL_KILL"));

            // The reset clears the local values; the cloud keeps its own.
            GameHost.Click(DebugMenu + "ResetPrefsButton");
            Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_KILL"));
            Assert.Equal(0, PlayerPrefs.GetInt("BEST_COMBO"));
            Assert.Equal(7, P31Prefs.getInt("TOTAL_KILL"));
            Assert.Equal(9, P31Prefs.getInt("BEST_COMBO"));
        }
        finally
        {
            GameScene.DebugMode = false;
        }
    }
}
