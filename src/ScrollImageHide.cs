using UnityEngine;
using UnityEngine.UI;
using System;
using CalbeTia.NovelEngine;

//スクロール画像を削除するコマンド
public class ScrollImageHide : AbstractCommand
{
	//スクロール画像レイヤーID
	float layerId;
	
	//検証
	public	override void	Validate()
	{
		// Expects exactly the command name and the layer slot.
		if(parameters.Length != 2)
		{
			throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
		}
		
		//スクロール画像レイヤーIDの取得
		layerId = Layer.CHARACTER + int.Parse(parameters[1]);
	}
	
	public	override void	CommandExecute()
	{
		if(! LayerManager.Contains(layerId))
		{
			return;
		}
		
		LayerManager.Remove(layerId);
		LayerManager.UpdateSort();
	}

	/// <summary>
	/// When skipping without redrawing, the image is removed as in play.
	/// </summary>
	public override void CommandForward(bool screenUpdate)
	{
		if (screenUpdate)
		{
			return;
		}
		//スクロール画像の情報
		CommandExecute();
	}
}
