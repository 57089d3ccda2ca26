/*
 * Wires the shared confirmation dialog's Yes, No and OK buttons. Each button unloads the dialog
 * scene, and only Yes then runs the callback held statically on CommonDialogView.
 */
using CalbeTia;
using CalbeTia.Object;
using UnityEngine;

public class CommonDialogController : ControllerBase<NullModel, CommonDialogView>
{
    public override void Initialize()
    {
        Find("BtnConfirmYes").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnYes);
        Find("BtnConfirmNo").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnNo);
        Find("BtnConfirmOK").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnOK);
        view.SetUIActive();
    }

    /// <summary>YesNoダイアログのYesを押されたとき</summary>
    private void OnYes()
    {
        // The unload is requested before the Yes callback runs, so the callback runs while the
        // dialog scene is already being removed.
        SceneManager.UnloadScene("CommonDialog");

        CommonDialogView.callbackOnYes();
    }

    /// <summary>YesNoダイアログのNoを押されたとき</summary>
    private void OnNo()
    {
        SceneManager.UnloadScene("CommonDialog");
    }

    /// <summary>OKダイアログを押されたとき</summary>
    private void OnOK()
    {
        SceneManager.UnloadScene("CommonDialog");
    }
}
