/*
 * Drives the download screen: a progress gauge and a done/total counter updated from download
 * progress events, and a localized tip that changes every ten seconds. The constructor fixes the
 * tip keys and the images taken from the ui/download bundle. Initialize resets the gauge and shows
 * a first tip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Net;

public class DownloadView : ViewBase
{
    Image progressBarGage;
    Text progressText;

    float intervalTime;
    int currentTipsId;

    private List<string> tipsIds;

    public DownloadView() : base()
    {
        var ids = new List<string>();
        ids.Add(Download.ID_TIPS1);
        ids.Add(Download.ID_TIPS2);
        ids.Add(Download.ID_TIPS3);
        ids.Add(Download.ID_TIPS4);
        ids.Add(Download.ID_TIPS5);
        ids.Add(Download.ID_TIPS6);
        ids.Add(Download.ID_TIPS7);
        this.tipsIds = ids;

        string DOWNLOAD = "ui/download";
        viewItems = new ViewItem[]
        {
            new ViewItem("Background", ViewAssetType.Image, DOWNLOAD, false),
            new ViewItem("LoadingTextImage", ViewAssetType.Image, DOWNLOAD, false),
            new ViewItem("Tips", ViewAssetType.Image, DOWNLOAD, false),
        };
    }

    public override void Initialize()
    {
        progressBarGage = Find("ProgressBarGage").GetComponent<Image>();
        progressBarGage.fillAmount = 0.0f;
        progressText = Find("ProgressText").GetComponent<Text>();
        progressText.text = string.Empty;

        ChangeTipText();
    }

    public void OnProgress(object obj, DownloadProgressEventArgs e)
    {
        progressBarGage.fillAmount = e.doneFileCount / e.totalFileCount;
        progressText.text = string.Format("{0} / {1}", e.doneFileCount, e.totalFileCount);
    }

    private void Update()
    {
        intervalTime += Time.deltaTime;
        // Time is summed on each call and reset after each change, so tips switch about every ten
        // seconds.
        if (10.0f <= intervalTime)
        {
            ChangeTipText();
            intervalTime = 0.0f;
        }
    }

    private void ChangeTipText()
    {
        int id = 0;
        do
        {
            // Random.Range with int bounds excludes 7, giving 0 to 6 for the seven keys; redrawing
            // on a match keeps the same tip from showing twice in a row.
            id = Random.Range(0, 7);
        } while (id == currentTipsId);
        currentTipsId = id;

        var text = Localization.GetText(tipsIds[id]);
        Find("TipsText").GetComponent<Text>().text = text;
    }
}
