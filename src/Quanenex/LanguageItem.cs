/*
 * Serializable record of one text entry, keyed by id, holding a translation for each of five
 * languages as multi-line inspector text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    [System.Serializable]
    public class LanguageItem{
        public string id;
        [TextArea(0,160)]public string ENG;
        [TextArea(0,160)]public string IND;
        [TextArea(0,160)]public string THAI;
        [TextArea(0,160)]public string CHINA;
        [TextArea(0,160)]public string IRAN;
    }
}
