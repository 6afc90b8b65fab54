/*
 * Splash screen that waits timer seconds and then loads the menu scene asynchronously. After
 * loading it fades its canvas to transparent over 4 seconds and destroys its own GameObject.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Quanenex
{
public class SplashManager : BaseClass
{
	private string SaveDataPath
	{
		get
		{
			// Save file path under the platform's persistent data folder; SaveDataCreated only
			// checks whether it exists.
			return Application.persistentDataPath + "/GameData.dat";
		}
	}

	public bool SaveDataCreated
	{
		get
		{
			return File.Exists(SaveDataPath);
		}
	}

	private void Start()
	{
		// Both branches set the same scene name, so the save file's presence does not change where
		// loading goes.
		if (SaveDataCreated)
		{
			SceneName = "MENU";
		}
		else
		{
			SceneName = "MENU";
		}
		StartCoroutine(StartLoadingGameplay());
	}

	private IEnumerator StartLoadingGameplay()
	{
		yield return new WaitForSeconds(timer);
		AsyncOperation async = SceneManager.LoadSceneAsync(SceneName);
		yield return async;
		TheCanvas.DOFade(0f, 4f).OnComplete(delegate
		{
			Destroy(gameObject);
		});
	}

	public float timer;

	public CanvasGroup TheCanvas;

	private string SceneName;

}
}
