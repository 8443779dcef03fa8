using UnityEngine;

/// <summary>
/// Lines the active children up side by side, spacing apart, centred on this object.
/// </summary>
public class AlignTools : MonoBehaviour
{
	public float spacing = 40f;

	public void SetAllign()
	{
		int count = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
				count++;
		}
		int placed = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
				child.localPosition = new Vector3((placed++ - (count - 1) / 2f) * spacing, child.localPosition.y, child.localPosition.z);
		}
	}
}

public static class ImageLoader
{
	// Fetching the picture is the renderer's part: the texture keeps the url as its name.
	public static void DisplayImage(UITexture texture, string url)
	{
		texture.mainTexture = new Texture() { name = url };
	}
}
