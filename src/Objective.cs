/*
 * Drives one objective slot in the UI: it holds an ObjectiveData, writes the slot's text, and
 * plays Animator triggers for appear, result, hide, reset, pause and strike. ObjectiveData stores
 * a target and a type. It marks itself done once the counter for its type reaches the target, and
 * records that in PlayerPrefs under "Objective" plus its index. Init must run before any animation
 * call, because that is where the Animator is fetched. SetUIText hides a slot that has no data.
 * ObjectiveStriked and ObjectiveHidden only raise the two public UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Objective : MonoBehaviour {

    [HideInInspector]
    public UnityEvent OnObjectiveStrikedEvent = new UnityEvent();

    [HideInInspector]
    public UnityEvent OnObjectiveInGameHideEvent = new UnityEvent();

    [HideInInspector]
    public bool alreadyDisplayedInUI = false;

    Text _text;

    public ObjectiveData data;

    Animator _animator;

    public enum ObjectiveType
    {
        Kills,
        Headshots,
        SpecialShots,
        Meters,
        Combos,
        JumpShots,
        QuickShots,
        ReverseShots,
        CloseShots,
        LongShots,
        GroupKills,
        /// <summary>
        /// CheckIfDone has no counter for this type, so it is never marked done there. SetUIText
        /// shows it through its translation key instead of a number.
        /// </summary>
        Update,
    }

    public class ObjectiveData
    {
        public float target;
        public ObjectiveType type;
        [HideInInspector]
        public bool done = false;
        [HideInInspector]
        public int index = 0;

        public ObjectiveData(float newTarget, ObjectiveType newType, int newIndex, bool done = false)
        {
            target = newTarget;
            type = newType;
            index = newIndex;
            this.done = done;
        }

        public ObjectiveData Copy()
        {
            // Every field is a value, so the copy shares no state. Marking the copy done leaves
            // the original unchanged until something writes it back.
            return new ObjectiveData(target, type, index) { done = done };
        }

        /// <summary>
        /// Only the argument that matches the type is compared. An int is compared against a float
        /// target, so a target of 10 is met at 10, and a target of 2.5 is met at 3.
        /// </summary>
        public void CheckIfDone(int kills, int heads, int specials, int distance, int combo, int jump, int quick, int reverse, int close, int longs, int group)
        {
            switch (type)
            {
                case ObjectiveType.Kills:
                    if (kills >= target)
                        done = true;
                    break;

                case ObjectiveType.Headshots:
                    if (heads >= target)
                        done = true;
                    break;

                case ObjectiveType.SpecialShots:
                    if (specials >= target)
                        done = true;
                    break;

                case ObjectiveType.Meters:
                    if (distance >= target)
                        done = true;
                    break;

                case ObjectiveType.Combos:
                    if (combo >= target)
                        done = true;
                    break;

                case ObjectiveType.JumpShots:
                    if (jump >= target)
                        done = true;
                    break;

                case ObjectiveType.QuickShots:
                    if (quick >= target)
                        done = true;
                    break;

                case ObjectiveType.ReverseShots:
                    if (reverse >= target)
                        done = true;
                    break;

                case ObjectiveType.CloseShots:
                    if (close >= target)
                        done = true;
                    break;

                case ObjectiveType.LongShots:
                    if (longs >= target)
                        done = true;
                    break;

                case ObjectiveType.GroupKills:
                    if (group >= target)
                        done = true;
                    break;
                default:
                    break;
            }
            // This also runs when done was already true, so the PlayerPrefs write happens on every
            // call after completion. The flag is never cleared here.
            if (done)
                PlayerPrefs.SetInt("Objective" + index, 1);
        }
    }

    public void Init(ObjectiveData data)
    {
        this.data = data;
        _animator = GetComponent<Animator>();
    }       

    public void SetUIText()
    {
        // A child named "Text" is looked up on every call.
        _text = transform.Find("Text").GetComponent<Text>();

        if (data != null)
        {
            if (data.type != ObjectiveType.Update)
            {
                _text.GetComponent<TranslationByKey>().enabled = false;

                // Translation is turned off so that this raw text, for example "10 Kills" for
                // target 10 and type Kills, is not replaced.
                _text.text = data.target + " " + data.type.ToString();
            }
            else
            {
                _text.GetComponent<TranslationByKey>().enabled = true;
                _text.GetComponent<TranslationByKey>().ReloadString();
            }

        }
        else
            gameObject.SetActive(false);
    }

    public string GetLabelDone()
    {
        // For target 10 and type Kills this returns "10 Kills Done", while GetLabel returns
        // "10_Kills". Both need data to be set.
        return "" + data.target + " " + data.type.ToString() + " Done";
    }

    public string GetLabel()
    {
        return "" + data.target + "_" + data.type.ToString();
    }

    public void LaunchAppearAnimation()
    {        
        SetUIText();
        // A slot with no objective was never given its animator; SetUIText has hidden it.
        if (data != null)
            _animator.SetTrigger("Appear");
    }

    public void ShowInResult()
    {
        SetUIText();
        // Unlike LaunchAppearAnimation, this does not check for data, so Init must already have
        // run for the slot.
        _animator.SetTrigger("Result");
    }

    public void HideInResult()
    {
        _animator.SetTrigger("Hide");
    }

    public void Reset()
    {
        // Clearing Appear first keeps a pending appear trigger from firing after the reset.
        _animator.ResetTrigger("Appear");
        _animator.SetTrigger("Reset");
    }

    public void SetInPause()
    {
        // A slot with no objective was never given its animator.
        if (data != null)
            _animator.SetBool("inPause", true);
    }

    public void CheckIfStrike()
    {
        // This reads data.done directly, so the slot must hold data.
        if (data.done)
            _animator.SetTrigger("Done");
    }

    public void ObjectiveStriked()
    {
        OnObjectiveStrikedEvent.Invoke();
    }

    public void ObjectiveHidden()
    {
        OnObjectiveInGameHideEvent.Invoke();
    }
}
