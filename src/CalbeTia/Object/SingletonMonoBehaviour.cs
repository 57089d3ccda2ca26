/*
 * Tracks and hands out singletons. SingletonMonoBehaviour creates its component on a new
 * persistent GameObject the first time Instance is read, and registers it in SingletonManager.
 * OnDestroy and Destroy unregister the component and clear the static field, so the next read
 * creates a fresh one. SingletonManager holds both registries and logs their type names only while
 * logging is on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.Object {
    public class SingletonManager {
        public static List<object> objects = new List<object>();
        public static List<MonoBehaviour> monoBehaviours = new List<MonoBehaviour>();

        public static bool logging = false;

        /// <summary>
        /// Builds one message for each registry. Log discards both messages unless logging is true.
        /// </summary>
        public static void Dump() {
            var message = string.Empty;

            message = "SingletonObject\n";

            foreach (var obj in objects) {
                message += " " + obj.GetType().FullName + "\n";
            }

            Log(message);

            message = "SingletonMonoBehaviours\n";

            foreach (var obj in monoBehaviours) {
                message += " " + obj.GetType().FullName + "\n";
            }

            Log(message);
        }

        private static void Log(string message) {
            if (logging) {
                Debug.logger.Log("SingletonManager", message);
            }
        }
    }

    /// <summary>
    /// T is the derived type itself, so each subclass gets its own static instance field.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> {
        protected static T instance;

        public static T Instance {
            get {
                // Unity's overloaded == also treats a destroyed object as null, so an instance
                // destroyed elsewhere is recreated here.
                if (instance == null) {
                    var type = typeof(T);
                    GameObject go = new GameObject();
                    go.name = type.Name + "(singleton)";
                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                    SingletonManager.monoBehaviours.Add(instance);
                }

                return instance;
            }
            private set { instance = value; }
        }

        public static T I {
            get { return SingletonMonoBehaviour<T>.Instance; }
        }

        protected virtual void Awake() {
        }

        public virtual void OnDestroy() {
            if (SingletonManager.monoBehaviours.Contains(instance)) {
                SingletonManager.monoBehaviours.Remove(instance);
            }

            instance = null;
        }

        /// <summary>
        /// Unregisters the instance, then schedules its GameObject to be destroyed after t seconds.
        /// The field is cleared at once, so a read during that delay creates a new instance.
        /// </summary>
        protected void DestroyImpl(float t = 0.0f) {
            if (SingletonManager.monoBehaviours.Contains(instance)) {
                SingletonManager.monoBehaviours.Remove(instance);
            }

            Destroy(instance.gameObject, t);
            instance = null;
        }

        /// <summary>
        /// The new keyword hides the inherited static Destroy for this name. Nothing happens when
        /// no instance exists.
        /// </summary>
        public static new void Destroy(float t = 0.0f) {
            if (instance != null) {
                instance.DestroyImpl(t);
                instance = null;
            }
        }
    }
}
