/*
 * Drives one history row. UpdateDetail fills the label and icon, picks their colours, fades them
 * in over half a second and restarts a two-second timer. While the component is enabled, Update
 * counts the timer down; at zero it disables itself and fades both out over one second, so Update
 * stops until the next UpdateDetail re-enables it. HideDetail hides the row at once by zeroing
 * alpha, with no fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShotDetail : MonoBehaviour
{
    [SerializeField] Sprite headShotIcon;
    [SerializeField] Sprite objectiveIcon;
    Image icon;
    Text label;
    float showDuration = 2;

    void Start()
    {
        icon = transform.Find("HeadShotIcon").GetComponent<Image>();
        label = transform.Find("Label").GetComponent<Text>();
        // Starting at zero makes the first Update fade out and disable the row until it is filled.
        showDuration = 0;
    }

    public void UpdateDetail(string newLabel, bool isHeadshot, int feedbackLevel, bool darkZone, bool objectiveDone)
    {
        enabled = true;

        UpdateTimer();
        label.text = newLabel;
        // Reset to the headshot sprite on each call, since an earlier objective entry may have
        // swapped it.
        icon.sprite = headShotIcon;

        // The objective colour takes precedence over dark zone and headshot, and the icon is
        // always shown for objectives.
        if (objectiveDone)
        {
            icon.sprite = objectiveIcon;
            icon.enabled = true;
            label.color = GamePlayVariables.Instance.objectiveColor;
            icon.color = GamePlayVariables.Instance.objectiveColor;
        }
        else if (!darkZone)
        {
            icon.enabled = isHeadshot;
            if (!isHeadshot)
            {
                label.color = GamePlayVariables.Instance.feedbackColor;
                icon.color = GamePlayVariables.Instance.feedbackColor;
            }
            else
            {
                label.color = GamePlayVariables.Instance.feedbackHeadshotColor;
                icon.color = GamePlayVariables.Instance.feedbackHeadshotColor;
            }
        }
        else
        {
            icon.enabled = isHeadshot;
            label.color = GamePlayVariables.Instance.feedbackDarkZoneColor;
            icon.color = GamePlayVariables.Instance.feedbackDarkZoneColor;
        }

        label.CrossFadeAlpha(1, 0.5f, true);
        icon.CrossFadeAlpha(1, 0.5f, true);
    }

    public void UpdateTimer()
    {
        showDuration = 2;
    }

    void Update()
    {
        if (showDuration > 0)
        {
            showDuration -= Time.deltaTime;
        }
        else
        {
            enabled = false;
            label.CrossFadeAlpha(0, 1, true);
            icon.CrossFadeAlpha(0, 1, true);
        }
    }

    public void HideDetail()
    {
        enabled = false;
        showDuration = 0;
        label.color = new Color(label.color.r, label.color.g, label.color.b, 0);
        icon.color= new Color(icon.color.r, icon.color.g, icon.color.b, 0);
    }
}
