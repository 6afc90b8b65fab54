using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	ParticleSystem[] systems;

	void OnEnable () {
		// The systems are cached here so that WaitFrame re-enables exactly the set that was
		// disabled.
		systems = GetComponentsInChildren<ParticleSystem>();                                                        //Get all particle systems
		foreach(var ps in systems)
		{
			var em = ps.emission;                                                                       //Reference the emission
			em.enabled = false;                                                                         //Disable the emission		
		}
		// Emission stays off for one frame, then every system and its children is restarted.
		StartCoroutine("WaitFrame");		
	}

	IEnumerator WaitFrame(){
		//wait one frame and restart with emission
		yield return null;
		foreach(var ps in systems)
		{
			var em = ps.emission;
			em.enabled = true;
			ps.Play(true);
		}
	}
}
