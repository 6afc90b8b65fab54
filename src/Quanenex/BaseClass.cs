/*
 * Gives subclasses shortcut properties for the manager singletons. Each property reads the static
 * Instance at access time, so it is null before that singleton's Awake.
 */
using UnityEngine;

namespace Quanenex
{
    public class BaseClass : MonoBehaviour
    {
        public GlobalManager GM => GlobalManager.Instance;
        public UserInterface UI => UserInterface.Instance;
        public BattleManager BM => BattleManager.Instance;
        public BattleUI BUI => BattleUI.Instance;


        public StateManager State => GlobalManager.Instance.State;
    }
}
