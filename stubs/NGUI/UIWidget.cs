// Stands in for NGUI's UIWidget, UISprite, UILabel and UITexture: the fields the game sets; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>
	/// Empty in this stub; NGUI's UIWidget.MakePixelPerfect also rounds the local position to whole
	/// units.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	public float fillAmount = 1;

	public override void MakePixelPerfect()
	{
		if (atlas == null || string.IsNullOrEmpty(spriteName)) return;
		UISpriteData sp = atlas.GetSprite(spriteName);
		width = sp.width;
		height = sp.height;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}
