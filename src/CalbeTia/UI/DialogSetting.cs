/*
 * Groups a dialog's look in one value: font, background and button sprites, float sizes and
 * margins, and colors with font sizes for title, message and buttons. Being a struct, any field
 * left unset stays zero or null.
 */
using UnityEngine;

namespace CalbeTia.UI {
	/// <summary>
	/// ダイアログ設定。
	/// </summary>
	public struct DialogSetting {
		public Font						font;
		public Sprite					backgroundImage;
		public Sprite					buttonImage;
		public float					buttonWidth;
		public float					buttonHeight;
		public float					messageHMargin;
		public float					messageVMargin;
		public float					titleHeight;
		public float					titleTopMargin;
		public float					buttonsBottomMargin;
		public Color					titleColor;
		public int						titleFontSize;
		public Color					messageColor;
		public int						messageFontSize;
		public Color					buttonColor;
		public int						buttonFontSize;
	}
}
