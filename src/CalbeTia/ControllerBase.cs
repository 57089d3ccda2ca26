/*
 * Base for a controller that ties a scene to a model and a view and cleans up when that scene
 * unloads. The constructor subscribes to SceneManager.sceneUnloaded. When the unloaded scene's
 * name equals the runtime class name with "Controller" removed, the controller unsubscribes,
 * raises unloadHandler and unloads the asset bundles in relationAssetBundles. InitializeInternal
 * fills that list from the view; until it runs, the list stays null and no bundle is unloaded.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalbeTia
{
    //-----------------------------------------------------
    public class ControllerBase<T1, T2> where T1 : ModelBase where T2 : ViewBase
    {
        /// <summary>
        /// Bundles unloaded when the controlled scene unloads; null means none.
        /// </summary>
        public string[] relationAssetBundles;

        public event EventHandler unloadHandler;

        /// <summary>
        /// Subscribes to scene unloads; the three-argument constructor runs this one too.
        /// </summary>
        public ControllerBase()
        {
            // シーンの破棄イベント検知
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += UnloadScene;
        }

        public ControllerBase(UnityEngine.SceneManagement.Scene scene, T1 model, T2 view) : this()
        {
            this.scene = scene;
            this.model = model;
            this.view = view;
        }

        public void InitializeInternal()
        {
            // Needs view to be set first, as the three-argument constructor does.
            relationAssetBundles = new string[] { view.assetBundleName };
        }

        public virtual void Initialize()
        {
        }

        public virtual void Start()
        {
        }

        public UnityEngine.SceneManagement.Scene scene { get; set; }

        public T1 model { get; set; }

        public T2 view { get; set; }

        public GameObject Find(string objectName)
        {
            return GameObjectUtil.Find(this.scene, objectName);
        }

        public void UnloadScene(UnityEngine.SceneManagement.Scene unloadScene)
        {
            // GetType gives the subclass, so for TitleController only a scene named Title passes;
            // other unloads leave the subscription in place.
            if(unloadScene.name != this.GetType().Name.Replace("Controller", string.Empty))
            {
                return;
            }
            // Unsubscribed before the handlers run, so the controller reacts to its scene's unload
            // only once.
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= UnloadScene;

            // イベント
            if (unloadHandler != null)
            {
                this.unloadHandler(this, new EventArgs());
            }

            // 終了時アセットバンドルアンロード
            this.UnloadAsset();
        }

        protected void UnloadAsset()
        {
            if (this.relationAssetBundles == null)
            {
                return;
            }
            foreach (var bundle in this.relationAssetBundles)
            {
                CalbeTia.AssetBundleManager.UnloadAssetBundle(bundle, true);
            }
        }
    }
}
