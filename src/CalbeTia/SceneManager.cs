/*
 * Wraps Unity scene loading with an optional screen fade and a start hook. LoadScene can cover the
 * screen with FadeManager and then loads the scene. A sceneLoaded handler unsubscribes itself,
 * reverses the fade if there was one, and starts a coroutine on the singleton instance. That
 * coroutine waits for the end of the frame and calls StartScene on the root object named
 * MainScript. The class also finds a scene's SceneMain, builds full-size colour overlays with an
 * optional click handler, and raises KeyUpEvent when the Android back key is released.
 */
using System;
using System.Collections;

using CalbeTia.Object;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using CalbeTia.UI;

namespace CalbeTia
{
    public class SceneManager : SingletonMonoBehaviour<SceneManager>
    {
        public static event EventHandler KeyUpEvent;

        /// <summary>
        /// Fades by default; the three-argument overload holds the logic.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneName, true, mode);
        }

        private static IEnumerator DoStartScene(Scene scene)
        {
            // Defers the search to the end of the frame. Only the first root named MainScript is
            // started, and if no root has that name nothing is started.
            yield return new WaitForEndOfFrame();
            GameObject[] roots = scene.GetRootGameObjects();
            for (int i = 0; i < roots.Length; i++)
            {
                if (roots[i].name == "MainScript")
                {
                    SceneMain sceneMain = roots[i].GetComponent<SceneMain>();
                    sceneMain.StartScene();
                    yield break;
                }
            }
        }

        private static void OnLoadSceneWithFade(Scene scene, LoadSceneMode mode)
        {
            // Unsubscribing first makes the handler one-shot, so later scene loads do not run it
            // again.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLoadSceneWithFade;
            FadeManager.Reverse((s2, e2) =>
            {
                // StartCoroutine is an instance method, so the static handler runs the coroutine
                // on the singleton.
                SceneManager.Instance.StartCoroutine(DoStartScene(scene));
            });
        }

        private static void OnLoadSceneWithoutFade(Scene scene, LoadSceneMode mode)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLoadSceneWithoutFade;
            SceneManager.Instance.StartCoroutine(DoStartScene(scene));
        }

        public static void LoadScene(string sceneName, bool fade, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (fade)
            {
                FadeManager.FadeIn(0.3f, (sender, e) =>
                {
                    // Subscribing and loading inside the fade callback delays the load until the
                    // screen is covered.
                    UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLoadSceneWithFade;
                    UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode);
                });
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLoadSceneWithoutFade;
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode);
            }
        }

        public static void UnloadScene(string sceneName, bool fade = true)
        {
            if (fade)
            {
                // The fade is reversed right after the asynchronous unload is requested, without
                // waiting for the unload to finish.
                FadeManager.FadeIn(0.3f, (sender, e) =>
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
                    FadeManager.Reverse(null);
                });
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
            }
        }

        public static SceneMain GetSceneMain(string name)
        {
            // Only scenes that are currently loaded are found; an unknown name gives an invalid
            // scene and a null result.
            Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(name);
            if (!scene.IsValid())
            {
                return null;
            }

            GameObject[] roots = scene.GetRootGameObjects();
            foreach (GameObject root in roots)
            {
                // Searches each root and its descendants in root order and returns the first
                // match.
                SceneMain sceneMain = root.GetComponentInChildren<SceneMain>();
                if (sceneMain != null)
                    return sceneMain;
            }

            return null;
        }

        public static GameObject CreateLayerScreen(string name, RectTransform parent, Color color, UnityAction<BaseEventData> handler = null)
        {
            // create GameObjcet.
            GameObject obj = new GameObject(name,
                typeof(RectTransform),
                typeof(CanvasRenderer),
                typeof(Image),
                typeof(EventTrigger));

            RectTransform rt = obj.GetComponent<RectTransform>();
            // Anchors from zero to one with a zero sizeDelta make the overlay fill the parent. The
            // scale is reset because SetParent keeps the world scale.
            rt.SetParent(parent);
            rt.anchorMax = Vector2.one;
            rt.anchorMin = Vector2.zero;
            rt.sizeDelta = Vector2.zero;
            rt.localPosition = Vector2.zero;
            rt.localScale = Vector3.one;

            Image img = obj.GetComponent<Image>();
            img.color = color;
            // With no sprite, the Image draws a solid block of colour that also receives pointer
            // events over whatever lies beneath it.
            img.sprite = null;

            if (handler != null)
            {
                EventTrigger et = obj.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerClick;
                entry.callback.AddListener(handler);
                et.triggers.Add(entry);
            }

            return obj;
        }

        #region MonoBehaviour Callbacks

        private void Update()
        {
            // On Android, Escape is the back key. The event fires once per key release, with this
            // component as the sender.
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
                {
                    if(KeyUpEvent != null)
                        KeyUpEvent(this, new EventArgs());
                }
            }
        }

        #endregion

    }
}
