using System.Globalization;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Turns a bool (or a message's IsMessageContentHiddenAfterSelection) into its opposite.
    /// </summary>
    internal class InverseBoolConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value switch
            {
                bool flag => !flag,
                IMessage message => !message.IsMessageContentHiddenAfterSelection,
                _ => true,
            };
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool flag ? !flag : false;
    }

    /// <summary>
    /// Shows a text view only when the message has text.
    /// </summary>
    internal class TextMessageViewVisibilityConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrEmpty((value as ITextMessage)?.Text);

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Shows a card's image only when it has one.
    /// </summary>
    internal class CardImageVisibilityConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is ImageSource;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Shows a card's subtitle only when it has one.
    /// </summary>
    internal class CardSubTitleVisibilityConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Gives the width requested for an image message's picture: the message's Size, or -1 (size to the image) when
    /// no width is given.
    /// </summary>
    internal class ImageWidthConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is IImageMessage { Size.Width: > 0 } message ? message.Size.Width : -1d;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Gives the height requested for an image message's picture: the message's Size, or -1 when no height is given.
    /// </summary>
    internal class ImageHeightConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is IImageMessage { Size.Height: > 0 } message ? message.Size.Height : -1d;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Gives the width of an image message's bubble, which wraps its picture.
    /// </summary>
    internal class ImageMessageWidthConverter : ImageWidthConverter
    {
    }

    /// <summary>
    /// Writes a message's time in the chat's incoming or outgoing timestamp format; the parameter is the timestamp view.
    /// </summary>
    internal class TimestampFormatConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not IMessage message)
                return null;
            bool outgoing = parameter is OutgoingMessageTimestampView;
            var chat = FindChat(parameter as Element);
            var format = chat is null
                ? (string)(outgoing ? SfChat.OutgoingMessageTimestampFormatProperty : SfChat.IncomingMessageTimestampFormatProperty).DefaultValue
                : outgoing ? chat.OutgoingMessageTimestampFormat : chat.IncomingMessageTimestampFormat;
            return message.DateTime.ToString(format, culture);
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();

        private static SfChat? FindChat(Element? element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is BaseMessageTemplate incoming && incoming.Chat != null)
                    return incoming.Chat;
                if (element is OutgoingMessageTemplate outgoing && outgoing.Chat != null)
                    return outgoing.Chat;
                if (element is SfChat chat)
                    return chat;
            }

            return null;
        }
    }

    /// <summary>
    /// Picks the icon of a picked date or time reply: a clock for times, a calendar for dates.
    /// </summary>
    internal class DateTimeInputMessageIconConverter : IValueConverter
    {
        /// <summary>Glyphs of the MauiMaterialAssets icon font.</summary>
        internal const string CalendarIcon = "\uE7A2", ClockIcon = "\uE7A3";

        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is ITimePickerMessage ? ClockIcon : CalendarIcon;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
