/*
 * Shows a message panel for a given number of seconds, then hides it from a coroutine. IEHide
 * holds the pending hide, so a later call can stop it before starting its own.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    public class NotificationManager : BaseClass
    {
        public GameObject NotificationPanel;
        public Text NotificationText;

        IEnumerator IEHide;

        void Start()
        {
            // Start hides the panel, so a ShowNotification made before this Start has run is
            // hidden again.
            NotificationPanel.SetActive(false);
        }

        /// <summary>
        /// A new notice replaces the one showing and restarts the timer.
        /// </summary>
        public void ShowNotification(string text, float seconds)
        {
            if (IEHide != null)
                StopCoroutine(IEHide);
            NotificationText.text = text;
            NotificationPanel.SetActive(true);
            IEHide = HideNotification(seconds);
            StartCoroutine(IEHide);
        }

        IEnumerator HideNotification(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            NotificationPanel.SetActive(false);
        }
    }
}
