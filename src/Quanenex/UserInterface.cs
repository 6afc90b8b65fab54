/*
 * Runs the menu UI as a singleton that holds its panels. It opens the quit panel when Escape is
 * pressed and shows or hides arrays of objects. OpenPanel and ClosePanel do not fade anything
 * themselves. Each builds a fade action, hands it to a new UICallback under "DeclareFunction" and
 * returns that callback. The action uses State.UIWindowState as a lock, so while a transition is
 * Moving, further open or close actions are ignored. The onStart, onMiddle and onComplete hooks
 * fire on the callback as the fade runs. ScaleUI plays a short scale pulse.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Quanenex
{
    public class UserInterface : BaseClass
    {
        public static UserInterface Instance;
        /// <summary>
        /// MENU UI
        /// </summary>
        public InventoryUI InventoryUI;
        public MapUI MapUI;
        public PlayerUI PlayerUI;
        public ShopUI Shop;
        public ChestReward Chest;
        public InputNickname InputNick;
        public FightUI Fight;
        public CharacterDetail CharacterDetail;
        public GPlayServiceUI PlayServiceUI;
        public SoundManager SoundUI;


        [Header("Global Object")]
        public GameObject QuitGamePanel;
        public GameObject LoadingPanel;

        private void Awake()
        {

            if (Instance != null)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
            Instance = this;
        }
        private void Start()
        {
            // Replaces any inspector value with the global SoundManager, so click and cancel
            // sounds go through it.
            SoundUI = GM.Sound;
        }


        private void Update()
        {
            // Escape is also the Android back button; it only shows the quit panel, and quitting
            // happens in quitGame.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                QuitGamePanel.SetActive(true);
            }
        }

        public void PlayClickSound()
        {
            SoundUI.PlayClickSound();
        }
        public void PlayCancelSound()
        {
            SoundUI.PlayCancelSound();
        }
        public void quitGame()
        {
            Application.Quit();
        }

        public void ButtonClosed()
        {
            switch (State.UIWindowPosition)
            {
                case UIWindowPosition.MainMenu:
                    break;
                case UIWindowPosition.Setting:
                    break;
                case UIWindowPosition.Help:
                    break;

                case UIWindowPosition.Credit:
                    break;

                case UIWindowPosition.GamePlay:
                    break;
            }
        }

        /// <summary>
        /// Both helpers set every element, so an array containing null throws partway through.
        /// </summary>
        public void HideGameObjects(GameObject[] _objects)
        {
            for (int i = 0; i < _objects.Length; i++)
            {
                _objects[i].SetActive(false);
            }
        }
        public void ShowGameObjects(GameObject[] _objects)
        {
            for (int i = 0; i < _objects.Length; i++)
            {
                _objects[i].SetActive(true);
            }
        }

        /// <summary>
        /// Open Panel For Main Menu
        /// </summary>
        /// <returns></returns>
        public UICallback OpenPanel(Image _background = null, CanvasGroup _container = null)
        {
            UICallback _callback = new UICallback();
            System.Action thisAction = () =>
            {
                if (State.UIWindowState != UIWindowState.Moving)
                {
                    _callback.InvokeMethode("onStart");
                    State.UIWindowState = UIWindowState.Moving;
                    // Alphas are zeroed before activating so the panel appears from transparent.
                    // The background fades in over 0.5 s; the container starts at 0.25 s and
                    // finishes at 0.75 s, and then the lock is released.
                    _background.DOFade(0, 0);
                    _container.alpha = 0;

                    _callback.InvokeMethode("onMiddle");
                    _background.gameObject.SetActive(true);
                    _background.DOFade(1f, 0.5f);
                    _container.DOFade(1f, 0.5f).SetDelay(0.25f).OnComplete(() =>
                        {
                            State.UIWindowState = UIWindowState.Standby;
                            _callback.InvokeMethode("onComplete");
                        });
                }
            };
            // The action is stored on the callback rather than run here.
            _callback.InvokeMethode("DeclareFunction", thisAction);
            return _callback;


        }
        /// <summary>
        /// Close Panel For Main menu
        /// </summary>
        /// <returns></returns>
        public UICallback ClosePanel(Image _background = null, CanvasGroup _container = null)
        {
            UICallback _callback = new UICallback();
            System.Action thisAction = () =>
            {
                if (State.UIWindowState != UIWindowState.Moving)
                {
                    _callback.InvokeMethode("onStart");
                    State.UIWindowState = UIWindowState.Moving;

                    _callback.InvokeMethode("onMiddle");
                    // The container fades out over 0.2 s, while the background starts at 0.1 s and
                    // ends at 0.3 s. Only then is the lock released and the background
                    // deactivated.
                    _container.DOFade(0, 0.2f);
                    _background.DOFade(0, 0.2f).SetDelay(0.1f).OnComplete(() =>
                    {
                        State.UIWindowState = UIWindowState.Standby;
                        _background.gameObject.SetActive(false);
                        _callback.InvokeMethode("onComplete");
                    });
                }
            };

            _callback.InvokeMethode("DeclareFunction", thisAction);

            return _callback;

        }
        public void ScaleUI(Transform _object)
        {
            // Grows to 1.2 over 0.3 s, then returns to scale 1 over 0.3 s, so it always ends at 1
            // whatever the starting scale.
            _object.DOScale(1.2f, 0.3f).OnComplete(() =>
            {
                _object.DOScale(1f, 0.3f);
            });
        }

    }
}
