/*
 * Builds the scrolling backlog of dialogue already shown, from the novel engine's history.
 * Initialize clears the Content list and then adds one HistoryNode1 row for each text entry that
 * has text in the player's language. Each row is sized to its measured text. The Back button
 * unloads the scene with a fade. Each history entry is a string array read through the IDX_
 * constants: line number, command, speaker name, then one message column per language.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using System;

public class ScenarioLogController : ControllerBase<ScenarioLogModel, ScenarioLogView>
{
	private RectTransform contentList;
	private RectTransform prefabItem;

	private const int IDX_LINE = 0;

	private const int IDX_COMMAND = 1;

	private const int IDX_NAME = 2;

	private const int IDX_MESSAGE = 3;

	public override void Initialize()
	{
		ScenarioLogModel.line = -1;
		Find("BackButton").GetComponent<Button>().onClick.AddListener(OnClickBackButton);
		contentList = Find("Content").GetComponent<RectTransform>();

		// Destroy is deferred to the end of the frame, so removing children while looping by index
		// does not shift the children still to be visited.
		for(int i=0; i < contentList.childCount; i++) {
			Transform item = contentList.GetChild(i);
			GameObject.Destroy(item.gameObject);
		}

		InitializeData();
	}

	public void InitializeData()
	{
		GameObject prefabHistoryNode1 = AssetBundleManager.LoadAsset<GameObject>("ui/scenariolog", "HistoryNode1");

		var history = NovelManager.Context.history.ToArray();
		int language = Localization.LangToIndex(UserData.global.currentLanguage);
		// History is stored newest first, so the latest line is at the top.
		foreach(string[] data in history) {

			string command = data[IDX_COMMAND];
			// Only the two text commands produce rows; all other script commands in the history
			// are skipped.
			if(command != "テキスト" && command != "テキスト2" ) {
				continue;
			}

			// The language index counts from 1, so language 1 reads column 3 and language 2 reads
			// column 4. Entries with empty text in that language get no row.
			if(data[IDX_MESSAGE + (language - 1)].Length == 0) {
				continue;
			}

			GameObject item = GameObject.Instantiate(prefabHistoryNode1);
			RectTransform instanceRect = item.GetComponent<RectTransform>();
			instanceRect.SetParent(contentList);
			instanceRect.localScale = Vector3.one;
			item.name = "HistoryNode-" + data[IDX_LINE];

			Vector2 size = instanceRect.sizeDelta;
			// The row height is built up from zero: the name plate height when a speaker is named,
			// plus the measured message height.
			size.y = 0;

			GameObject namePlate = item.transform.FindChild("NamePlate").gameObject;
			float namePlateHeight = namePlate.GetComponent<RectTransform>().sizeDelta.y;
			Text namePlateText = namePlate.GetComponent<Text>();
			if(data[IDX_NAME] != string.Empty) {
				// A speaker tag for the user's name shows the name the player chose; any other tag
				// is looked up for the current language.
				if(NamePlate.IsUserName(data[IDX_NAME])) {
					namePlateText.text = UserData.global.userName;
				} else {
					namePlateText.text = Name.GetText(data[IDX_NAME], UserData.global.currentLanguage);
				}
				size.y += namePlateHeight;
			} else {
				namePlate.SetActive(false);
			}

			float messageMargin = 10;
			Transform messageRoot = item.transform.FindChild("Message");
			Text message = messageRoot.GetComponent<Text>();
			RectTransform messageRect = messageRoot.GetComponent<RectTransform>();
			Vector2 messageSize = messageRect.sizeDelta;

			message.text = TextUtil.ReplaceUserName(data[IDX_MESSAGE + (language - 1)]);

			var current = message.GetGenerationSettings(messageSize);
			var generator = new TextGenerator();
			// The text is measured at the box's current width, plus 5 of padding, then 10 of
			// margin for the row. A 60-high text gives a box of 65 and a row part of 75. With a
			// 30-high name plate the row is 105.
			messageSize.y = generator.GetPreferredHeight(message.text, current) + 5;
			messageRect.sizeDelta = messageSize;
			messageSize.y += messageMargin;
			size.y += messageSize.y;
			instanceRect.sizeDelta = size;

			// Places the message at the bottom of the row. For a 105 row and a 75 message part,
			// messageY is -52.5+37.5 = -15, with x fixed at 50.
			float messageY = size.y / 2 * -1 + messageSize.y / 2;
			messageRect.localPosition = new Vector3(50, messageY );

		}
	}

	private void OnClickBackButton()
	{
		// OnAdditiveClose only removes itself from unloadHandler.
		unloadHandler += OnAdditiveClose;
		SceneManager.UnloadScene("ScenarioLog", fade: true);
	}

	private void OnAdditiveClose(object sender, EventArgs e)
	{
		unloadHandler -= OnAdditiveClose;
	}
}
