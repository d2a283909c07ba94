using System.Collections;
using System.Globalization;

namespace Syncfusion.Maui.AIAssistView.Helpers
{
    /// <summary>Base of the one-way converters of the item templates.</summary>
    internal abstract class OneWayConverter : IValueConverter
    {
        public abstract object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Shows the author name when the item's profile has one.</summary>
    internal class AuthorNameVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrEmpty((value as IAssistItem)?.Profile?.Name);
    }

    /// <summary>Shows the avatar when the item's profile has one.</summary>
    internal class AvatarViewVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as IAssistItem)?.Profile?.Avatar != null;
    }

    /// <summary>Shows a text view only when there is text.</summary>
    internal class TextMessageViewVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string ?? (value as IAssistItem)?.Text);
    }

    /// <summary>Shows the cards view when there are cards.</summary>
    internal class CardItemVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is ICollection { Count: > 0 };
    }

    /// <summary>Shows the error view when there is an error message; with the parameter "invert", the content view instead.</summary>
    internal class ErrorMessageVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => string.IsNullOrEmpty(value as string) == (parameter as string == "invert");
    }

    /// <summary>Shows the suggestion header when the item has header text and suggestions.</summary>
    internal class SuggestionHeaderVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is AssistItem item && !string.IsNullOrEmpty(item.SuggestionHeaderText) && item.Suggestion?.Items?.Count > 0;
    }

    /// <summary>Shows the suggestion view when the item has suggestions.</summary>
    internal class SuggestionViewVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as AssistItemSuggestion)?.Items?.Count > 0;
    }

    /// <summary>Lays out suggestions as the item's suggestion orientation says.</summary>
    internal class SuggestionViewOrientationConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as AssistItemSuggestion)?.Orientation == SuggestionsOrientation.Vertical ? StackOrientation.Vertical : StackOrientation.Horizontal;
    }

    /// <summary>Shows a suggestion's image when it has one.</summary>
    internal class SuggestionItemImageVisibilityConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as AssistSuggestion)?.ImageSource != null;
    }

    /// <summary>Width requested for an image item's picture: the item's Size, or -1 (size to the image).</summary>
    internal class ImageWidthConverter : OneWayConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Item(value, parameter) is { Size.Width: > 0 } item ? item.Size.Width : -1d;

        /// <summary>The image item: the value itself, or the binding context of the view given as parameter.</summary>
        protected static AssistImageItem? Item(object? value, object? parameter) => value as AssistImageItem ?? (parameter as BindableObject)?.BindingContext as AssistImageItem;
    }

    /// <summary>Height requested for an image item's picture: the item's Size, or -1.</summary>
    internal class ImageHeightConverter : ImageWidthConverter
    {
        public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Item(value, parameter) is { Size.Height: > 0 } item ? item.Size.Height : -1d;
    }

    /// <summary>Width of an image item's bubble, which wraps its picture.</summary>
    internal class ImageMessageWidthConverter : ImageWidthConverter
    {
    }
}
