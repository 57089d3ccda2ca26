/*
 * Shows a character's still image on the single still layer through ScreenImageShowBase, then
 * records that still in the global user data and saves it. Validate parses the character id, the
 * still id and the fade time, and it must run before execution. Rewinding replays whatever still
 * command is stored on the layer, or hides the still when nothing is stored.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

	/// <summary>
	/// スチル表示
	/// 
	/// 0:スチル表示
	/// 1:キャラクターID
	/// 2:スチルID
	/// 3:フェードタイム
	/// </summary>
	public class SteelShow : ScreenImageShowBase
	{
        private int charId;
        private string steelId;

        protected override float GetLayerId()
        {
            return Layer.STEEL;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.STEEL;
        }

        protected override GameObject LoadLayer(float alpha)
        {
            return CalbeTia.NovelEngine.Util.Steel.LoadLayer(this.charId, this.steelId, alpha);
        }

        public override void Validate()
        {
            if (this.parameters.Length != 4)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.charId = int.Parse(this.parameters[1]);
            this.steelId = this.parameters[2];
            this.fadeTime = float.Parse(this.parameters[3]);
            // A fade of 0 shows the still at full alpha at once; any other value fades it in from
            // 0.
            this.fromAlpha = this.fadeTime == 0 ? 1 : 0;

            this.layerId = GetLayerId();
        }

        public override string[] CreateRewindCommand()
        {
            var command = LayerManager.GetData(layerId);
            if (command == string.Empty)
            {
                return new string[] { "スチル非表示", "0" };
            }

            return command.Split('\t');
        }

        public override void CommandExecute()
        {
            // The base show runs first, so the image is on screen before the global data is
            // touched. Forwarding uses the base CommandForward and does not record the still.
            base.CommandExecute();

            CharacterGlobalData globalCharData;
            var steelId = this.steelId;

            // グローバルデータ取得
            if (!UserData.global.character.ContainsKey(charId))
            {
                globalCharData = new CharacterGlobalData(charId);
                globalCharData.AddSteel(steelId);
                UserData.global.character.Add(charId, globalCharData);
            }
            else
            {
                globalCharData = UserData.global.character[charId];
                globalCharData.AddSteel(steelId);
            }

            // 永続化
            UserData.SaveGlobal();
        }
    }
}
