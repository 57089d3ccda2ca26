/*
 * Command that scrolls an existing scroll image between y = 400 and y = -400 over a given time by
 * tweening its local y. The direction is chosen at run time from where the image stands, so
 * repeated updates move it back and forth.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia.NovelEngine;

//スクロール画像を移動させるコマンド
public class ScrollImageUpdate : AbstractCommand
{
	//スクロール画像レイヤーID
	float layerId;
	
	//スクロール動作の時間
	float scrollTime;
	
	//表示速度
	float animeSpeed;
	
	float fromPosY;
	
	float toPosY;

	Transform baseTransform;
	
	//検証
	public	override void	Validate()
	{
		if(parameters.Length != 3)
		{
			throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
		}
		
		//画像レイヤーIDの取得
		layerId = Layer.CHARACTER + int.Parse(parameters[1]);
		
		//スクロール時間
		scrollTime = float.Parse(parameters[2]);

		//表示速度
		animeSpeed = 1f;
	}

	//画像位置を更新する
	public	override void	CommandExecute()
	{
		GameObject obj = LayerManager.Get(layerId);
		baseTransform = obj.transform;
		
		// Only an exact 400 counts as the top; any other y, such as -400, scrolls up to 400.
		if (baseTransform.localPosition.y == 400f)
		{
			fromPosY = 400f;
			toPosY = -400f;
		}
		else
		{
			fromPosY = -400f;
			toPosY = 400f;
		}
		
		LayerManager.UpdateSort();

		autoCompleteEvent = false;
		// animeSpeed is fixed at 1, so the tween lasts scrollTime seconds, and completion waits
		// for OnCompleteTween.
		tweenId = LeanTween.value(this.gameObject, UpdateValue, fromPosY, toPosY, scrollTime/animeSpeed).setOnComplete(OnCompleteTween).id;
	}

	public override void CommandForward(bool screenUpdate)
	{
		if (screenUpdate)
		{
			return;
		}		
		//カットインの情報
		baseTransform = LayerManager.Get<Image>(LayerItem.CUTIN, layerId).transform;
		// The image stands where the scroll ends.
		UpdateValue(baseTransform.localPosition.y == 400f ? -400f : 400f, 1);
		LayerManager.SetData(layerId, string.Join("\t", parameters));
	}
	
	///<summary>キャンセル</summary>
	public override bool CommandCancel(bool force = false)
	{
		// A running tween is stopped and the image is placed at toPosY; completion is raised
		// either way.
		if(tweenId != 0)
		{
			LeanTween.cancel(tweenId);
			tweenId = 0;
			UpdateValue(toPosY, 1);
		}
		
		OnCompleteTween();
		return false;
	}
	
	///<summary>更新完了のリスナー</summary>
	private void OnCompleteTween()
	{
		InvokeCompleteEvent();
	}
	
	///<summary>画像の位置変更</summary>
	private void UpdateValue(float value, float ratio)
	{
		Vector3 pos = baseTransform.localPosition;
		pos.y = value;
		baseTransform.localPosition = pos;
	}
}
