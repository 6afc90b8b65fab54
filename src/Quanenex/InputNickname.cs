using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    /// <summary>
    /// Asks a new player for a nickname, which also gives the unique ID that PVP needs.
    /// </summary>
    public class InputNickname : BaseClass
    {
        public GameObject NicknamePanel;
        public InputField NicknameInput;
        public Button OkButton;

        void Start()
        {
            OkButton.onClick.AddListener(SetNickname);
            NicknamePanel.SetActive(string.IsNullOrEmpty(GM.Data.SaveData.userID));
        }

        public void SetNickname()
        {
            GM.Data.SaveData.userID = NicknameInput.text;
            GM.Data.SaveData.uniqueID = GM.Data.generateUniqueID(NicknameInput.text, 6);
            NicknamePanel.SetActive(false);
        }
    }
}
