using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Sliders;

namespace Syncfusion.Maui.ImageEditor
{
#nullable enable
    /// <summary>
    /// A toolbar item of the image editor whose value is set with a slider (stroke width, opacity, color ...).
    /// </summary>
    internal interface IImageEditorToolbarItem
    {
        /// <summary>Gets the label of the toolbar item the slider belongs to.</summary>
        string? SelectedText { get; }

        /// <summary>Gets or sets the color shown for the selected value (color sliders).</summary>
        Color SelectedTextColor { get; set; }

        /// <summary>Gets or sets the slider value.</summary>
        double? Value { get; set; }

        /// <summary>Gets the function that maps a color slider's value to its color.</summary>
        Func<double, Color>? ValueToColorFunction { get; }

        Brush? Stroke { get; }

        double? Min { get; }

        double? Max { get; }

        double? Interval { get; }

        Color? TickColor { get; }

        Color? ThumbColor { get; }

        double? ThumbSize { get; }

        Shadow? Shadow { get; }

        bool? ShowLabel { get; }
    }

    /// <summary>
    /// The expander icon of an expandable toolbar item: shown while the item's content is collapsed.
    /// </summary>
    internal interface ITappableView
    {
        bool IsVisible { get; set; }

        /// <summary>Drops the icon's state when its toolbar item goes away.</summary>
        void Clear();
    }

    /// <summary>
    /// A toolbar item that expands into a slider for an <see cref="IImageEditorToolbarItem"/>.
    /// </summary>
    internal class SliderToolBarItem : ContentView
    {
        /// <summary>Gets or sets the slider.</summary>
        internal SfSlider? Slider { get; set; }

        /// <summary>Gets or sets the view around the slider; its width follows the thumb while collapsed.</summary>
        internal View? SliderContainer { get; set; }

        /// <summary>Gets or sets whether the slider changes the fill (rather than the stroke).</summary>
        internal bool IsFillChanged { get; set; }

        /// <summary>Gets or sets the outline thickness of the slider's thumb.</summary>
        internal double StrokeThickness { get; set; }

        /// <summary>Gets or sets the toolbar item the slider edits.</summary>
        internal IImageEditorToolbarItem? Item { get; set; }
    }

    /// <summary>
    /// Element helpers of the image editor.
    /// </summary>
    internal static class ElementExtensions
    {
        /// <summary>
        /// Gets the position of <paramref name="view"/> among the children of <paramref name="parent"/>, or -1.
        /// </summary>
        internal static int IndexOf(this Element parent, View view)
        {
            return parent is Layout layout ? layout.IndexOf(view) : ((IVisualTreeElement)parent).GetVisualChildren().ToList().IndexOf(view);
        }
    }
}
