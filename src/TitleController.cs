using UnityEngine.UI;
using CalbeTia;

/// <summary>
/// タイトル画面
/// Start goes to the asset download; the terms and privacy buttons open their pages.
/// </summary>
public class TitleController : ControllerBase<NullModel, TitleView>
{
	public override void Initialize()
	{
		Find("StartButton").GetComponent<Button>().onClick.AddListener(() => SceneManager.LoadScene("Download"));
		Find("TermsOfServiceButton").GetComponent<Button>().onClick.AddListener(() => SceneManager.LoadScene("TermsOfService"));
		Find("PrivacyButton").GetComponent<Button>().onClick.AddListener(() => SceneManager.LoadScene("PrivacyPolicy"));
	}

	public override void Start()
	{
		// タイトルBGM（SceneMain.BGMPlay は Title では何もしない）
		AudioManager.PlayBGM(AppConfig.homeMusicName);
	}
}
