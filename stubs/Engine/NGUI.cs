// Stand-in for NGUI, the UI toolkit: widgets keep what they are given; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 20;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;

	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour { }

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIPanel : MonoBehaviour
{
	// x, y: centre; z, w: width and height of the clipped view.
	public Vector4 baseClipRegion = new Vector4(0, 0, 300, 300);
}

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}
