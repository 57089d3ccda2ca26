/*
 * Script command that removes character layers. With an empty image code it passes the whole
 * CHARACTER item to LayerManager.Remove. Otherwise it searches the character layers for the one
 * whose stored tab-separated data matches this command's image, position and face codes, and
 * removes that layer. Validate requires exactly four parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CalbeTia.NovelEngine;

/// <summary>
/// キャラクター退場
/// </summary>
public class CharacterHide : AbstractCommand
{
	/// <summary>
	/// 退場対象となるキャラクター管理情報のレイヤーID
	/// </summary>
	float layerId;

	/// <summary>
	/// ファイル名
	/// </summary>
	string imgCode;
	/// <summary>
	/// 位置
	/// </summary>
	string positionCode;
	/// <summary>
	/// 表情
	/// </summary>
	string faceCode;

	public override void Validate() {
		if (parameters.Length != 4) {
			throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
		}

		this.imgCode = parameters[1];
		this.positionCode = parameters[2];
		this.faceCode = parameters[3];

		// -1 marks "no matching layer" for both CommandExecute and CommandCancel.
		this.layerId = -1;
	}

	public override void CommandExecute()
	{
		if (imgCode == string.Empty) {
			LayerManager.Remove(LayerItem.CHARACTER);
		} else
		{
			Dictionary<float, LayerInfo> layers = LayerManager.Fetch(LayerItem.CHARACTER);
			foreach (KeyValuePair<float, LayerInfo> item in layers)
			{
				// Layer data holds the tab-joined parameters of the command that showed the
				// character, so fields 1 to 3 line up with this command's parameters 1 to 3.
				string[] fields = item.Value.data.Split(new char[] { '\t' });
				if (fields[1] == parameters[1] && fields[2] == parameters[2] && fields[3] == parameters[3])
				{
					this.layerId = item.Key;
					break;
				}
			}

			// 該当するレイヤーIDが見つからなかった
			if (layerId == -1) {
				return;
			}

			LayerManager.Remove(layerId);
		}
	}

	public override void CommandForward(bool screenUpdate)
	{
		this.CommandExecute();
	}

	public override bool CommandCancel(bool force = false)
	{
		// Removes the layer matched by an earlier CommandExecute, if any, then reports completion.
		if (this.layerId != -1) {
			LayerManager.Remove(layerId);
		}
		this.InvokeCompleteEvent();

		return false;
	}
}
