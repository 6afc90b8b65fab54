/*
 * In-scene list of tutorial steps. On Start it registers itself with the tutorial manager and asks
 * it to resume the saved tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
	public class TutorialItemMenu : BaseClass
	{
		private void Start()
		{
			TM = GM.Tutorial;
			// Must run before getLastestTutorial, which returns at once while no container is set.
			GM.Tutorial.TutorialItemCountainer = this;
			GM.Tutorial.getLastestTutorial();
		}

		public void tutorialClicked(string id)
		{
			TM.tutorialClicked(id);
		}


		[Header("Reference Manager")]
		public TutorialManager TM;

		[Header("Tutorial Item")]
		public List<tutorialItem> TutorialItem = new List<tutorialItem>();
	}
}
