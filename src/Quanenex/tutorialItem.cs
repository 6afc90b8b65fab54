/*
 * Serializable settings for one tutorial step: its ID and next ID, the highlight and where to
 * place it, objects to hide, an open delay, save behavior, auto-close and tap options, and an info
 * panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
	[Serializable]
	public class tutorialItem
	{
		[Header("Tutorial ID's")]
		public string tutorialID;

		public string nextTutorialID;

		[Header("Referenced Objects")]
		public Image Highlight;

		public RectTransform itemPosition;

		/// <summary>
		/// Hidden while the step is open and shown again when it closes.
		/// </summary>
		public GameObject[] objectToHide;

		[Header("Options")]
		public float delayToOpen;

		public bool LoadNext;

		public saveType saveState;

		[Header("AutoClose")]
		public bool autoClose;

		/// <summary>
		/// Seconds after opening before an autoClose step closes itself.
		/// </summary>
		public float timer;

		[Header("Tap Screen")]
		public bool tapToNext;

		[Header("Information")]
		public GameObject Info;
	}
}
