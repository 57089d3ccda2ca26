/*
 * Returns a random float between min and max from Unity's Random.Range, unless the static
 * randomValue override is set.
 */
using UnityEngine;

namespace CalbeTia {

    public class Math : UnityEngine.Object {
        public static float? randomValue = null;

        public static float Random(float min, float max) {
            if (randomValue != null) {
                return (float)randomValue;
            }

            return UnityEngine.Random.Range(min, max);
        }
    }
}
