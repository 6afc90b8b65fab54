/*
 * Passes 2D trigger enter and exit events from this collider to the linked FountainBehavior, which
 * updates its target list.
 */
using UnityEngine;
using Ara;

namespace Quanenex
{
    public class TriggerRecieverFountain : BaseClass
    {
        public FountainBehavior Behaviour;

        public void OnTriggerEnter2D(Collider2D collision)
        {
            Behaviour.DoTriggerEnter(collision);
        }

        public void OnTriggerExit2D(Collider2D collision)
        {
            Behaviour.DoTriggerExit(collision);
        }
    }
}
