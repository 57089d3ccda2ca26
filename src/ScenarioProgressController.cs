/*
 * Drives the scenario progress screen. It pushes itself onto screen history, loads the footer and
 * header menus additively and shows or hides the scroll arrows. Back loads whichever scene the
 * history pops.
 */
using CalbeTia;
using CalbeTia.NovelEngine.Data;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScenarioProgressController : ControllerBase<ScenarioProgressModel, ScenarioProgressView>
{

	GameObject upArrow;
	GameObject downArrow;
	public override void Initialize()
	{

		upArrow = Find("upArrow");
		downArrow = Find("downArrow");
		Find("ScenarioScrollbar").GetComponent<Scrollbar>().onValueChanged.AddListener(OnBarChanged);
		// This runs once with 1, so the up arrow starts hidden.
		OnBarChanged(1.0f);
		CalbeTia.Object.SingletonObject<ScreenHistory>.I.Push("ScenarioProgress");
		Find("BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBackBtn);
		CalbeTia.SceneManager.LoadScene("FooterMenu", fade: false, mode: LoadSceneMode.Additive);
		CalbeTia.SceneManager.LoadScene("HeaderMenu", fade: false, mode: LoadSceneMode.Additive);
	}

	private void OnClickBackBtn()
	{
		var sceneName = ScreenHistory.Pop("ScenarioProgress");
		CalbeTia.SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
	}

	void OnBarChanged(float value)
	{
		// The up arrow hides at value 1 and the down arrow at 0; any value in between shows both.
		if (value == 1)
		{
			upArrow.SetActive(false);
		}
		else
		{
			upArrow.SetActive(true);
		}
		if (value == 0)
		{
			downArrow.SetActive(false);
		}
		else
		{
			downArrow.SetActive(true);
		}
	}

}
