/*
 * Holds references to all global managers as a singleton. The object survives scene loads only
 * when it wakes in defaultScene. Any later duplicate destroys itself, so the persistent copy keeps
 * every reference. Start keeps the screen awake and caps the frame rate.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

namespace Quanenex
{
    public class GlobalManager : MonoBehaviour
    {
        public static GlobalManager Instance;

        [Header("Project Setup")]
        public string defaultScene;

        //REFERENCE MASTER CLASS
        public DataManager Data;
        public StateManager State;
        public InventoryManager Inventory;
        public ResourceManager Resources;
        public SoundManager Sound;
        public StageManager Stages;
        public AdsManager Ads;
        public NotificationManager Notif;
        public LanguageManager Language;
        public InAppManager IAP;
        public GPlayServiceController PlayService;
        public LoadingManager Loading;
        public TutorialManager Tutorial;

        //Awake is called when the script instance is being loaded.
        public virtual void Awake()
        {
            if (Instance != null)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
            Instance = this;
            // A copy that wakes in any other scene is not kept and goes with that scene. After it
            // is destroyed it compares equal to null, so the next scene's copy can take over.
            if (SceneManager.GetActiveScene().name== defaultScene)
            {
                DontDestroyOnLoad(this.gameObject);
            }
        }
        public void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Asks the engine to aim for 30 frames per second.
            Application.targetFrameRate = 30;
        }
    }
}
