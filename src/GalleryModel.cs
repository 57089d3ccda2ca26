using System.Collections.Generic;
using System.Linq;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.UI;
using CalbeTia.NovelEngine.Data;

/// <summary>
/// GalleryModel クラス
/// </summary>
public class GalleryModel : ModelBase {
	
	public struct galleryCharData {
		public Dictionary<string, bool> thumbList;
		public Dictionary<string, int[]> collectList;
	}

	/// <summary>
	/// キャラId
	/// </summary>
	/// <value>The char identifier.</value>
	public static int charId { get; set; }

	/// <summary>
	/// ギャラリーからホームへ戻る際に使用します
	/// </summary>
	/// <value><c>true</c> if from home; otherwise, <c>false</c>.</value>
	public static bool fromHome { get; set; }

	/// <summary>
	/// ギャラリーModelのInitializeクラス
	/// </summary>
	public GalleryModel()
	{
		// An unset (0) charId falls back to 1. A static value set earlier is kept.
		charId = (charId == 0) ? 1 : charId;
	}
}
