/*
 * Sets the SmartLocalization language from the device language at start and switches it at runtime
 * when single keys are released. Each change maps a SystemLanguage to a language code, passes that
 * code to LanguageManager, and then makes every active TranslationByKey fetch its text again.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class ChangeLanguageManager : MonoBehaviour {

	private void Start () 
	{
        ChangeLanguage(Application.systemLanguage);
	}
    void Update()
    {
        // Each key is checked separately, so if several are released in the same frame they are
        // applied in order and the last one wins; Polish and Arabic have codes below but no key
        // here.
        if(Input.GetKeyUp("n"))
        {
            ChangeLanguage(SystemLanguage.English);
        }
        if (Input.GetKeyUp("j"))
        {
            ChangeLanguage(SystemLanguage.Japanese);
        }
        if (Input.GetKeyUp("k"))
        {
            ChangeLanguage(SystemLanguage.Korean);
        }
        if (Input.GetKeyUp("c"))
        {
            ChangeLanguage(SystemLanguage.Chinese);
        }
        if (Input.GetKeyUp("f"))
        {
           ChangeLanguage(SystemLanguage.French);
        }
        if (Input.GetKeyUp("i"))
        {
           ChangeLanguage(SystemLanguage.Italian);
        }
        if (Input.GetKeyUp("g"))
        {
            ChangeLanguage(SystemLanguage.German);
        }
        if (Input.GetKeyUp("d"))
        {
            ChangeLanguage(SystemLanguage.Dutch);
        }
        if (Input.GetKeyUp("r"))
        {
            ChangeLanguage(SystemLanguage.Russian);
        }
        if (Input.GetKeyUp("p"))
        {
            ChangeLanguage(SystemLanguage.Portuguese);
        }
        if (Input.GetKeyUp("s"))
        {
            ChangeLanguage(SystemLanguage.Spanish);
        }
        if (Input.GetKeyUp("t"))
        {
            ChangeLanguage(SystemLanguage.Turkish);
        }
    }

    /// <summary>
    /// The language is switched before the texts reload, so ReloadString reads strings in the new
    /// language.
    /// </summary>
    public void ChangeLanguage(SystemLanguage language)
    {
        LanguageManager.Instance.ChangeLanguage(ChangeToTwoLetters(language));
        ReloadTextInGame();
    }

    /// <summary>
    /// Any language not listed falls to default, e.g. Swedish yields an empty value that the check
    /// below turns into "en"; Chinese maps to "zh-CHS" rather than a two-letter code.
    /// </summary>
    private string ChangeToTwoLetters(SystemLanguage language)
    {
        string value = string.Empty;
        switch (language)
        {
            // Dutch
            case SystemLanguage.Dutch:
                value = "nl";
                break;
            // English
            case SystemLanguage.English:
                value = "en";
                break;
            // French
            case SystemLanguage.French:
                value = "fr";
                break;
            // German
            case SystemLanguage.German:
                value = "de";
                break;
            // Chinese
            case SystemLanguage.Chinese:
                value = "zh-CHS";
                break;
            // Italian
            case SystemLanguage.Italian:
                value = "it";
                break;
            // Japanese
            case SystemLanguage.Japanese:
                value = "ja";
                break;
            // Korean
            case SystemLanguage.Korean:
                value = "ko";
                break;
            // Polish
            case SystemLanguage.Polish:
                value = "pl";
                break;
            // Portuguese
            case SystemLanguage.Portuguese:
                value = "pt";
                break;
            // Russian
            case SystemLanguage.Russian:
                value = "ru";
                break;
            // Spanish
            case SystemLanguage.Spanish:
                value = "es";
                break;
            // Turkish
            case SystemLanguage.Turkish:
                value = "tr";
                break;
            // Arabic
            case SystemLanguage.Arabic:
                value = "ar";
                break;

            default:
                value = string.Empty;
                break;
        }

        // Makes English the result for every language the switch does not list.
        if (value == string.Empty)
        {
            value = "en";
        }

        return value;
    }

    void ReloadTextInGame()
    {
        // FindObjectsOfType returns only active objects; inactive ones that have not started yet
        // read the current language in their own Start.
        TranslationByKey[] translationByKeys = FindObjectsOfType<TranslationByKey>();
        foreach (TranslationByKey t in translationByKeys)
        {
            t.ReloadString();
        }
    }
}
