/*
 * Shows a loading panel with one randomly chosen image while a scene loads asynchronously, then
 * holds until the player clicks. loadScene starts IELoadScene, which shows the panel, waits for
 * the load, then calls LoadingDone. LoadingDone sets DoLoading and nearly freezes time. Update
 * waits for a click, then hides everything and restores normal time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Quanenex
{
public class LoadingManager : BaseClass
{
    public GameObject LoadingPanel;
    public Text LoadingText;
    public GameObject[] LoadingImage;
    int randomNum;

    public bool DoLoading;

    void Start()
    {
        LoadingPanel.SetActive(false);
        DisableALlLoading();
    }

    public void DisableALlLoading()
    {
        for (int i = 0; i < LoadingImage.Length;i++)
        {
            LoadingImage[i].SetActive(false);
        }
    }

    public void showLoading()
    {
        LoadingPanel.SetActive(true);
        // The integer overload excludes the upper bound, so with three images the pick is 0, 1 or
        // 2.
        randomNum = Random.Range(0, LoadingImage.Length);
        LoadingImage[randomNum].SetActive(true);
        LoadingText.text = "Loading...";
    }

    public void LoadingDone()
    {
        DoLoading = true;
        LoadingText.text = "Touch to continue !";
        // At 0.001, one real second advances game time by only a millisecond, so the new scene is
        // effectively paused until the touch.
        Time.timeScale = 0.001f;
    }

    public void loadScene(string sceneName)
    {
        StartCoroutine(IELoadScene(sceneName));
    }

    IEnumerator IELoadScene(string sceneName)
    {
        showLoading();
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        yield return async;
        LoadingDone();
    }

    void Update()
    {
        // Requiring DoLoading ignores clicks made while the scene is still loading.
        if (Input.GetMouseButtonDown(0) && LoadingPanel.activeInHierarchy && DoLoading)
        {
            DoLoading = false;
            DisableALlLoading();
            LoadingPanel.SetActive(false);
            Time.timeScale = 1;
        }
    }
}
}
