/*
 * Indexes audio sources in order: BGM is 0, SE 1, VOICE 2.
 */
namespace CalbeTia {
	//オーディオ参照番号列挙型
	public enum AudioSourceIndex {
		BGM,
		SE,
		VOICE,
	};
}
