/*
 * Shows a shared confirmation dialog scene additively over the current screen, either with only an
 * OK button or with yes and no buttons. The static Show methods store the text, the type and the
 * yes callback in static fields and then load the CommonDialog scene; the dialog's view instance
 * reads them from there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using UnityEngine.SceneManagement;

public class CommonDialogView : ViewBase
{
    Text text;
    GameObject btnConfirmYes;
    GameObject btnConfirmNo;
    GameObject btnConfirmOK;
    public enum DialogType
    {
        OK,
        YES_NO,
    }

    static string dialogText;
    public static System.Action callbackOnYes;
    static DialogType dialogType;

    public override void Initialize()
    {
        text = Find("TextConfirm").GetComponent<Text>();
        btnConfirmYes = Find("BtnConfirmYes");
        btnConfirmNo = Find("BtnConfirmNo");
        btnConfirmOK = Find("BtnConfirmOK");
        text.text = dialogText;
    }

    /// <summary>
    /// Hides the buttons that do not belong to the stored type; it uses the button fields, so it
    /// has to run after Initialize.
    /// </summary>
    public void SetUIActive()
    {
        switch (dialogType)
        {
            case DialogType.OK:
                btnConfirmYes.SetActive(false);
                btnConfirmNo.SetActive(false);
                break;
            case DialogType.YES_NO:
                btnConfirmOK.SetActive(false);
                break;
        }
    }

    public static void ShowOKDialog(string text)
    {
        dialogText = text;
        dialogType = DialogType.OK;
        CalbeTia.SceneManager.LoadScene("CommonDialog", false, LoadSceneMode.Additive);
    }

    public static void ShowYesNoDialog(string text, Action callbackOnYes)
    {
        dialogText = text;
        dialogType = DialogType.YES_NO;
        CommonDialogView.callbackOnYes = callbackOnYes;
        CalbeTia.SceneManager.LoadScene("CommonDialog", false, LoadSceneMode.Additive);
    }
}
