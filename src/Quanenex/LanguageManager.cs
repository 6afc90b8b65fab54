/*
 * Holds the active language taken from the save's 1-based code and returns an item's text in that
 * language. ChangeLanguage writes the new code back to the save and, when asked, makes every
 * LanguageText that FindObjectsOfType returns redraw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// Language codes as LanguageUI passes them: 1 English, 2 Indonesian, 3 Thailand, 4 China, 5 Iran.
    /// </summary>
    public class LanguageManager : BaseClass
    {
        public List<LanguageItem> LanguageItems = new List<LanguageItem>();
        public Languages ActiveLanguage;

        void Start()
        {
            // Saved codes are 1-based and the enum is 0-based: code 2 gives index 1, Indonesian.
            ActiveLanguage = (Languages)(GM.Data.SaveData.languageID - 1);
        }

        public void ChangeLanguage(int id, bool refreshText)
        {
            ActiveLanguage = (Languages)(id - 1);
            GM.Data.SaveData.languageID = id;
            if (refreshText)
            {
                LanguageText[] texts = FindObjectsOfType<LanguageText>();
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i].ChangeLang();
                }
            }
        }

        public string GetLocalizedText(string id)
        {
            LanguageItem item = LanguageItems.Find(l => l.id == id);
            // An unknown id returns the id itself, so a missing entry shows its key.
            if (item == null)
                return id;
            switch (ActiveLanguage)
            {
                case Languages.Indonesian: return item.IND;
                case Languages.Thailand: return item.THAI;
                case Languages.China: return item.CHINA;
                case Languages.Iran: return item.IRAN;
                // English also covers any value outside the listed languages.
                default: return item.ENG;
            }
        }

        public string GetLocalizedText(string id, string value)
        {
            // The localized text is a format string: "Level {0}" with "5" gives "Level 5".
            return string.Format(GetLocalizedText(id), value);
        }
    }
}
