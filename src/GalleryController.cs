/*
 * Shows a paged grid of six thumbnails for the gallery images named line by line in the
 * "gallery_01" text asset. An entry counts as open when character 1's steelId list contains its
 * name; locked ones get a mosaic material and ignore clicks. currentPage (1-based) and totalPage
 * decide both the arrow states and which six entries of steelList fill the slots, so the arrow
 * handlers change the page and then refresh both. Clicking an open thumbnail shows the full image
 * on Steel and unloads the header and footer scenes; clicking that image loads them back.
 */
using System.Collections.Generic;
using CalbeTia;
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using SM = UnityEngine.SceneManagement;

public class GalleryController : ControllerBase<GalleryModel, GalleryView> {
    /// <summary>
    /// name serves as both bundle suffix ("steel/" + name) and asset name; open marks an unlocked
    /// image.
    /// </summary>
    struct SteelInfo {
        public string name;
        public bool open;
    }

    private int currentPage;
    private int totalPage;
    private List<SteelInfo> steelList;
    private List<GameObject> thumbnailObjects;

    Button leftArrow;
    Button rightArrow;

    GameObject steelObject;

    public override void Initialize () {
        // Paired with ScreenHistory.Pop("Gallery") in OnBackButton, which returns the scene name
        // to go back to.
        SingletonObject<ScreenHistory>.I.Push("Gallery");

        leftArrow = Find("LeftArrow").GetComponent<Button>();
        rightArrow = Find("RightArrow").GetComponent<Button>();
        steelObject = Find("Steel");

        // Steel must already carry an EventTrigger, because this uses GetComponent rather than
        // AddComponent. A click anywhere on the full image hides it.
        var steelTrigger = steelObject.GetComponent<EventTrigger>();
        var entrySteelClick = new EventTrigger.Entry();
        entrySteelClick.eventID = EventTriggerType.PointerClick;
        entrySteelClick.callback.AddListener(HideSteel);
        steelTrigger.triggers.Add(entrySteelClick);

        var image = steelObject.GetComponent<Image>();
        image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        Find("BackButton").GetComponent<Button>().onClick.AddListener(OnBackButton);
        leftArrow.onClick.AddListener(OnLeftArrow);
        rightArrow.onClick.AddListener(OnRightArrow);

        steelObject.SetActive(false);

        // Passing name and i as parameters binds each button to its own slot index, since a lambda
        // using the loop's i directly would share one variable across iterations.
        var setButtonEventFunc = new System.Action<Button, string, int>((button, name, id) => {
            button.onClick.AddListener(() => OnThumbnailButton(name, id));
        });

        thumbnailObjects = new List<GameObject>();
        for (int i = 0; i < 6; i++)
        {
            var name = string.Format("Thumbnail0{0}", i + 1);
            thumbnailObjects.Add(Find(name));
            var button = thumbnailObjects[i].GetComponent<Button>();
            setButtonEventFunc(button, name, i);
        }

        steelList = new List<SteelInfo>();

        var textAssetGalleryInfo = AssetBundleManager.LoadAsset<TextAsset>(
               "data",
               "gallery_01");
        // Each line of gallery_01 is one entry. Empty lines, such as after a trailing newline, are
        // skipped.
        string[] assets = textAssetGalleryInfo.text.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
        // For example, 13 entries give ceil(13 / 6f) = 3 pages, and 0 entries give 0 pages, which
        // leaves both arrows disabled.
        totalPage = (int)System.Math.Ceiling(
            (assets.Length) / 6f);
        for (int i = 0; i < assets.Length; i++)
        {
            var steelInfo = new SteelInfo();

            // Trim removes spaces and a trailing '\r' from CRLF text, so the name matches the
            // bundle and the unlock list.
            steelInfo.name = assets[i].Trim();
            steelInfo.open = UserData.global.character[1].steelId.Contains(steelInfo.name);
            steelList.Add(steelInfo);
        }

        // This must follow the filling of steelList and totalPage, because both update calls read
        // them.
        currentPage = 1;
        UpdateArrowButton();
        UpdateThumbnail();

        SceneManager.LoadScene("HeaderMenu", false, SM.LoadSceneMode.Additive);
        SceneManager.LoadScene("FooterMenu", false, SM.LoadSceneMode.Additive);
    }

    /// <summary>
    /// Both arrows are reset, then enabled by range. For example, page 2 of 3 enables both, and
    /// page 3 of 3 enables only the left arrow.
    /// </summary>
    private void UpdateArrowButton()
    {
        leftArrow.interactable = false;
        rightArrow.interactable = false;
        if (currentPage > 1)
        {
            leftArrow.interactable = true;
        }
        if (currentPage < totalPage)
        {
            rightArrow.interactable = true;
        }
    }

    private void OnLeftArrow()
    {
        if (!leftArrow.interactable) return;

        currentPage--;
        UpdateArrowButton();
        UpdateThumbnail();
    }

    private void OnRightArrow()
    {
        if (!rightArrow.interactable) return;

        currentPage++;
        UpdateArrowButton();
        UpdateThumbnail();
    }

    private void UpdateThumbnail()
    {
        for (int i = 0; i < 6; i++)
        {
            // Page 2 maps slots 0 to 5 onto entries 6 to 11; slots past the list's end are hidden.
            int target = (currentPage - 1) * 6 + i;
            if (steelList.Count > target)
            {
                thumbnailObjects[i].SetActive(true);
                // The image child is named "Thumbnail1" plus the slot number, for example
                // "Thumbnail11" for slot 0.
                var child = thumbnailObjects[i].transform.Find("Thumbnail1" + (i + 1)).gameObject;
                var thumbnailImage = child.GetComponent<Image>();

                var mosaicMaterial = Resources.Load<Material>("MosaicMaterials");
                thumbnailImage.sprite = AssetBundleManager.LoadAsset<Sprite>(
                    "steel/" + steelList[target].name,
                    steelList[target].name);

                if (steelList[target].open)
                {
                    // Slots are reused across pages, so an open entry clears the mosaic material a
                    // locked entry may have left.
                    thumbnailImage.color = Color.white;
                    thumbnailImage.material = null;
                }
                else
                {
                    thumbnailImage.material = mosaicMaterial;
                }
            }
            else
            {
                thumbnailObjects[i].SetActive(false);
            }
        }
    }

    private void OnThumbnailButton(string name, int id)
    {
        // Uses the same index formula as UpdateThumbnail. A locked entry returns before any asset
        // is loaded.
        int target = (currentPage - 1) * 6 + id;
        if(steelList [target].open == false){ return; }
        Sprite sprite = AssetBundleManager.LoadAsset<Sprite> (
                      "steel/" + steelList [target].name,
                      steelList [target].name);
        
               
            steelObject.GetComponent<Image> ().sprite = sprite;
            steelObject.SetActive (true);

            // The header and footer stay unloaded while the full image shows; HideSteel loads them
            // back.
            SceneManager.UnloadScene ("HeaderMenu", false);
            SceneManager.UnloadScene ("FooterMenu", false);
    }

    private void HideSteel(BaseEventData e)
    {
        steelObject.SetActive(false);
        steelObject.GetComponent<Image>().sprite = null;

        SceneManager.LoadScene("HeaderMenu", false, SM.LoadSceneMode.Additive);
        SceneManager.LoadScene("FooterMenu", false, SM.LoadSceneMode.Additive);
    }

    private void OnBackButton()
    {
        SceneManager.LoadScene(ScreenHistory.Pop("Gallery"));
    }

    private void SetMaterial(int width, int height, int depth)
    {
        RenderTexture rt = RenderTexture.GetTemporary(width, height, depth);
    }
}
