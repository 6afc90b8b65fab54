/*
 * Wires two image buttons to GM.Sound's SFX and BGM toggles and shows each button's on or off
 * sprite from GM.Sound's muted flags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
	public class SoundUI : BaseClass
	{
		private void Start()
		{
			SFXButton.GetComponent<Button>().onClick.AddListener(GM.Sound.ToggleSFX);
			BGMButton.GetComponent<Button>().onClick.AddListener(GM.Sound.ToggleBGM);
		}

		private void OnEnable()
		{
			// Refreshing on enable makes the icons match mute state that changed while this panel
			// was hidden.
			refreshSoundStatus();
		}
	
		public void refreshSoundStatus()
		{
			if(GM.Sound.BGMMuted)
				BGMButton.sprite = GM.Sound.BGMoff;
			else
				BGMButton.sprite = GM.Sound.BGMon;
			
			if(GM.Sound.SFXMuted)
				SFXButton.sprite = GM.Sound.SFXoff;
			else
				SFXButton.sprite = GM.Sound.SFXon;
		}

		public Image SFXButton;

		public Image BGMButton;
	}
}
