/*
 * Debug screen whose buttons do the following: free unused assets, force a garbage collection, log
 * the name of each loaded asset bundle, dump the singleton registry with logging switched on, and
 * return to Home. During setup it also unloads the header and footer menu asset bundles.
 */
using CalbeTia;
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.UI;

public class DebugResourceController : ControllerBase<NullModel, NullView>
{

    public override void Initialize()
    {
        Find("ResourceUnload").GetComponent<Button>().onClick.AddListener(() =>
        {
            Resources.UnloadUnusedAssets();
        });
        Find("ExecGC").GetComponent<Button>().onClick.AddListener(() =>
        {
            System.GC.Collect();
        });
        Find("DumpAssetBundles").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Logs only the keys of the loaded bundle collection, one line per bundle.
            foreach (var data in CalbeTia.AssetBundleManager.LoadedAssetBundles)
            {
                Debug.logger.Log("DebugResource", "loaded asset bundle : " + data.Key);
            }
        });
        Find("DumpSingleton").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Logging is switched on before the dump and is left on afterwards.
            SingletonManager.logging = true;
            SingletonManager.Dump();
        });
        Find("BackButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            CalbeTia.SceneManager.LoadScene("Home", UnityEngine.SceneManagement.LoadSceneMode.Single);
        });

        // ヘッダ・フッターのアセットバンドルにはデフォルトで$01のフォントが参照されているため
        CalbeTia.AssetBundleManager.UnloadAssetBundle("ui/headermenu", true);
        CalbeTia.AssetBundleManager.UnloadAssetBundle("ui/footermenu", true);
    }
}
