using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// A post on the field; idle is the unit that holds it.
    /// </summary>
    [System.Serializable]
    public class DefendPosition
    {
        public CharacterBehavior idle;
        public Transform pos;
    }
}
