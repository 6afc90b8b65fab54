/*
 * Steps through a chain of tutorial items. getLastestTutorial picks the item whose ID matches the
 * saved one and opens it. The open coroutine waits, places and shows the highlight and info, and
 * hides listed objects. tutorialClicked closes the current step (from a menu click, a tap or
 * auto-close), can move on to the next ID, and can record progress in save data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
	public class TutorialManager : BaseClass
	{
		private void Start()
		{
			// If no container has registered yet this returns early, and currentTutorial keeps its
			// Inspector value.
			getLastestTutorial();

			if(currentTutorial.Highlight != null)
				currentTutorial.Highlight.gameObject.SetActive(false);
		}

		public void OpenTutorial()
		{
			StartCoroutine(IEOpenTutorial());
		}

		public void tutorialClicked(string id)
		{
			// Clicks with any other ID are ignored, so an auto-close for a step that is no longer
			// current does nothing.
			if(id == currentTutorial.tutorialID)
			{
				if(currentTutorial.Highlight != null)
					currentTutorial.Highlight.gameObject.SetActive(false);

				if(currentTutorial.Info != null)
					currentTutorial.Info.SetActive(false);

				if(currentTutorial.objectToHide.Length > 0)
				{
					for (int u = 0; u < currentTutorial.objectToHide.Length; u++)
					{
						// Objects hidden while the step was open are shown again here.
						currentTutorial.objectToHide[u].SetActive(true);
					}
				}
				
				if(currentTutorial.LoadNext)
				{
					// After this call currentTutorial is already the next item, so the save checks
					// below read the next item's settings and IDs.
					MoveNextTutorialID();
				}

				if(currentTutorial.saveState != saveType.NoSave)
				{
					if(currentTutorial.saveState == saveType.saveThisState)
					{
						GM.Data.SaveData.SavedTutorial = currentTutorial.tutorialID;
					}

					if(currentTutorial.saveState == saveType.saveNextState)
					{
						GM.Data.SaveData.SavedTutorial = currentTutorial.nextTutorialID;
					}
				}
			}
		}

		public void getLastestTutorial()
		{
			if(TutorialItemCountainer == null)
				return;
			
			// The first item with the saved ID wins. If none matches, currentTutorial is unchanged
			// and still opened.
			for (int u = 0; u < TutorialItemCountainer.TutorialItem.Count; u++)
			{
				if(TutorialItemCountainer.TutorialItem[u].tutorialID == GM.Data.SaveData.SavedTutorial)
				{
					currentTutorial = TutorialItemCountainer.TutorialItem[u];
					break;
				}
			}

			OpenTutorial();
		}

		public void MoveNextTutorialID()
		{
			// If no item has nextTutorialID, currentTutorial stays the same and that step opens
			// again.
			for (int u = 0; u < TutorialItemCountainer.TutorialItem.Count; u++)
			{
				if(TutorialItemCountainer.TutorialItem[u].tutorialID == currentTutorial.nextTutorialID)
				{
					currentTutorial = TutorialItemCountainer.TutorialItem[u];
					break;
				}
			}

			OpenTutorial();
		}

		private IEnumerator IEOpenTutorial()
		{
			yield return new WaitForSeconds(currentTutorial.delayToOpen);
			
			if(currentTutorial.itemPosition != null && currentTutorial.Highlight != null)
				currentTutorial.Highlight.rectTransform.position = currentTutorial.itemPosition.position;

			if(currentTutorial.Highlight != null)
				currentTutorial.Highlight.gameObject.SetActive(true);

			if(currentTutorial.Info != null)
				currentTutorial.Info.SetActive(true);
								

			if(currentTutorial.objectToHide.Length > 0)
			{
				for (int u = 0; u < currentTutorial.objectToHide.Length; u++)
				{
					currentTutorial.objectToHide[u].SetActive(false);
				}
			}

			if(currentTutorial.autoClose){
				// The ID is captured before waiting, so the close applies only if this step is
				// still current.
				string tutorialID = currentTutorial.tutorialID;
				yield return new WaitForSeconds(currentTutorial.timer);
				tutorialClicked(tutorialID);
			}
		}

		private void Update()
		{
			// Any left click or tap closes the current step while it allows tapToNext.
			if(Input.GetMouseButtonDown(0) && currentTutorial.tapToNext)
				tutorialClicked(currentTutorial.tutorialID);
		}


		public tutorialItem currentTutorial;

		public TutorialItemMenu TutorialItemCountainer;
	}
}
