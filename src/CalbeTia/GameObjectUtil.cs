/*
 * Finds GameObjects by name in one scene by checking each root and then its active descendants.
 * Find returns the first match, going through the roots in order and each root's children
 * depth-first, or null; Finds collects every match. The overloads taking a scene name look the
 * scene up with SceneManager.GetSceneByName and search it the same way.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalbeTia
{
    //---------------------------------------------------
    public class GameObjectUtil
    {
        public static GameObject Find(Scene scene, string objectName)
        {
            var roots = scene.GetRootGameObjects();
            foreach(var root in roots)
            {
                // rootを探す
                if(root.name == objectName)
                {
                    return root;
                }

                // 子以下を探す
                var children = root.GetComponentsInChildren<Transform>();
                // GetComponentsInChildren without includeInactive returns only active objects, so
                // inactive descendants are never matched; the root is still checked by name above,
                // whether active or not.
                foreach(var child in children)
                {
                    if(child.name == objectName)
                    {
                        return child.gameObject;
                    }
                }
            }    

            // みつからない
            return null;
        }

        public static GameObject Find(string sceneName, string objectName)
        {
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
            return Find(scene, objectName);
        }

        /// <summary>
        /// A matching root is added by the root check; the child scan, which includes the root,
        /// skips it.
        /// </summary>
        public static GameObject[] Finds(Scene scene, string objectName)
        {
            // Results come root by root, each root before its descendants; no match gives an empty
            // array, not null.
            List<GameObject> objects = new List<GameObject>();

            var roots = scene.GetRootGameObjects();
            foreach (var root in roots)
            {
                // rootを探す
                if (root.name == objectName)
                {
                    objects.Add(root);
                }

                // 子以下を探す
                var children = root.GetComponentsInChildren<Transform>();
                foreach (var child in children)
                {
                    if (child.name == objectName && child != root.transform)
                    {
                        objects.Add(child.gameObject);
                    }
                }
            }    

            return objects.ToArray();
        }

        public static GameObject[] Finds(string sceneName, string objectName)
        {
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
            return Finds(scene, objectName);
        }


    }

}
