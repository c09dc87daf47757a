// Stand-in for the NGUI plug-in: widgets that keep their state (text, font size, colour, alpha,
// size, texture, sprite, value) and NGUITools.AddChild, which instantiates a prefab under a parent.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = prefab.transform.localPosition;
			go.layer = parent.layer;
		}
		go.transform.localScale = Vector3.one;
		return go;
	}
}

public class UIRect : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
}

public class UIBasicSprite : UIWidget { }

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
}

public class UIPanel : UIRect { }

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UIScrollBar : UIProgressBar { }

public class UISlider : UIProgressBar { }

public class UIScrollView : MonoBehaviour { }

public class UIButtonColor : MonoBehaviour { }

public class UIButton : UIButtonColor
{
	public Sprite normalSprite2D;
}

public class UI2DSpriteAnimation : MonoBehaviour { }
