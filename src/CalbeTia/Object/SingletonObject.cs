/*
 * Lazily creates one instance of T, even through a non-public parameterless constructor, and adds
 * it to SingletonManager.objects. Destroy unregisters the instance and clears the field, so the
 * next read creates another.
 */
using System;

namespace CalbeTia.Object {
    /// <summary>
    /// Lazily created singleton; the instance is listed in SingletonManager until Destroy.
    /// </summary>
    public class SingletonObject<T> where T : class, new() {

        protected static volatile T instance;
        static object _lock_object = new System.Object();

        public static T Instance {
            get {
                if (instance == null) {
                    lock (_lock_object) {
                        var type = typeof(T);
                        instance = Activator.CreateInstance(type, true) as T;
                        SingletonManager.objects.Add(instance);
                    }
                }

                return instance;
            }
        }

        public static T I {
            get { return Instance; }
        }

        public static void Destroy() {
            // Reading Instance here creates an instance when none exists; that instance is then
            // removed from the registry and cleared straight away.
            if (Instance != null) {
                if (SingletonManager.objects.Contains(instance)) {
                    SingletonManager.objects.Remove(instance);
                }

                instance = null;
            }
        }
    }
}
