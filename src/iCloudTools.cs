/*
 * Keeps integer progress values (best scores, totals, shop levels, objective entries) in step
 * between PlayerPrefs and Prime31 P31Prefs cloud storage. LoadData reconciles each key in both
 * directions, so each side ends with the larger value. SaveInCloud only raises cloud values that
 * are below the local ones and then synchronizes. ResetPlayerPrefs zeroes local keys and then
 * calls SaveInCloud, which cannot lower any cloud value.
 */
using UnityEngine;
using Prime31;

public static class iCloudTools
{
    /// <summary>
    /// Check if the value in playerPrefs is higher than the old value in cloud, if so replace it
    /// </summary>
    /// <returns></returns>
    public static bool LoadData()
    {
        SetBest("BEST_SCORE");
        SetBest("BEST_COMBO");
        // "BEST DISTANCE" contains a space, as it does in SaveInCloud and ResetPlayerPrefs.
        // Changing the spelling in one list but not the others splits the value across two keys.
        SetBest("BEST DISTANCE");
        SetBest("BEST_RUN_COMBO");
        SetBest("BEST_RUN_DISTANCE");
        SetBest("BEST_RUN_HEAD");
        SetBest("BEST_RUN_KILL");
        SetBest("BEST_RUN_SPECIAL");
        SetBest("TNT_SHOP_LVL");
        SetBest("TRIPLE_SHOP_LVL");
        SetBest("GUIDE_SHOP_LVL");
        // Only indexes 0 and 2 of the long-shot prefix array are reconciled. These keys follow the
        // same larger-value rule, not a sum.
        AdditiveSet(ScoringModel.SCORING_ACTION_JUMPSHOT_PREFIX);
        AdditiveSet(ScoringModel.SCORING_ACTION_BACKWARDSHOT_PREFIX);
        AdditiveSet(ScoringModel.SCORING_ACTION_BASE_HEAD);
        AdditiveSet(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[0]);
        AdditiveSet(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[2]);
        AdditiveSet(ScoringModel.SCORING_GROUPKILL_SUCCESS);
        AdditiveSet("TOTAL_KILL");
        AdditiveSet("TOTAL_DEATH");
        AdditiveSet("TOTAL_SCORE");
        // For example, an objectiveCount of 3 covers Objective0, Objective1 and Objective2.
        for (int i = 0; i < ObjectivesManager.objectiveCount; i++)
        {
            AdditiveSet("Objective" + i);
        }
        // This returns true whatever happens, and unlike SaveInCloud it never calls Synchronize.
        return true;
    }

    /// <summary>
    /// Check if the value in playerPrefs is higher than the old value in cloud, if so replace it
    /// </summary>
    /// <param name="key"></param>
    private static void SetBest(string key)
    {
        int cloudValue = P31Prefs.getInt(key);
        // PlayerPrefs.GetInt returns 0 for a missing key.
        int localValue = PlayerPrefs.GetInt(key);
        // For example, cloud 120 and local 90 set local to 120, while cloud 50 and local 90 set
        // cloud to 90. Equal values write nothing.
        if (cloudValue == localValue)
            return;
        if (cloudValue < localValue)
            P31Prefs.setInt(key, localValue);
        else
            PlayerPrefs.SetInt(key, cloudValue);
    }

    /// <summary>
    /// Keeps the larger of the local and cloud values, as SetBest does
    /// </summary>
    /// <param name="key"></param>
    private static void AdditiveSet(string key)
    {
        SetBest(key);
    }

    /// <summary>
    /// Save Best Score of the user
    /// </summary>
    /// <param name="newBestScore"></param>
    public static void SaveScoreOnTheCloud(int newBestScore)
    {
        int cloudScore = P31Prefs.getInt("BEST_SCORE");
        // The cloud value is only raised, and no synchronize follows.
        if (cloudScore < newBestScore)
            P31Prefs.setInt("BEST_SCORE", newBestScore);
    }

    /// <summary>
    /// Save playerPrefs values to the cloud
    /// </summary>
    /// <returns></returns>
    public static bool SaveInCloud()
    {
        // This covers the same keys as LoadData in a different order, so a new key must be added
        // to both lists.
        Save("BEST_SCORE");
        Save("BEST_COMBO");
        Save("BEST DISTANCE");
        Save(ScoringModel.SCORING_ACTION_JUMPSHOT_PREFIX);
        Save(ScoringModel.SCORING_ACTION_BACKWARDSHOT_PREFIX);
        Save(ScoringModel.SCORING_ACTION_BASE_HEAD);
        Save(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[0]);
        Save(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[2]);
        Save(ScoringModel.SCORING_GROUPKILL_SUCCESS);
        Save("TOTAL_KILL");
        Save("TOTAL_DEATH");
        Save("TOTAL_SCORE");
        Save("BEST_RUN_COMBO");
        Save("BEST_RUN_DISTANCE");
        Save("BEST_RUN_HEAD");
        Save("BEST_RUN_KILL");
        Save("BEST_RUN_SPECIAL");
        Save("TNT_SHOP_LVL");
        Save("TRIPLE_SHOP_LVL");
        Save("GUIDE_SHOP_LVL");
        for (int i = 0; i < ObjectivesManager.objectiveCount; i++)
        {
            Save("Objective" + i);
        }
        // Unlike LoadData's constant true, the result here is the outcome of the cloud
        // synchronize.
        return Synchronize();
    }

