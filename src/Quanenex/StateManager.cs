/*
 * Holds UI window state, position and an empty-slot sprite, and offers a Quit that closes the
 * application.
 */
using UnityEngine;


namespace Quanenex
{
	public class StateManager : BaseClass
	{
		[HideInInspector]
		public UIWindowState UIWindowState;
		[HideInInspector]
		public UIWindowPosition UIWindowPosition;
		public Sprite emptySlot;

		public void Quit()
		{
			Application.Quit();
		}
	}
}
