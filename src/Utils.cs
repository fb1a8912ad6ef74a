using System;

/// <summary>
/// Small view helpers shared by the screens and card views.
/// </summary>
public static class Utils
{
    public delegate void VoidDelegate();

    public static void setSprite(UISprite sprite, string spriteName)
    {
        setSprite(sprite, spriteName, false);
    }

    /// <summary>
    /// A missing sprite widget is skipped; pixelPerfect also resizes it to the sprite's size.
    /// </summary>
    public static void setSprite(UISprite sprite, string spriteName, bool pixelPerfect)
    {
        if (sprite == null)
            return;
        sprite.spriteName = spriteName;
        if (pixelPerfect)
            sprite.MakePixelPerfect();
    }

    /// <summary>
    /// Whole seconds as minutes and seconds, e.g. 65.7 gives "1:05"; negative times show "0:00".
    /// </summary>
    public static string FormatTime(double seconds)
    {
        int total = (int)Math.Floor(Math.Max(0, seconds));
        return string.Format("{0}:{1:00}", total / 60, total % 60);
    }
}
