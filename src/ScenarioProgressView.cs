/*
 * Builds the story list for one character, giving each nonzero entry from ScenarioProgressModel a
 * button. A button is disabled when the story has no progress entry or its chapter is closed. A
 * tap copies the model's character and story ids, plus the chosen key, into ChapterSelectModel and
 * loads the ChapterSelect scene.
 */
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;

/// <summary>
/// シナリオ進捗画面
/// </summary>
public class ScenarioProgressView : ViewBase
{
    public ScenarioProgressView()
    {
    }

    private GameObject btnPrefab;

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Initialize()
    {
        var _list = ScenarioProgressModel.getStoryList();

		// Passing the key as a parameter gives each listener its own copy of the number instead of
		// a shared loop variable.
		System.Action<Button, int> _onStoryClick = (Button btn, int no) => {
			btn.onClick.AddListener(() => OnStoryClick(no));
		};

        var _btnSprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, "storymenu");
        btnPrefab = AssetBundleManager.LoadAsset<GameObject>("ui/common", "StoryButton");


        // 現在のボタンをすべて消す
        var _content = Find("Content").GetComponent<RectTransform>();
        // Destroy is deferred, so childCount stays the same during the loop and every old button
        // is reached.
        for (var i = 0; i < _content.childCount; i++)
        {
            var child = _content.GetChild(i);
            GameObject.Destroy(child.gameObject);
        }

        // Progress is read from the model's character, as are the lookups below.
        var progress = UserData.game.character[ScenarioProgressModel.charId].story;
        foreach (var _elem in _list)
        {
            // NoSelect を非表示
            if (_elem.Key == 0)
            {
                continue;
            }

            var _btn = GameObject.Instantiate<GameObject>(btnPrefab);
            var _transform = _btn.transform;
            _transform.SetParent(_content);
            _transform.localScale = Vector3.one;
            _btn.GetComponentInChildren<Image>().sprite = _btnSprite;
            var _text = _btn.GetComponentInChildren<Text>();

            _text.text = _elem.Value;

            // Without an entry for storyId every button is disabled; otherwise each button checks
            // its own chapter's status.
            if (!progress.ContainsKey(ScenarioProgressModel.storyId))
            {
                _btn.GetComponent<Button>().interactable = false;
            }
            else if (progress[ScenarioProgressModel.storyId].Chapter(_elem.Key).GetProgressStatus() == ScenarioProgress.CLOSE)
            {
                _btn.GetComponent<Button>().interactable = false;
            }

            // The listener is attached even to disabled buttons, but Unity only fires it once the
            // button is interactable.
            _onStoryClick(_btn.GetComponent<Button>(), _elem.Key);
        }
    }

    /// <summary>
    /// シナリオボタン押下
    /// </summary>
    /// <param name="target"></param>
    private void OnStoryClick(int target)
    {
        ChapterSelectModel.charId = ScenarioProgressModel.charId;
        ChapterSelectModel.storyId = ScenarioProgressModel.storyId;
        ChapterSelectModel.chapterId = target;
        CalbeTia.SceneManager.LoadScene("ChapterSelect", UnityEngine.SceneManagement.LoadSceneMode.Single);
    }
}
