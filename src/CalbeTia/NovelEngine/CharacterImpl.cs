/*
 * Declares an AssetLoader subtype with no members for character assets.
 */
using UnityEngine;
using CalbeTia.Object;
namespace CalbeTia.NovelEngine {
	public class CharacterImpl : AssetLoader {};
}
