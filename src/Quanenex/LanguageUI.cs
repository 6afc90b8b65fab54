/*
 * Hooks two buttons to GM.Language.ChangeLanguage, passing 2 for the Indonesian button and 1 for
 * the English one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
public class LanguageUI : BaseClass
{
    public Button IndButton;
    public Button EngButton;

    void Start()
    {
        IndButton.onClick.AddListener(changeIndo);
        EngButton.onClick.AddListener(changeEng);
    }

    public void changeIndo()
    {
        GM.Language.ChangeLanguage(2,true);
    }

    public void changeEng()
    {
        GM.Language.ChangeLanguage(1,true);
    }

}
}
