/*
 * Shows the result banner for a group kill. A positive score sets the success title, shows a "+N"
 * score label, and plays success haptics and the success sound from the audio pool. A zero or
 * negative score sets the failed title, hides the score, and plays warning haptics and the fail
 * sound. Both paths fire the "Show" animator trigger. PoolFeedback returns this object to the
 * scoring feedback pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroupKill : MonoBehaviour
{
    [SerializeField] private Text score;
    [SerializeField] private Text groupKillTitle;
    [SerializeField] private Animator animator;
    
    public void SetGroupKillValue(int newScore)
    {
        // Zero counts as a failure, so SetGroupKillValue(0) shows "GROUP KILL FAILED" with no
        // score.
        if (newScore > 0)
        {
            groupKillTitle.text = "GROUP KILL SUCCESS";
            score.text = "+" + newScore;
            score.gameObject.SetActive(true);
            animator.SetTrigger("Show");
            HapticPlugin.PrepareAndPlay(HapticPlugin.Type.Success);
            GameObject soundFeedback = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_groupKill_Success, false);
            soundFeedback.GetComponent<SfxLauncher>().Play();
        }
        else
        {
            groupKillTitle.text = "GROUP KILL FAILED";
            score.gameObject.SetActive(false);
            animator.SetTrigger("Show");
            HapticPlugin.PrepareAndPlay(HapticPlugin.Type.Warning);
            GameObject soundFeedback = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_groupKill_Fail, false);
            soundFeedback.GetComponent<SfxLauncher>().Play();
        }
    }
    
    public void PoolFeedback()
    {
        PoolManager.Instance.ScoringFeedbackPool.PoolObject(gameObject);
    }
}