    /// <summary>
    /// Save playerPrefs values to the cloud
    /// </summary>
    private static void Save(string key)
    {
        int cloudValue = P31Prefs.getInt(key);
        int localValue = PlayerPrefs.GetInt(key);
        // This is one-way: a lower local value never overwrites the cloud, and cloud values are
        // never copied back to PlayerPrefs here.
        if(cloudValue < localValue)
            P31Prefs.setInt(key, localValue);
    }

    private static bool Synchronize()
    {
        return P31Prefs.synchronize();
    }

    /// <summary>
    /// just a function to get the value, only used to test connection
    /// </summary>
    /// <returns></returns>
    public static bool TestICloudAccess()
    {
        // This makes the same synchronize call as SaveInCloud's last step and returns its result.
        return P31Prefs.synchronize();
    }

    public static void TestICloudKey()
    {
        TestExistenceOfKey("BEST_SCORE");
        TestExistenceOfKey("BEST_COMBO");
        TestExistenceOfKey("BEST DISTANCE");
        TestExistenceOfKey(ScoringModel.SCORING_ACTION_JUMPSHOT_PREFIX);
        TestExistenceOfKey(ScoringModel.SCORING_ACTION_BACKWARDSHOT_PREFIX);
        TestExistenceOfKey(ScoringModel.SCORING_ACTION_BASE_HEAD);
        TestExistenceOfKey(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[0]);
        TestExistenceOfKey(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[2]);
        TestExistenceOfKey(ScoringModel.SCORING_GROUPKILL_SUCCESS);
        TestExistenceOfKey("TOTAL_KILL");
        TestExistenceOfKey("TOTAL_DEATH");
        TestExistenceOfKey("TOTAL_SCORE");
        TestExistenceOfKey("TOTAL_KILL");
        TestExistenceOfKey("TOTAL_DEATH");
        TestExistenceOfKey("TOTAL_SCORE");
    }

    public static bool TestConnection()
    {
        bool res = false;
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                res = success;
            }
        });
        return res;
    }

    private static void TestExistenceOfKey(string key)
    {
    }

    /// <summary>
    /// Use this for DEBUG ONLY, it can not be call without triggering an error
    /// </summary>
    public static void ResetPlayerPrefs()
    {
        // Objective keys are not zeroed here, so the SaveInCloud below can still push them up.
        PlayerPrefs.SetInt("BEST_SCORE", 0);
        PlayerPrefs.SetInt("BEST_COMBO", 0);
        PlayerPrefs.SetInt("BEST DISTANCE", 0);
        PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_JUMPSHOT_PREFIX, 0);
        PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_BACKWARDSHOT_PREFIX, 0);
        PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_BASE_HEAD, 0);
        PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[0], 0);
        PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[2], 0);
        PlayerPrefs.SetInt(ScoringModel.SCORING_GROUPKILL_SUCCESS, 0);
        PlayerPrefs.SetInt("TOTAL_KILL", 0);
        PlayerPrefs.SetInt("TOTAL_DEATH", 0);
        PlayerPrefs.SetInt("TOTAL_SCORE", 0);
        PlayerPrefs.SetInt("BEST_RUN_COMBO", 0);
        PlayerPrefs.SetInt("BEST_RUN_DISTANCE", 0);
        PlayerPrefs.SetInt("BEST_RUN_HEAD", 0);
        PlayerPrefs.SetInt("BEST_RUN_KILL", 0);
        PlayerPrefs.SetInt("BEST_RUN_SPECIAL", 0);
        PlayerPrefs.SetInt("TNT_SHOP_LVL", 0);
        PlayerPrefs.SetInt("TRIPLE_SHOP_LVL", 0);
        PlayerPrefs.SetInt("GUIDE_SHOP_LVL", 0);
        // Zeros never beat a larger cloud value. For example, local 0 and cloud 500 leave the
        // cloud at 500, and a later LoadData restores 500 locally.
        SaveInCloud();
    }
}
