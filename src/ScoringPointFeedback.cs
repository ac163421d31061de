/*
 * Shows a "+score" label for one scoring action, scaled by feedback level and coloured by
 * dark-zone and headshot state, then destroys its own object four seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoringPointFeedback : MonoBehaviour
{
    public Text label;

    void Start()
    {
        Invoke("Destroy", 4f);
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }

    public void SetScoreLabel(ScoringModel.ScoreUpdate scoreUpdate, int feedbackLevel, bool darkZone)
    {
        label.text = "+" + scoreUpdate.actionScore;
        // feedbackLevel indexes feedbackSizes, and the scale is applied to the label's parent
        // rather than the label.
        label.transform.parent.localScale = GamePlayVariables.Instance.feedbackSizes[feedbackLevel];

        if (!darkZone)
        {
            if (!scoreUpdate.isHeadshot)
            {
                label.color = GamePlayVariables.Instance.feedbackColor;
            }
            else
            {
                label.color = GamePlayVariables.Instance.feedbackHeadshotColor;
            }
        }
        else
        {
            label.color = GamePlayVariables.Instance.feedbackDarkZoneColor;
        }
    }
}
