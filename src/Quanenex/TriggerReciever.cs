/*
 * Forwards 2D trigger stay and exit events from this object's collider to the CharacterBehavior in
 * Behaviour. Enter events are received and ignored.
 */
using UnityEngine;

namespace Quanenex {
    public class TriggerReciever : BaseClass {
        public CharacterBehavior Behaviour;

        public void OnTriggerEnter2D (Collider2D collision) {
        }

        public void OnTriggerStay2D (Collider2D collision) {
            Behaviour.DoTriggerStay (collision);
        }

        public void OnTriggerExit2D (Collider2D collision) {
            Behaviour.DoTriggerExit (collision);
        }

    }
}
