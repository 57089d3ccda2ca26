using UnityEngine;
using UnityEngine.UI;
using CalbeTia.NovelEngine;


/// <summary>
/// キャラクター登場
/// </summary>
public class CharacterShow : AbstractCommand
{
	/// <summary>
	/// キャラクター管理情報のレイヤーID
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

	/// <summary>
	/// アニメーションのスピード
	/// 1.0で長さそのまま
	/// 2.0で2倍速
	/// 0.5で2倍遅い
	/// しかしフェードの場合はauto/skipが適用されない
	/// </summary>
	float animeSpeed;

	/// <summary>
	/// 透明度
	/// </summary>
	float alpha;
	/// <summary>
	/// フェイドにかかる時間
	/// </summary>
	float fadeTime;

	/// <summary>
	/// 新たに作成したキャラクターを構成する画像
	/// </summary>
	Image[] newImages;

	public override void Validate() {
		// Expects the command name, image, position, face and fade time in seconds.
		if (parameters.Length != 5) {
			throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
		}

		this.imgCode = parameters[1];
		this.positionCode = parameters[2];
		this.faceCode = parameters[3];
		// float.Parse uses the current culture and throws on malformed text.
		this.fadeTime = float.Parse(parameters[4]);
		this.animeSpeed = 1f;
	}

	/// <summary>
	/// 画像を読み込んで表示する
	/// 画像がなかった場合は表示しない
	/// </summary>
	public override void CommandExecute()
	{
        string state = string.Join("\t", parameters);

		this.layerId = CharacterEx.RefreshLayer(state, true);
		//　同一のキャラクター情報があった場合は再表示しない
		if (layerId == -1) {
			return;
		}

		GameObject character = CharacterEx.LoadLayer(this.layerId, imgCode, positionCode, faceCode, 0f);
		LayerManager.SetData(this.layerId, state);
		LayerManager.UpdateSort();
        // ロード完了イベントはアニメーションが終わった時に呼ぶ
        autoCompleteEvent = false;
        // 入場アニメーションを行ったもののみを抽出（消えるキャラクターに対してアニメーションしないように）
        this.newImages = character.transform.GetComponentsInChildren<Image>();
	    // The duration is fadeTime divided by animeSpeed: 2 seconds at speed 1, 1 second at speed
	    // 2.
	    this.tweenId = LeanTween.value(character, this.UpdateValueSingle, 0, 1.0f, fadeTime / this.animeSpeed).
					setOnComplete(this.OnCompleteTween).id;
	}

	/// <summary>
	/// 画面更新を伴わない場合はレイヤー情報のみを更新する
	/// </summary>
	/// <param name="screenUpdate"></param>
	public override void CommandForward(bool screenUpdate) {
		if (!screenUpdate) {
			// The layer is packed as in CommandExecute, so each character keeps its own layer.
			this.layerId = CharacterEx.RefreshLayer(string.Join("\t", parameters), true);
			if (layerId == -1) {
				return;
			}
			LayerManager.Get<Image>(LayerItem.CHARACTER, this.layerId);
			LayerManager.SetData(this.layerId, string.Join("\t", parameters));
		}
	}

    public override bool CommandCancel(bool force = false)
    {
        if (this.tweenId != 0)
        {
            LeanTween.cancel(this.tweenId);
            this.tweenId = 0;
        }

        // Cancelling snaps the images straight to full opacity before completing.
        Utility.SetImageAlpha(this.newImages, 1f);
        this.OnCompleteTween();

        return false;
    }

    /// <summary>
    /// アニメーション完了時の処理
    /// </summary>
    void OnCompleteTween()
    {
        this.InvokeCompleteEvent();
    }

    /// <summary>
    /// 透明度をスタートを0、エンドを1として変化したときの値に変更
    /// </summary>
    /// <param name="value"></param>
    /// <param name="ratio"></param>
    void UpdateValueSingle(float value, float ratio)
	{
		float startValue = 0;
		float endValue = 1;

        // Because the range is 0 to 1, the tween value is used directly as the alpha.
        Utility.SetImageAlpha(this.newImages, startValue + value / endValue);
    }
}
