namespace TelmeNia.Shared.SQLite
{
    /// <summary>
    /// A colour offered in a colour picker: its display name and the chip colour.
    /// </summary>
    public class ColorPickerElement
    {
        public string Name { get; set; } = string.Empty;
        public Color ChipColor { get; set; } = Colors.Transparent;
    }
}
