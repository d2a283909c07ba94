using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The PDF viewer; here only the part the comments panel uses: the document's annotations.
    /// </summary>
    public class SfPdfViewer : ContentView
    {
        /// <summary>Gets the annotations of the document.</summary>
        public ObservableCollection<Annotation> Annotations { get; } = new();

        /// <summary>Removes <paramref name="annotation"/> from the document.</summary>
        public void RemoveAnnotation(Annotation annotation)
        {
            Annotations.Remove(annotation);
        }
    }

    /// <summary>
    /// The viewer's default texts (Resources/SfPdfViewer.resx); the app's own resources take precedence.
    /// </summary>
    internal static class SfPdfViewerResources
    {
        const string BaseName = "Syncfusion.Maui.PdfViewer.Resources.SfPdfViewer";

        static SfPdfViewerResources()
        {
            Syncfusion.Maui.Core.Localization.LocalizationResourceAccessor.InitializeDefaultResource(BaseName, typeof(SfPdfViewer));
        }

        /// <summary>Gets the text for <paramref name="key"/>, or null when there is none.</summary>
        internal static string? GetLocalizedString(string key)
        {
            return Syncfusion.Maui.Core.Localization.LocalizationResourceAccessor.GetString(BaseName, key);
        }
    }

    /// <summary>
    /// Sets what screen readers say for a view.
    /// </summary>
    internal static class AccessibilityExtensions
    {
        /// <summary>Sets the description (<paramref name="name"/>) and hint of <paramref name="element"/>; empty values are left unset.</summary>
        internal static void SetAccessibility(this VisualElement element, string name, string hint)
        {
            if (!string.IsNullOrEmpty(name))
                SemanticProperties.SetDescription(element, name);
            if (!string.IsNullOrEmpty(hint))
                SemanticProperties.SetHint(element, hint);
        }
    }

    /// <summary>The border of the annotation edit menu.</summary>
    internal class CustomBorder : Border
    {
    }

    /// <summary>The text editor of the comments panel.</summary>
    internal class CustomizedEditor : Editor
    {
    }

    /// <summary>A button that shows a glyph of the "MauiMaterialAssets" icon font.</summary>
    internal class MaterialIconButton : Button
    {
    }

    /// <summary>
    /// The glyphs of the "MauiMaterialAssets" icon font used for the toolbar and the annotation types.
    /// </summary>
    internal static class ToolbarMaterialFontName
    {
        internal const string MoreOption = "\ue700";
        internal const string Rectangle = "\ue701";
        internal const string Circle = "\ue702";
        internal const string Signature = "\ue703";
        internal const string FreeText = "\ue704";
        internal const string Highlight = "\ue705";
        internal const string Ink = "\ue706";
        internal const string Arrow = "\ue707";
        internal const string Line = "\ue708";
        internal const string Cloud = "\ue709";
        internal const string Polygon = "\ue70a";
        internal const string Polyline = "\ue70b";
        internal const string Underline = "\ue70c";
        internal const string Squiggly = "\ue70d";
        internal const string Stamp = "\ue70e";
        internal const string StickyNoteIcons = "\ue70f";
        internal const string StrikeThrough = "\ue710";
    }
}
