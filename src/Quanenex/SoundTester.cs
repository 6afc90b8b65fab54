using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quanenex
{
public class SoundTester : MonoBehaviour
	{

		/// <summary>
		/// Plays every entry whose id contains name, not only exact matches. It uses the first
		/// AudioSource found.
		/// </summary>
		public void playSound(string name)
		{
			for (int i = 0; i < this.playerSound.Count; i++)
			{
		    	
				if (this.playerSound[i] != null && this.playerSound[i].id.Contains(name)){
					FindObjectOfType<AudioSource>().PlayOneShot(this.playerSound[i].sound);
				}

			}
		}

	public List<PlayerSound> playerSound;
}
}
