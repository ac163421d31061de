using UnityEngine;
using UnityEngine.UI;


public class ScoringFeedbackDisplay : MonoBehaviour
{
    public enum FeedbackAnimType { action, comboUpdate, bonusPoints, }

    [SerializeField]
    float displayDelay = 1;

    [HideInInspector]
    public GameObjectUnityEvent FeedbackDisplayEndedEvent = new GameObjectUnityEvent();


    void OnEnable()
    {
        // Pooled objects come back with the scale they left with, so it is reset on every reuse.
        this.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void DisplayFeedback(string label, Color outlineColor, FeedbackAnimType animType)
    {
        //On recupere les composants de l'enfant (text et outline)
        Text text = this.GetComponentInChildren<Text>();
        Outline outline = text.GetComponent<Outline>();

        //Mise a jour de l'outline et du text
        outline.effectColor = outlineColor;
        text.text = label;

        //Mise a jour de l'animation selon le type demande
        switch (animType)
        {
            case FeedbackAnimType.action:
                this.GetComponent<Animator>().SetTrigger("IsAction");
                break;
            case FeedbackAnimType.comboUpdate:
                this.GetComponent<Animator>().SetTrigger("IsComboUpdate");
                break;
            case FeedbackAnimType.bonusPoints:
                this.GetComponent<Animator>().SetTrigger("IsBonusPoints");
                break;
            default:
                break;
        }
        //Scaling du feedback
        text.GetComponent<RectTransform>().localScale = Vector3.one * Screen.height / GamePlayVariables.Instance.RefScreenSize.y;
        //Lancement du timer/delai avant d'envoyer a la pool
        Invoke("EndDisplay", displayDelay);
    }

    /// <summary>
    /// Envoi l'event de fin precisant que l'animation est terminee
    /// </summary>
    void EndDisplay()
    {
        // Listeners are not removed here; the caller that adds one on each display removes its
        // earlier registration first.
        FeedbackDisplayEndedEvent.Invoke(gameObject);
    }

}
