/*
 * Serializable inspector entry linking a product ID to its price label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    [System.Serializable]
    public class ProductItem
    {
        public string namaProduk;
        public string productID;
        public Text labelHarga;
    }
}
