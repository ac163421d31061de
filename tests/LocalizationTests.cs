using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void TranslationByKeyShowsTheTextOfTheChosenLanguage()
    {
        Host.Reset();
        GameObject label = new GameObject("Label", typeof(RectTransform));
        Text text = label.AddComponent<Text>();
        TranslationByKey translation = label.AddComponent<TranslationByKey>();
        Host.RunFrame();
        Assert.Equal("Touch to start", text.text);

        LanguageManager.Instance.ChangeLanguage("fr");
        translation.ReloadString();
        Assert.Equal("Touchez pour commencer", text.text);

        LanguageManager.Instance.ChangeLanguage("xx");
        translation.ReloadString();
        Assert.Equal("Touchez pour commencer", text.text);
    }
}
