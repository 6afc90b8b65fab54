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
            string nickname = NicknameInput.text.Trim();
            if (string.IsNullOrEmpty(nickname))
                return;
            GM.Data.SaveData.userID = nickname;
            GM.Data.SaveData.uniqueID = GM.Data.generateUniqueID(nickname, 6);
            NicknamePanel.SetActive(false);
        }
    }
}
