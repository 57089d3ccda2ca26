/*
 * Fades the speaker name plate, meaning its text and its image, in and out with LeanTween when the
 * script's speaker changes. FadeEffect reads the current script line, or looks ahead to the next
 * text line. It then decides whether to fade out, fade in, or do both. FadeOut and FadeIn can
 * chain into each other once, through their completion callbacks. SetNameText stores the raw
 * speaker id in NovelManager.Context.namePlate, and FadeEffect compares against that id to skip
 * fades when the speaker has not changed.
 */
using UnityEngine;
using CalbeTia.NovelEngine;

namespace CalbeTia{
	public class NamePlate
	{


        /// <summary>
        /// Holds the LeanTween id of the latest tween in a fade chain. It is set back to 0 when a
        /// chain ends without a follow-up fade.
        /// </summary>
        public static int tweenId = 0;

        ///名前タグのフェードアウト
        public const float FADE_TIME = 0.1f;

		/// <summary>
		/// Tweens the alpha of the plate text and image from 1 to 0, then clears the name. With
		/// fadeIn set, completion starts FadeIn with fadeOut false, so the chain stops after one
		/// fade-in.
		/// </summary>
		public static void FadeOut(float fadeTime,  string text, bool fadeIn)
		{
			tweenId = LeanTween.value (1f, 0f, fadeTime).setOnUpdateRatio ((value, ratio)=>{
				var color = new Color (1f, 1f, 1f, value);
                NovelEngine.NovelManager.NamePlate.color = color;
                NovelEngine.NovelManager.NameImage.color = color;
			}).setOnComplete (() => {
				SetNameText(string.Empty);
				if(fadeIn)
				{
					FadeIn(fadeTime, text, false);
				}
				else{
					tweenId = 0;
				}
			}).id;
		}

		public static void FadeIn(float fadeTime, string text, bool fadeOut)
		{
			// プレートと文字を見えないようにする
			var zeroAlpha = new Color (1f, 1f, 1f, 0f);
            // Alpha is zeroed and the new name is set before the tween starts, so the name is
            // already in place as the alpha rises from 0.
            NovelEngine.NovelManager.NamePlate.color = zeroAlpha;
            NovelEngine.NovelManager.NameImage.color = zeroAlpha;

			
			// 文字を代入しておく
			SetNameText(text);
			tweenId = LeanTween.value (0f, 1f, fadeTime).setOnUpdateRatio ((value, ratio) => {
				var color = new Color (1f, 1f, 1f, value);
                NovelEngine.NovelManager.NamePlate.color = color;
                NovelEngine.NovelManager.NameImage.color = color;
			}).setOnComplete (()=>{
				if(fadeOut)
				{
					FadeOut(fadeTime, text, false);
				}
				else{
					tweenId = 0;
				}
			}).id;
		}
		
		/// <summary>
		/// ユーザー名かどうかを判別する
		/// </summary>
		public static bool IsUserName(string s)
		{
            //character.jsonに集約したので仕方がなくtextidで指定
			return s == "主人公";
		}
		
		private static void SetNameText(string text)
		{			
			// Empty text clears the plate. The id that IsUserName accepts shows the player's
			// userName, and any other id is looked up for the current language. The raw id, not
			// the resolved name, is what gets stored for FadeEffect to compare with.
			if (text == string.Empty) {
                NovelManager.NamePlate.text = text;
			} else if (IsUserName(text)) {
                NovelManager.NamePlate.text = UserData.global.userName;
            } else {
                NovelManager.NamePlate.text = NovelEngine.Name.GetText(text, UserData.global.currentLanguage);
            }
            
			// 保存
            NovelManager.Context.namePlate = text;
		}
			
		/// <summary>
		/// ネームプレートのフェードエフェクト
		/// </summary>
        /// 名前タグのフェード時間を文字送りと一緒にするように変更
		public static void FadeEffect(PlayMode mode, NovelEngine.Context context)
		{
			var fadeTime = FADE_TIME;
			// SKIP leaves the plate untouched. FORWARD and REWIND still run the same decisions,
			// but with a zero duration.
			if (mode == PlayMode.SKIP)
			{
				// skipは何もしない
				return;
			}
			else if (mode == PlayMode.FORWARD || mode == PlayMode.REWIND)
			{
				// 順方向、逆方向のフェードは早送り
				fadeTime = 0.0f;
			}
			
			var fadeInNext = false;
			var plateShown = true;
            // plateShown marks that the plate is currently visible, so it has to fade out before a new name
            // can appear.
            if(NovelManager.NameImage.color.a == 0)
            {
                plateShown = false;
            }
			
			// ネームプレートを消す
			var nextText = string.Empty;
            //描画中の前指定文字が表示されているときは書く文字決めてあげてちょんまげ
            var command = context.scriptData[context.currentLine];
            // For a text command, column 1 is the speaker id. An unchanged speaker leaves the
            // plate as it is.
            if (command[0] == "テキスト" || command[0] == "テキスト2"){
                if(context.namePlate == command[1] )
                {
                    return;
                }
                // fadeInNext requests a fade-in after fade-out only when the next line has a speaker; an
                // empty speaker just fades out.
                if (command[1] != string.Empty) {
                    // テキストが無いのに区切るのは変
                    fadeInNext = true;
                }
                nextText = command[1];
            }
            else{
                // On any other command, the next text line decides. fadeInNext stays false, so a
                // shown plate only fades out and clears its name, and a hidden plate stays hidden.
                command = GetNextTextCommand(context);
                if(command == null || context.namePlate == command[1]){
                    return;

                }
                nextText = command[1];
            }
            // Example: with the plate showing A and the current line giving speaker B, FadeOut
            // runs and then FadeIn with B. If the plate is hidden, only FadeIn runs. A hidden
            // plate with an empty speaker gets no fade at all.
            if (plateShown)FadeOut(fadeTime, nextText, fadeInNext);
            //名前タグのフェードアウト＋フェードインが時間差を付けて1秒後に出てくるようになっていたのでそれを変更
            else if(fadeInNext)FadeIn(fadeTime, nextText, false);
		}
        ///名前タグの実態がないときは表示する文字をゲットして、現在の文字と一緒だったらだめだお
        private static string[] GetNextTextCommand(NovelEngine.Context context)
        {
            // Scans from the line after the current one to the end and returns the first text
            // command, or null if there is none.
            for (int i = context.currentLine + 1; i < context.totalLine; i++) {
				var command = context.scriptData [i];
				if (command [0] == "テキスト" || command [0] == "テキスト2") {
					return command;
                }
			}
			return null;
		}
	}
}
