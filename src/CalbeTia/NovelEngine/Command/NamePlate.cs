namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// ネームプレート
    /// 
    /// 0:ネームプレート
    /// 1:名前ID (空で指定なし)
    /// 
    /// The plate shows the name as it does for a text line's speaker (CalbeTia.NamePlate): a
    /// shown plate fades out first, an empty name leaves it hidden, and the next text line keeps
    /// it when its speaker has the same name.
    /// </summary>
    public class NamePlate : AbstractCommand
    {
        public override void Validate()
        {
            if (this.parameters.Length != 2)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }
        }

        public override void CommandExecute()
        {
            // The fade that this line's look-ahead started would put another name on the plate.
            if (CalbeTia.NamePlate.tweenId != 0)
            {
                LeanTween.cancel(CalbeTia.NamePlate.tweenId);
                CalbeTia.NamePlate.tweenId = 0;
            }
            var name = this.parameters[1];
            if (this.context.namePlate == name)
            {
                return;
            }
            if (NovelManager.NameImage.color.a != 0)
            {
                CalbeTia.NamePlate.FadeOut(CalbeTia.NamePlate.FADE_TIME, name, name != string.Empty);
            }
            else if (name != string.Empty)
            {
                CalbeTia.NamePlate.FadeIn(CalbeTia.NamePlate.FADE_TIME, name, false);
            }
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                CommandExecute();
            }
        }

        /// <summary>
        /// Rewinding puts back the name shown before this line.
        /// </summary>
        public override string[] CreateRewindCommand()
        {
            return new string[] { "ネームプレート", this.context.namePlate };
        }
    }
}
