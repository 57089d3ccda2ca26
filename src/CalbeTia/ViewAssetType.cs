/*
 * Names view asset kinds by index: Image 0, Button 1, Text 2.
 */
namespace CalbeTia {
	//ビューアセット種別列挙型
	public enum ViewAssetType {
		Image,
		Button,
		Text,
	};
}
