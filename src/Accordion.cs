/*
 * Builds a screen-wide row of equal-width white plates that share one 1x1 texture, then fades all
 * of them together. Initialize must run before UpdatePlate. Each UpdatePlate call lowers the fade
 * factor of every entry in the alpha table and removes entries that reach zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Accordion
{
	private GameObject baseObject;
    private List<RawImage> plates;
    private Dictionary<int, float[]> alphas;

	public Accordion()
	{
	}

    public void Initialize(int plateCount, float fadeTime)
	{
		baseObject = new GameObject("Accordion", 
			typeof(RectTransform));
		RectTransform rt = baseObject.GetComponent<RectTransform>();
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;

        // Rounding up keeps the row from falling short of the screen: 1001 pixels over 4 plates
        // gives 251 each.
        float width = Mathf.Ceil((float)Screen.width/plateCount);
        float height = Screen.height;

		Texture2D texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, Color.white);
		texture.Apply();

        plates = new List<RawImage>(plateCount);
        alphas = new Dictionary<int, float[]>(plateCount);

        for (int i = 0; i < plateCount; i++)
		{
			GameObject plate = new GameObject("plate" + i,
				typeof(RectTransform),
				typeof(RawImage));

			RectTransform r = plate.GetComponent<RectTransform>();
			r.SetParent(rt);
			r.sizeDelta = new Vector2(width, height);
            // Centres the row on the parent's origin: with 4 plates 250 wide, x is -375, -125, 125
            // and 375.
            r.localPosition = new Vector3(width * i - width * (plateCount - 1) / 2, 0.0f, 0.0f);

			RawImage img = plate.GetComponent<RawImage>();
			img.texture = texture;
			img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            plates.Add(img);

            // Index 0 scales the alpha and index 1 is the fade factor that UpdatePlate lowers.
            alphas.Add(i, new float[]{1, 1});
		}
	}

    public void UpdatePlate()
    {
        List<int> finished = new List<int>();
        foreach (KeyValuePair<int, float[]> pair in alphas)
        {
            pair.Value[1] -= 0.1f;
            plates[pair.Key].color = new Color(1f, 1f, 1f, pair.Value[0] * pair.Value[1]);
            if (pair.Value[1] <= 0.0f)
            {
                finished.Add(pair.Key);
            }
        }
        // Removal waits until after the foreach because changing a Dictionary while enumerating it
        // throws.
        foreach (int key in finished)
        {
            alphas.Remove(key);
        }
    }
}
