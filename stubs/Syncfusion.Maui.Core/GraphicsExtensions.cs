// Stand-in for the control vendor's drawing helpers (Syncfusion.Maui.Graphics.Internals): ITextElement, text
// measuring and drawing on a canvas, and the accessibility nodes of drawn content.
namespace Syncfusion.Maui.Graphics.Internals;

/// <summary>The font and colour of drawn text.</summary>
public interface ITextElement
{
    Color TextColor { get; }
    double FontSize { get; }
    string FontFamily { get; }
    FontAttributes FontAttributes { get; }
}

/// <summary>An accessibility node for a drawn region.</summary>
public class SemanticsNode
{
    public int Id { get; set; }
    public Rect Bounds { get; set; }
    public string? Text { get; set; }
    public bool IsTouchEnabled { get; set; }
}

public static class StringExtensions
{
    /// <summary>
    /// The size of a single line of text. Without a platform text engine the width is estimated from the character
    /// count (an average glyph is about half the font size wide, a bold one a tenth more) and the height is one line.
    /// </summary>
    public static Size Measure(this string text, double fontSize, FontAttributes attributes = FontAttributes.None, string? fontFamily = null)
    {
        if (string.IsNullOrEmpty(text)) return Size.Zero;
        double glyph = fontSize * ((attributes & FontAttributes.Bold) != 0 ? 0.55 : 0.5);
        return new Size(text.Length * glyph, fontSize * 1.2);
    }
}

public static class CanvasExtensions
{
    /// <summary>Draws <paramref name="text"/> in <paramref name="rect"/> with the font and colour of <paramref name="textElement"/>.</summary>
    public static void DrawText(this ICanvas canvas, string text, Rect rect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ITextElement textElement)
    {
        canvas.FontColor = textElement.TextColor;
        canvas.FontSize = (float)textElement.FontSize;
        bool bold = (textElement.FontAttributes & FontAttributes.Bold) != 0;
        bool italic = (textElement.FontAttributes & FontAttributes.Italic) != 0;
        canvas.Font = new Microsoft.Maui.Graphics.Font(textElement.FontFamily, bold ? FontWeights.Bold : FontWeights.Normal, italic ? FontStyleType.Italic : FontStyleType.Normal);
        canvas.DrawString(text, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, horizontalAlignment, verticalAlignment);
    }
}
