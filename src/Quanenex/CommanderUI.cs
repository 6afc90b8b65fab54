/*
 * Wires the battle command buttons to the commander with ids 1 to 3 and toggles the command menu
 * animation. OpenMainMenu and CloseMainMenu run the UI manager's panel transitions with mirrored
 * object lists. Opening hides one set at the start and shows the other on completion, and closing
 * does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex {
    public class CommanderUI : BaseClass {

        public Image m_MainMenuBackgroundOverlay;
        public CanvasGroup m_MainMenuBackgroundCanvas;
        public GameObject[] m_MainMenuHideWhenOpened;
        public GameObject[] m_MainMenuShowWhenOpened;

        public Button majuTeam;
        public Button mundurTeam;
        public Button retreatTeam;

        public Button commandButton;
        public Animator Anim;
        /// <summary>
        /// Flipped on every click and starting false, so the first click sends Open and the next
        /// sends Close.
        /// </summary>
        public bool isOpen;

        void Start () {
            commandButton.onClick.AddListener (ClickCommand);
            // Each lambda passes a fixed id: the first button sends attack, the second defend and
            // the third retreat.
            majuTeam.onClick.AddListener (() => BM.Commander.setCommandTeam (1));
            mundurTeam.onClick.AddListener (() => BM.Commander.setCommandTeam (2));
            retreatTeam.onClick.AddListener (() => BM.Commander.setCommandTeam (3));
        }

        void ClickCommand () {
            if (!isOpen) {
                isOpen = true;
                Anim.SetTrigger ("Open");
            } else {
                isOpen = false;
                Anim.SetTrigger ("Close");
            }
        }

        public void OpenMainMenu () {
            UI.OpenPanel (m_MainMenuBackgroundOverlay, m_MainMenuBackgroundCanvas).OnStart (() => {
                UI.HideGameObjects (m_MainMenuHideWhenOpened);
            }).OnMiddle (() => {

            }).OnComplete (() => {
                UI.ShowGameObjects (m_MainMenuShowWhenOpened);
            }).Start ();
        }

        public void CloseMainMenu () {
            UI.ClosePanel (m_MainMenuBackgroundOverlay, m_MainMenuBackgroundCanvas).OnStart (() => {
                UI.HideGameObjects (m_MainMenuShowWhenOpened);
            }).OnMiddle (() => {

            }).OnComplete (() => {
                UI.ShowGameObjects (m_MainMenuHideWhenOpened);
            }).Start ();
        }

    }
}
