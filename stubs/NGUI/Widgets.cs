// Stands in for the NGUI toolkit: UI roots, rects, widgets (sprites, textures, labels), panels and NGUIText markup.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

// The top of an interface tree; Broadcast sends a message to every object under each enabled root.
public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> list = new List<UIRoot>();
    protected void OnEnable() => list.Add(this);
    protected void OnDisable() => list.Remove(this);

    public static void Broadcast(string funcName, object param)
    {
        foreach (var root in list.ToArray()) if (root) root.gameObject.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }
}

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
    // Nothing is drawn, so there is no cached geometry to rebuild.
    public virtual void Invalidate(bool includeChildren) { }
}

// Set by the panel that draws the widget; nothing is drawn here, so it stays unset.
public class UIDrawCall : MonoBehaviour
{
    public int renderQueue;
}

public class UIWidget : UIRect
{
    int mWidth = 100, mHeight = 100;
    [NonSerialized] public UIDrawCall drawCall;
    public Color color { get; set; } = Color.white;
    public int depth { get; set; }
    public Texture mainTexture { get; set; }
    public override float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
    public int width { get => mWidth; set => mWidth = Math.Max(2, value); }
    public int height { get => mHeight; set => mHeight = Math.Max(2, value); }
    public void SetDimensions(int w, int h) { mWidth = w; mHeight = h; }

    public void MakePixelPerfect()
    {
        var p = transform.localPosition;
        transform.localPosition = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
        var s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1);
    }
}

public class UIBasicSprite : UIWidget
{
    float mFillAmount = 1;
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite { }

public class UILabel : UIWidget
{
    public enum Overflow { ResizeFreely }
    string mText = "";
    public string text { get => mText; set => mText = value ?? ""; }
    public int maxLineCount { get; set; }
    public Overflow overflowMethod { get; set; }
}

public class UIPanel : UIRect
{
    float mAlpha = 1;
    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
    public int depth { get; set; }
    // Centre x, y and size z, w of the clipped area, in the panel's own space.
    public Vector4 baseClipRegion { get; set; }
    public Vector2 clipOffset { get; set; }
    public Vector4 finalClipRegion => new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);

    public void SetRect(float x, float y, float width, float height)
    {
        int w = Math.Max(2, ((int)Math.Floor(width + 0.5f) >> 1) << 1), h = Math.Max(2, ((int)Math.Floor(height + 0.5f) >> 1) << 1);
        baseClipRegion = new Vector4((float)Math.Floor(x + 0.5f), (float)Math.Floor(y + 0.5f), w, h);
    }
}

public static class NGUIText
{
    static readonly Regex symbol = new Regex(@"\[(-|[bisuc]|/[bisuc]|sub|sup|/sub|/sup|/url|url=[^\]]*|[0-9a-fA-F]{2}|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})\]");

    public static string EncodeColor(Color c) =>
        ((int)Math.Round(c.r * 255)).ToString("X2") + ((int)Math.Round(c.g * 255)).ToString("X2") + ((int)Math.Round(c.b * 255)).ToString("X2");

    public static Color ParseColor(string text, int offset = 0)
    {
        int Hex(int i) => Convert.ToInt32(text.Substring(offset + i, 2), 16);
        return new Color(Hex(0) / 255f, Hex(2) / 255f, Hex(4) / 255f);
    }

    // Removes colour and style markup such as [ff0000], [-], [b] or [url=...].
    public static string StripSymbols(string text) => text == null ? null : symbol.Replace(text, "");
}
