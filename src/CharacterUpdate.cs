/*
 * Script command that animates an existing character layer, fading the alpha of its images and
 * moving its position, with each effect given as a slash-separated parameter keyed by its update
 * type. Validate parses and checks the parameters. CommandExecute starts one tween per effect and
 * holds back the completion event until every tween has ended. CommandCancel stops the tweens and
 * sets the final values directly. CreateRewindCommand builds a command of the same form that
 * returns the layer to its present alpha and position.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using CalbeTia.NovelEngine;

public class CharacterUpdate : AbstractCommand
{
	///<summary>画像レイヤーid</summary>
	private float layerId;
	///<summary>実行しているtweenの配列</summary>
	private List<int> tweenIds;
	///<summary>更新情報の配列</summary>
	private Dictionary<int, string[]> effects;

	///<summary>対象のキャラクター画像</summary>
	private Image[] layerImages;
	///<summary>対象のキャラクター画像</summary>
	private GameObject layer;
	///<summary>対象の座標</summary>
	private RectTransform layerTransform;

	///<summary>検証</summary>
	public override void Validate()
	{
		// parameters[1] is the character number, offset by Layer.CHARACTER to give the layer id;
		// every parameter from index 2 on is one effect.
		layerId = Layer.CHARACTER + int.Parse(parameters[1]);
		
		tweenIds = new List<int>(Enum.GetNames(typeof(CharacterUpdateType)).Length);
		effects = new Dictionary<int, string[]>(Enum.GetNames(typeof(CharacterUpdateType)).Length);
		for(int i = 2; i < parameters.Length; i++)
		{
			//"" => UPDATE_TYPE/VALUE/TIME
			//"/" => MOVE_TYPE/POS.X/POS.Y/TIME
			string[] keyValues = parameters[i].Split('/');
			// The first slash field of an effect is its type number, so a second effect of the
			// same type throws instead of overwriting the first.
			if(effects.ContainsKey(int.Parse(keyValues[0])))
			{
				throw new UnityException("already effect values. " + parameters[i]);
			}
			effects.Add(int.Parse(keyValues[0]), keyValues);
		}
		
		// MOVE and MOVE2 both go through Move and set the same position, so a command may carry
		// only one of them.
		if(effects.ContainsKey((int)CharacterUpdateType.MOVE) && effects.ContainsKey((int)CharacterUpdateType.MOVE2))
		{
			throw new UnityException("don't use MOVE with MOVE2");
		}
		
		// The target layer must already exist and must hold a character.
		if(!LayerManager.Contains(layerId) || LayerManager.GetItem(layerId) != LayerItem.CHARACTER)
		{
			throw new UnityException("not found sheet. ");
		}
	}

	///<summary>キャラクター移動</summary>
	private void Move(GameObject obj, RectTransform transform, int type, string[] values)
	{
		float duration;
		// MOVE carries its time in field 3 and MOVE2 carries it in field 2, the same layouts
		// CreateRewindCommand reads.
		if(type == (int)CharacterUpdateType.MOVE)
		{
			duration = float.Parse(values[3]);
		}
		else
		{
			duration = float.Parse(values[2]);
		}
		// Dividing by playSpeed shortens the tween: a 2-second move at speed 2 lasts 1 second.
		duration /= playSpeed;
		Vector3 pos = Character.GetUpdateToPos(transform.localPosition, type, values);
		int id = LeanTween.moveLocal(obj, pos, duration).setOnComplete(OnCompleteTween).id;
		tweenIds.Add(id);
	}

	///<summary>キャラクター移動(finish)</summary>
	private void MoveFinish(RectTransform transform, int type, string[] values)
	{
		transform.localPosition = Character.GetUpdateToPos(transform.localPosition, type, values);
	}

	///<summary>画像を更新</summary>
	public override void CommandExecute()
	{		
		layer = LayerManager.Get<Image>(LayerItem.CHARACTER, layerId);
		layerTransform = layer.GetComponent<RectTransform>();
		layerImages = layerTransform.GetComponentsInChildren<Image>();
		
		// Cleared so that completion is left to OnCompleteTween, which raises it once the tweens
		// finish.
		autoCompleteEvent = false;
		// The whole tab-joined command is stored on the layer as its effect state, which is also
		// all that CommandForward does when skipping.
		LayerManager.SetEffect(layerId, string.Join("\t", parameters));
		foreach(KeyValuePair<int, string[]> effect in effects)
		{
			var values = effect.Value;
			switch(effect.Key)
			{
				case (int)CharacterUpdateType.FADE:
					float alpha = float.Parse(values[1]);
					float alphaDuration = float.Parse(values[2])/playSpeed;
					// The fade starts from the first image's current alpha, and UpdateValue
					// applies each step to every child image.
					int id = LeanTween.value(layerImages[0].color.a, alpha, alphaDuration).setOnComplete(OnCompleteTween).setOnUpdateRatio(UpdateValue).id;
					tweenIds.Add(id);
					break;
				default:
					Move(layer, layerTransform, effect.Key, values);
					break;
			}
		}
	}

	///<summary>進む</summary>
	public override void CommandForward(bool screenUpdate)
	{
		if(screenUpdate)
		{
			CommandExecute();
		}
		else
		{
			LayerManager.SetEffect(layerId, string.Join("\t", parameters));
		}
	}

	public override bool CommandCancel(bool force = false)
	{
		// Stops any running tweens, then sets each effect's end value directly so the result
		// matches a finished run, and raises completion through OnCompleteTween.
		if(tweenIds.Count != 0)
		{
			foreach(var id in tweenIds)
			{
				LeanTween.cancel(id);
			}
			tweenIds.Clear();
		}
		foreach(KeyValuePair<int, string[]> effect in effects)
		{
			var values = effect.Value;
			switch(effect.Key)
			{
				case (int)CharacterUpdateType.FADE:
					Utility.SetImageAlpha(layerImages, float.Parse(values[1]));
					break;
				default:
					MoveFinish(layerTransform, effect.Key, values);
					break;
			}
		}

		OnCompleteTween();
		return false;
	}

	///<summary>巻き戻すコマンドを作成</summary>
	public override string[] CreateRewindCommand()
	{
		// With the layer gone there is nothing to restore, so no rewind command is made.
		if(! LayerManager.Contains(layerId))
		{
			return null;
		}
		
		layer = LayerManager.Get<Image>(LayerItem.CHARACTER, layerId);
		layerTransform = layer.GetComponent<RectTransform>();
		layerImages = layerTransform.GetComponentsInChildren<Image>();
		List<string> cmd = new List<string>();
		cmd.Add("キャラクター更新");
		cmd.Add(parameters[1]);
        foreach(KeyValuePair<int, string[]> effect in effects)
        {
			// Each rewind effect pairs the layer's present alpha or position with the time taken
			// from the original effect.
			switch(effect.Key)
            {
				case (int)CharacterUpdateType.FADE:
					cmd.Add(string.Format("{0}/{1}/{2}", (int)CharacterUpdateType.FADE, layerImages[0].color.a, effect.Value[2]));
					break;
        		case (int)CharacterUpdateType.MOVE:
					cmd.Add(string.Format("{0}/{1}/{2}/{3}", (int)CharacterUpdateType.MOVE, layerTransform.localPosition.x, layerTransform.localPosition.y, effect.Value[3]));
					break;
				case (int)CharacterUpdateType.MOVE2:
					// MOVE2 is rewound as a MOVE that takes the present x and y with MOVE2's time
					// field.
					cmd.Add(string.Format("{0}/{1}/{2}/{3}", (int)CharacterUpdateType.MOVE, layerTransform.localPosition.x, layerTransform.localPosition.y, effect.Value[2]));
					break;
            }
        }
		
		return cmd.ToArray();
	}
	
	///<summary>更新完了のリスナー</summary>
	private void OnCompleteTween()
	{
		// Fires once none of this command's tweens is running, so with several effects the event
		// is raised once, after the last one ends.
		if(!tweenIds.Exists(LeanTween.isTweening))
		{
			InvokeCompleteEvent();
		}
	}
	
	///<summary>画像のアルファ変更</summary>
	private void UpdateValue(float value, float ratio)
	{
		Utility.SetImageAlpha(layerImages, value);
	}
}
