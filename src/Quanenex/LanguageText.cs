/*
 * Fills the Text component on the same GameObject with the string matching
 * GM.Language.ActiveLanguage. It re-applies whenever the object is enabled or started, or when
 * ChangeLang is called after a language switch.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
public class LanguageText : BaseClass {

	/// <summary>
	/// When set, alignment becomes middle-left, except for Iran, where it becomes middle-right.
	/// </summary>
	public bool bisaRataKanan;
    private Text m_TheText;

    [TextArea(1,10)]	public string IND;
	[TextArea(1,10)]	public string ENG;
	[TextArea(1,10)]	public string THAI;
	[TextArea(1,10)]	public string CHINA;
	[TextArea(1,10)]	public string IRAN;

	void OnEnable()
	{
        setLang();
	}

	 void Start()
	{
        setLang();
	}

	public void setLang(){
        // The component is fetched on every call, so on an object without Text the method changes
        // nothing.
        m_TheText = GetComponent<Text>();
        // Resetting to left first undoes the right alignment left over from an earlier Iran
        // setting.
        if (bisaRataKanan && m_TheText != null) {
			m_TheText.alignment = TextAnchor.MiddleLeft;
		}

        if (m_TheText != null)
        {
            if (GM.Language.ActiveLanguage == Quanenex.Languages.English)
            {
                m_TheText.text = ENG;
            }
            else if (GM.Language.ActiveLanguage == Quanenex.Languages.Indonesian)
            {
                m_TheText.text = IND;
            }
            else if (GM.Language.ActiveLanguage == Quanenex.Languages.Thailand)
            {
                m_TheText.text = THAI;
            }
            else if (GM.Language.ActiveLanguage == Quanenex.Languages.China)
            {
                m_TheText.text = CHINA;
            }
            else if (GM.Language.ActiveLanguage == Quanenex.Languages.Iran)
            {
                m_TheText.text = IRAN;

				if (bisaRataKanan) {
					m_TheText.alignment = TextAnchor.MiddleRight;
				}
            }
            else
            {
                // Any language without its own branch falls back to the ENG string.
                m_TheText.text = ENG;
            }
        }
    }

	public void ChangeLang(){
        setLang();
    }
}
}
