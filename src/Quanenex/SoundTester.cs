/*
 * Plays every clip in playerSound whose id contains the given name, using an AudioSource found in
 * the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quanenex
{
public class SoundTester : MonoBehaviour
	{

		public void playSound(string name)
		{
			for (int i = 0; i < playerSound.Count; i++)
			{
		    	
				// Contains is a substring match, so one name can play several clips at once.
				if (playerSound[i] != null && playerSound[i].id.Contains(name)){
					FindObjectOfType<AudioSource>().PlayOneShot(playerSound[i].sound);
				}

			}
		}

	public List<PlayerSound> playerSound;
}
}
