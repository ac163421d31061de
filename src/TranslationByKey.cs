/*
 * Fills a UI Text or a TextMesh on the same GameObject with the localized string for key, once in
 * Start and again each time ReloadString is called.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class TranslationByKey : MonoBehaviour {

    Text _text;
    TextMesh _textMesh;

    /// <summary>
    /// This value is used when no other key is set in the inspector.
    /// </summary>
    public string key = "TouchToStart";

	void Start () 
	{
        _text = GetComponent<Text>();
        _textMesh = GetComponent<TextMesh>();

        // A Text takes precedence over a TextMesh when both are present.
        if(_text != null)
        {
            _text.text = LanguageManager.Instance.GetTextValue(key);
        }
        else if(_textMesh != null)
        {
            _textMesh.text = LanguageManager.Instance.GetTextValue(key);
        }
	}

    public void ReloadString()
    {
       // Relies on the components cached in Start; if called before Start, it changes nothing.
       if (_text != null)
        {
            _text.text = LanguageManager.Instance.GetTextValue(key);
        }
        else if(_textMesh != null)
        {
            _textMesh.text = LanguageManager.Instance.GetTextValue(key);
        }
    }
	
}
