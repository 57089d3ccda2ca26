using UnityEngine;
using CalbeTia.Object;
namespace CalbeTia.NovelEngine {
	public class Character : SingletonObject<CharacterImpl> {
		public static Sprite LoadImage(string id) {
			return I.Load<Sprite>(id);
		}

		/// <summary>
		/// キャラクター更新の移動先
		/// MOVE "2/x/y/time" moves to (x, y); MOVE2 "3/x/time" moves along x only and keeps y.
		/// </summary>
		public static Vector3 GetUpdateToPos(Vector3 pos, int type, string[] values) {
			switch (type) {
			case (int)CharacterUpdateType.MOVE:
				return new Vector3(float.Parse(values[1]), float.Parse(values[2]), pos.z);
			case (int)CharacterUpdateType.MOVE2:
				return new Vector3(float.Parse(values[1]), pos.y, pos.z);
			}
			throw new UnityException("invalid update type. value=" + type);
		}

		/// <summary>
		/// Character layers are built by the game's CharacterEx, whose methods ScenarioMainController
		/// also registers directly.
		/// </summary>
		public static void Restore(string[] data) {
			CharacterEx.Restore(data);
		}

		public static void Update(string[] data) {
			CharacterEx.Update(data);
		}
	}
}
