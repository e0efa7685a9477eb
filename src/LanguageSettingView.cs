/*
 * Builds the language list from every enLanguage value, keeping each item in mCaches so the list
 * can be torn down. A tap changes the language through LanguagesManager, then rebuilds the list so
 * the mark moves to the new choice.
 */
using System;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the languages the game has, the current one marked; a tap makes it the player's
/// language. Back returns to the settings.
/// </summary>
public class LanguageSettingView : AnimateView
{
    public GameObject content;

    public GameObject languageItem;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
        InitUI();
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        ClearCaches();
        SetActive(false);
    }

    void InitUI()
    {
        // Clears the previous items first, because InitUI runs again after each tap and would
        // otherwise add a second copy of the list.
        ClearCaches();
        foreach (enLanguage language in Enum.GetValues(typeof(enLanguage)))
        {
            GameObject item = Instantiate(languageItem, content.transform, false);
            item.name = language.ToString();
            item.transform.Find("txtName").GetComponent<Text>().text = Localization.GetLoacalDisplayName(language);
            item.transform.Find("imgSelected").gameObject.SetActive(language == LanguagesManager.Instance.GetLanguageType());
            item.GetComponent<Button>().onClick.AddListener(() => OnLanguageClicked(language));
            mCaches.Add(item);
        }
    }

    void OnLanguageClicked(enLanguage language)
    {
        // zh maps to simplified Chinese and any other value maps to English, and GetLanguageType
        // turns these back into zh and en.
        LanguagesManager.Instance.ChangeLanguage(language == enLanguage.zh ? SystemLanguage.ChineseSimplified : SystemLanguage.English);
        InitUI();
    }

    public void OnBtnBackClicked()
    {
        this.UIPopSelf(UIType.LanguageSettingView);
    }
}
