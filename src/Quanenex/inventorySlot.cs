using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    /// <summary>
    /// One owned card in the inventory: detailButton opens its detail, deckButton puts it into the
    /// deck or takes it out.
    /// </summary>
    [System.Serializable]
    public class inventorySlot
    {
        public GameObject theObject;
        public Image icon;
        public Text labelLevel;
        public Text labelFrame;
        public Button detailButton;
        public Button deckButton;
    }
}
