/*
 * Loads the map scene and defines serializable chapter data: stages, a reward id, and min/max
 * ranges for frames, BP and gems, plus chapter-to-button pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Quanenex
{
public class MapManager : BaseClass
{
    public void loadScenes()
    {
        // Loads build index 1 synchronously, replacing the current scene.
        SceneManager.LoadScene(1);
    }
}

public class ChapterResources : BaseClass
{
    public List<ChapterData> Chapters;

}

[System.Serializable]
public class ChapterData
{
    public string chapterID;
    public List<StageResourcesValue> Stages;
    public string chapterRewardID;
    public int minFrame;
    public int maxFrame;
    public int minBP;
    public int maxBP;
    public int minGem;
    public int maxGem;
}

[System.Serializable]
public class ChapterButton
{
    public string ChapterID;
    public Button button;
}
}
