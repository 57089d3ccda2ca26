/*
 * Builds the in-game currency shop list and runs a purchase from it. Get supplies seven fixed
 * packs, largest first. InitializeList clears the container, instantiates one node per pack and
 * pairs it by index with the store price strings. Each node's button routes through BuyMoney,
 * which asks for confirmation, calls the in-app purchase singleton, and on success adds the pack's
 * amount to the saved balance before calling the supplied refresh callback.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Object;

public class MoneyGoodsInfo
{
	public string type;
	public int amount;
	public string title;
	/// <summary>
	/// A percentage used only to pick a badge sprite; zero hides the badge.
	/// </summary>
	public float discount;
	public string id;
	public string id_ios;

	public MoneyGoodsInfo(string type, int amount, string title, float discount, string id, string id_ios)
	{
		this.type = type;
		this.amount = amount;
		this.title = title;
		this.discount = discount;
		this.id = id;
		this.id_ios = id_ios;
	}
}

public class MoneyGoods
{
	public static MoneyGoodsInfo[] Get()
	{
		// A new array is built on each call, and its order decides which price text each row
		// shows.
		MoneyGoodsInfo[] result = {
			new MoneyGoodsInfo("1", 200, "200 currencies", 43f, "id_200", "ios.id_200"),
			new MoneyGoodsInfo("1", 100, "100 currencies", 30f, "id_100", "ios.id_100"),
			new MoneyGoodsInfo("1", 40, "40 currencies", 20f, "id_40", "ios.id_40"),
			new MoneyGoodsInfo("1", 20, "20 currencies", 11f, "id_20", "ios.id_20"),
			new MoneyGoodsInfo("1", 10, "10 currencies", 0f, "id_10", "ios.id_10"),
			new MoneyGoodsInfo("1", 6, "6 currencies", 0f, "id_6", "ios.id_6"),
			new MoneyGoodsInfo("1", 2, "2 currencies", 0f, "id_2", "ios.id_2"),
		};
		return result;
	}

	/// <summary>
	/// コンテンツ生成
	/// </summary>
	public static void InitializeList(GameObject moneyContentsList, System.Action refreshMethod)
	{
		var info = Get();
		// Read by the same index as the pack array, so this list must be in the same order and at
		// least as long.
		var priceTexts = SingletonObject<Iap>.I.getPriceTexts();

		// 既存のリストを削除
		foreach (Transform n in moneyContentsList.transform)
		{
			// Unity defers Destroy until the end of the frame, so the old rows are still children
			// while the new ones are added.
			GameObject.Destroy(n.gameObject);
		}

		GameObject objMoneyNode = AssetBundleManager.LoadAsset<GameObject>("ui/headermenu", "MoneyNode");
		Sprite spriteCoin = AssetBundleManager.LoadAsset<Sprite>("ui/common", "icon_medium_01");

		for (int i = 0; i < info.Length; i++)
		{
			// Copied into a loop-local variable so each button's closure captures its own pack
			// instead of the shared loop index.
			MoneyGoodsInfo tmp = info[i];
			GameObject moneyNode = GameObject.Instantiate(objMoneyNode);

			// spriteのロードは同期的（ローカル保存されている）
			Sprite spriteDiscount = (info[i].discount == 0) ? null : AssetBundleManager.LoadAsset<Sprite>("ui/headermenu", "MoneyNodeDiscount" + tmp.discount);
			if (spriteDiscount != null)
			{
				moneyNode.transform.Find("MoneyNodeDiscount").GetComponent<Image>().sprite = spriteDiscount;
			}
			else
			{
				moneyNode.transform.Find("MoneyNodeDiscount").gameObject.SetActive(false);
			}

			moneyNode.transform.Find("MoneyNodeIcon").GetComponent<Image>().sprite = spriteCoin;

			Transform noderBackground = moneyNode.transform.Find("MoneyNodeBackground");
			noderBackground.Find("MoneyNodeGoods").GetComponent<Text>().text = tmp.title;
			noderBackground.Find("MoneyNodePrice").GetComponent<Text>().text = priceTexts[i];

			Button btn = moneyNode.transform.Find("MoneyNodeButton").GetComponent<Button>();
			btn.onClick.AddListener(() =>
			{
				BuyMoney(tmp, refreshMethod);
			});

			//生成したノードの親を設定
			moneyNode.transform.SetParent(moneyContentsList.transform);
			// Parenting can carry over a scale and depth that do not fit the list, so scale is
			// reset to 1 and z to 0.
			moneyNode.transform.localScale = Vector3.one;
			Vector3 tmpPos = moneyNode.transform.localPosition;
			tmpPos.z = 0;
			moneyNode.transform.localPosition = tmpPos;
		}
	}

	/// <summary>
	/// 課金挙動
	/// </summary>
	private static void BuyMoney(MoneyGoodsInfo info, System.Action refreshMethod)
	{
		CommonDialogView.ShowYesNoDialog("Do you really going to\nbuy currency?", () =>
		{
                    // 課金後のBGM設定
                    AudioManager.StopBGM(0f);
			// Only the non-iOS product id is sent here.
			SingletonObject<Iap>.I.Purchase(info.id, () =>
			{
                        // The balance is raised and saved only inside the success callback, before
                        // the UI refresh that reads it.
                        UserData.global.money += info.amount;
				UserData.SaveGlobal();
				refreshMethod();

				CommonDialogView.ShowOKDialog("You bought currency.");
				AudioManager.PlayBGM(AppConfig.homeMusicName, true, 0f);
			}, (string reason) =>
			{
				CommonDialogView.ShowOKDialog("Error.\n" + reason);
				AudioManager.PlayBGM(AppConfig.homeMusicName, true, 0f);
			});
		});
	}
}
