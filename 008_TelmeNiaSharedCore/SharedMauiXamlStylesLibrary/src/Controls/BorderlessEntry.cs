namespace TelmeNia.Shared.Controls
{
    /// <summary>
    /// A text entry drawn without its own underline or frame; it sits inside a text input layout or a styled border,
    /// which draws the frame. Its look comes from the Style.Core.BorderlessEntry.* styles.
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}
