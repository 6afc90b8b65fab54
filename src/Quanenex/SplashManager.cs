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
			// Lives under persistentDataPath, which survives app restarts.
			return Application.persistentDataPath + "/GameData.dat";
		}
	}

	public bool SaveDataCreated
	{
		get
		{
			return File.Exists(this.SaveDataPath);
		}
	}

	private void Start()
	{
		if (this.SaveDataCreated)
		{
			this.SceneName = "MENU";
		}
		else
		{
			this.SceneName = "MENU";
		}
		base.StartCoroutine(this.StartLoadingGameplay());
	}

	/// <summary>
	/// Waits timer seconds and loads SceneName. Then it fades the canvas out over 4 seconds and
	/// destroys this object.
	/// </summary>
	private IEnumerator StartLoadingGameplay()
	{
		yield return new WaitForSeconds(this.timer);
		AsyncOperation async = SceneManager.LoadSceneAsync(this.SceneName);
		yield return async;
		this.TheCanvas.DOFade(0f, 4f).OnComplete(delegate()
		{
			global::UnityEngine.Object.Destroy(base.gameObject);
		});
		yield break;
	}

	public float timer;

	public CanvasGroup TheCanvas;

	private string SceneName;

}
}
