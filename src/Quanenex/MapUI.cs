/*
 * Enables chapter buttons only for chapters in the save's unlockedChapter. Opening a chapter shows
 * the stage panel with one button and label per entry in openedStages and enables those whose
 * StageID is in unlockedStage. Choosing a stage makes it current and opens the fight panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    /// <summary>
    /// Chapters and their stages. Only unlocked chapters and stages can be chosen.
    /// </summary>
    public class MapUI : BaseClass
    {
        public GameObject ChapterPanel;
        public GameObject StagePanel;
        public List<ChapterButton> chapterButtons = new List<ChapterButton>();
        public Button[] stageButtons;
        public Text[] stageLabels;

        public List<StageResourcesValue> openedStages = new List<StageResourcesValue>();

        void Start()
        {
            StagePanel.SetActive(false);
            for (int i = 0; i < chapterButtons.Count; i++)
            {
                // Copied to a per-iteration local, so each listener opens its own chapter.
                string chapterID = chapterButtons[i].ChapterID;
                chapterButtons[i].button.interactable = GM.Data.SaveData.unlockedChapter.Contains(chapterID);
                chapterButtons[i].button.onClick.RemoveAllListeners();
                chapterButtons[i].button.onClick.AddListener(() => OpenChapter(chapterID));
            }
        }

        public void OpenChapter(string chapterID)
        {
            GM.Resources.getChapterStages(chapterID);
            StagePanel.SetActive(true);
            for (int i = 0; i < stageButtons.Length; i++)
            {
                // Slots past the stage count are hidden; stageLabels must be at least as long as
                // stageButtons.
                stageButtons[i].gameObject.SetActive(i < openedStages.Count);
                stageLabels[i].gameObject.SetActive(i < openedStages.Count);
                if (i >= openedStages.Count)
                    continue;
                // Captured per iteration, so each button chooses its own stage.
                StageResourcesValue stage = openedStages[i];
                stageLabels[i].text = stage.StageID;
                stageButtons[i].interactable = GM.Data.SaveData.unlockedStage.Contains(stage.StageID);
                // Clearing first matters because chapters can be opened again; otherwise one click
                // would also choose stages from earlier chapters.
                stageButtons[i].onClick.RemoveAllListeners();
                stageButtons[i].onClick.AddListener(() => ChooseStage(stage));
            }
        }

        public void ChooseStage(StageResourcesValue stage)
        {
            GM.Stages.setCurrentStage(stage);
            UI.Fight.OpenFightPanel();
        }
    }
}
