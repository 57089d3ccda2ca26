/*
 * Command that creates a scroll image, a prefab holding a top and a bottom sprite, placed on a
 * layer and parented to the scenario mask. Validate reads the layer number, scroll mode and two
 * image paths, and chooses the starting height: 400 for mode 1 and -400 for any other mode.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Util;

//新しいスクロール画像を表示するコマンド
public class ScrollImageShow : AbstractCommand
{
	//画像レイヤーID
	float layerId;

	//ゲーム画面上部からHideするか、ゲーム画面下部からHideするか。
	int scrollMode;
	
	//トップ画像のパス
	string topImage;
	
	//ボトム画像のパス
	string bottomImage;
	
	float fromPosY;
	
	Transform baseTransform;
	
	//検証
	public	override void	Validate()
	{
		if(parameters.Length != 5)
		{
			throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
		}
		
		//画像レイヤーIDの取得
		layerId = Layer.CHARACTER + int.Parse(parameters[1]);
		
		scrollMode = int.Parse(parameters[2]);
		
		topImage = parameters[3];

		bottomImage = parameters[4];
		
		if (scrollMode == 1)
		{
			fromPosY = 400f;
		}
		else
		{
			fromPosY = -400f;
		}

	}

	//スクロール画像を表示
	public	override void	CommandExecute()
	{	
		GameObject prefab = AssetBundleManager.LoadAsset<GameObject>("ui/scenariomain", "ScrollImage");
		GameObject scrollImage = GameObject.Instantiate(prefab);
		LayerManager.Set(layerId, LayerItem.CUTIN, scrollImage);
		// The tab-joined command is stored as the layer's data.
		LayerManager.SetData(layerId, string.Join("\t", parameters));

		baseTransform = scrollImage.transform;
		baseTransform.localScale = Vector3.one;
		baseTransform.localPosition = new Vector3(0, fromPosY, 0);
		baseTransform.Find("TopImage").GetComponent<Image>().sprite  = Cutin.LoadImage(topImage);
		baseTransform.Find("BottomImage").GetComponent<Image>().sprite  = Cutin.LoadImage(bottomImage);
		// Parenting to the scenario mask keeps the scale and position set above as local values, so
		// the image is placed inside the masked area.
		baseTransform.SetParent(NovelManager.ScenarioMask.transform, false);
		
		LayerManager.UpdateSort();
	}

	public override void CommandForward(bool screenUpdate)
	{
		// When skipping with a screen update nothing is drawn here; without one, the image is
		// created directly.
		if (screenUpdate)
		{
			return;
		}		
		//カットインの情報
		CommandExecute();
		// The same data is stored again after CommandExecute has already set it.
		LayerManager.SetData(layerId, string.Join("\t", parameters));
	}
}
