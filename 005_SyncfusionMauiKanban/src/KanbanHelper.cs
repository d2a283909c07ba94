namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Helpers shared by the board's views: card data, templates, flow direction, reflection and text.
    /// </summary>
    internal static class KanbanHelper
    {
        /// <summary>
        /// Gets the colour of a brush: a solid brush's colour, a gradient's first stop, transparent otherwise.
        /// </summary>
        internal static Color BrushToColorConverter(Brush? brush)
        {
            return brush switch
            {
                SolidColorBrush solid when solid.Color != null => solid.Color,
                GradientBrush gradient when gradient.GradientStops.Count > 0 => gradient.GradientStops[0].Color,
                _ => Colors.Transparent,
            };
        }

        /// <summary>
        /// Creates the view of a template (a view or a view cell) bound to <paramref name="bindingContext"/>.
        /// </summary>
        internal static View CreateTemplateView(DataTemplate template, object? bindingContext, bool isRTL)
        {
            var content = template.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View ?? new ContentView();
            view.BindingContext = bindingContext;
            view.FlowDirection = isRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            return view;
        }

        /// <summary>
        /// Gets the card model of an item: the item itself when it is a <see cref="KanbanModel"/>, else a model
        /// wrapping it.
        /// </summary>
        internal static KanbanModel? GetActualKanbanModel(object? item)
        {
            return item == null ? null : item as KanbanModel ?? new KanbanModel { Data = item };
        }

        /// <summary>
        /// Gets the item behind a card: the wrapped item of a model, else the card itself.
        /// </summary>
        internal static object? GetCardData(object? card)
        {
            return card is KanbanModel { Data: { } data } ? data : card;
        }

        /// <summary>
        /// Gets the direction an element actually flows in, following its parents when it matches them.
        /// </summary>
        internal static FlowDirection GetEffectiveFlowDirection(VisualElement element)
        {
            for (Element? current = element; current != null; current = current.Parent)
            {
                if (current is VisualElement visual && visual.FlowDirection != FlowDirection.MatchParent)
                    return visual.FlowDirection;
            }

            return FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Gets the flow direction for a view of the board.
        /// </summary>
        internal static FlowDirection GetFlowDirection(object? cardViewInfo)
        {
            return cardViewInfo is ICardViewInfo { IsRTL: true } ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Gets the public property <paramref name="propertyName"/> of a type, or null.
        /// </summary>
        internal static PropertyInfo? GetPropertyInfo([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] Type type, string propertyName)
        {
            return string.IsNullOrEmpty(propertyName) ? null : type.GetProperties().FirstOrDefault(p => p.Name == propertyName && p.GetIndexParameters().Length == 0);
        }

        /// <summary>
        /// Moves a settings element from its old parent to <paramref name="parent"/>.
        /// </summary>
        internal static void SetParent(Element? oldElement, Element? newElement, Element parent)
        {
            if (oldElement != null)
                oldElement.Parent = null;

            if (newElement != null)
                newElement.Parent = parent;
        }

        /// <summary>
        /// Shortens a text measured <paramref name="textWidth"/> wide to fit <paramref name="maxWidth"/>, ending it
        /// with "...". Example: "Development" (110 wide) in 60 keeps 6 - 3 = 3 characters: "Dev...".
        /// </summary>
        internal static string TruncateText(string text, double textWidth, double maxWidth)
        {
            if (string.IsNullOrEmpty(text) || textWidth <= maxWidth || textWidth <= 0)
                return text;

            var length = (int)(text.Length * Math.Max(0, maxWidth) / textWidth) - 3;
            return length > 0 ? text.Substring(0, length) + "..." : "...";
        }
    }
}
