/*
 * Value converters that decide whether parts of a chat message are shown: the avatar, timestamp,
 * author name, suggestions and delivery-state icon. Each one receives the bound message or state
 * as the value and the message template as the ConverterParameter. Most of them compare the
 * message with the one just before it in SfChat.Messages, so that a run of messages from one
 * author shows these details only once. Several of them also change Grid rows, columns and spans
 * on the template while converting, so converting has layout side effects.
 */
using System;
using System.Linq;
using System.ComponentModel.Design;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Converter to manage the visibility of incoming messageAvatarView based on various conditions.
    /// </summary>
    internal class AvatarViewVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Returns true only when incoming avatars are enabled, the message does not continue a run
        /// by the same author, and its author has an Avatar or a non-empty Name. The view's layout
        /// may be changed along the way.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var messageView = parameter as BaseMessageTemplate;
                SfChat? chat;
                // The assignment inside the condition captures the template's chat, so the rest of
                // the method works on that SfChat.
                if (messageView != null && (chat = messageView.Chat) != null)
                {
                    ITextMessage? message = value as ITextMessage;

                    if (chat.ShowIncomingMessageAvatar && chat.Messages != null)
                    {
                        // Index 0 means there is no earlier message. Otherwise the message before
                        // it is compared: a message at index 3 is compared with index 2. If
                        // IndexOf returns -1, Max clamps the index to 0 and the first message is
                        // used.
                        int indexOfMessage = chat.Messages.IndexOf(message);
                        int index = indexOfMessage == 0 ? 0 : Math.Max(0, indexOfMessage - 1);
                        var previousMessage = indexOfMessage == 0 ? null : chat.Messages[index] as ITextMessage;
                        // A second consecutive message by an equal author gets no avatar, so only
                        // the first of a run shows one.
                        if (previousMessage != null && previousMessage.Author != null && previousMessage.Author.Equals(message.Author))
                        {
                            message = null;
                            previousMessage = null;
                            return false;
                        }
                        // With no timestamp or author name rows in use, the inner avatar element
                        // is hidden and the avatar view spans rows 0 and 1, filling the space
                        // those rows would take.
                        if (!chat.ShowIncomingMessageTimestamp && !chat.ShowIncomingMessageAuthorName)
                        {
                            var messageAvatarView = messageView.avatar;
                            messageAvatarView.IsVisible = false;
                            Grid.SetRowSpan(messageView.IncomingMessageAvatarView, 2);
                            Grid.SetRow(messageView.IncomingMessageAvatarView, 0);
                        }
                        // A message whose author has neither an avatar image nor a name has
                        // nothing to show, so the avatar stays hidden.
                        var authoravatar = chat.ShowIncomingMessageAvatar && message != null && message.Author != null
                            && (message.Author.Avatar != null || !String.IsNullOrEmpty(message.Author.Name));
                        if (authoravatar)
                        {
                            message = null;
                            previousMessage = null;

                            return chat.ShowIncomingMessageAvatar;
                        }
                        else return false;

                    }
                    else
                    {
                        // Avatars are off or the chat has no message list, so the message content
                        // spans columns 0 and 1 and takes over the avatar's column.
                        var item = messageView.fullMessageView;
                        Grid.SetColumnSpan(item, 2);
                        Grid.SetColumn(item, 0);
                    }

                    message = null;

                    // Reached only when avatars are off or Messages is null, so this returns
                    // whatever the flag currently holds.
                    return chat.ShowIncomingMessageAvatar;
                }
            }

            return false;
        }

        /// <summary>
        /// The binding only flows from message to view; converting back always yields false.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
    /// <summary>
    /// Converter to manage the visibility of outgoing messageAvatarView based on various conditions.
    /// </summary>
    internal class OutgoingAvatarViewVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Mirrors the incoming avatar converter but reads the outgoing settings. Here the
        /// previous-message lookup runs without checking whether Messages is null.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var messageView = parameter as OutgoingMessageTemplate;
                SfChat? chat;
                if (messageView != null && (chat = messageView.Chat) != null)
                {
                    if (chat != null && chat.ShowOutgoingMessageAvatar)
                    {
                        ITextMessage? message = value as ITextMessage;
                        int indexOfMessage = chat.Messages.IndexOf(message);
                        int index = indexOfMessage == 0 ? 0: Math.Max(0, indexOfMessage - 1);
                        var previousMessage = indexOfMessage == 0 ? null : chat.Messages[index] as ITextMessage;
                        if (previousMessage != null && previousMessage.Author != null && previousMessage.Author.Equals(message.Author))
                        {
                            message = null;
                            previousMessage = null;
                            return false;
                        }

                        //WPF-81466-Avatar not Displayed in (row 1 column 0) when messageview height small
                        if (!chat.ShowOutgoingMessageAuthorName && !chat.ShowOutgoingMessageTimestamp)
                        {
                            Grid.SetRowSpan(messageView.OutgoingMessageAvatarView, 2);
                            Grid.SetRow(messageView.OutgoingMessageAvatarView, 0);
                        }
                        var authoravatar = chat.ShowOutgoingMessageAvatar && message != null && message.Author != null
                            && (message.Author.Avatar != null || !String.IsNullOrEmpty(message.Author.Name));
                        if (authoravatar)
                        {
                            message = null;
                            previousMessage = null;
                            return chat.ShowOutgoingMessageAvatar;
                        }
                        else return false;
                   }
                    else
                    {
                        // Outgoing avatars are off, so the message content spans two columns. Its
                        // column index is left unchanged, and the returned flag is boxed, possibly
                        // as null.
                        var item = messageView.fullMessageView;
                        Grid.SetColumnSpan(item, 2);
                        return chat?.ShowOutgoingMessageAvatar;
                    }
                }
            }


            return false;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
    /// <summary>
    /// Converter to manages the visibility of timestamp for both incoming and outgoing messages based on various conditions.
    /// </summary>
    internal class TimestampVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Decides timestamp visibility for both directions. The outgoing template is tried first,
        /// and the incoming branch runs only when the parameter is not an OutgoingMessageTemplate.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var messageView = parameter as OutgoingMessageTemplate;
                SfChat? chat;
                if (messageView != null)
                {
                    chat = messageView.Chat;
                    if (chat != null && chat.ShowOutgoingMessageTimestamp)
                    {
                        ITextMessage? message = value as ITextMessage;
                        int indexOfMessage = chat.Messages.IndexOf(message);
                        int index = indexOfMessage == 0 ? 0 : Math.Max(0, indexOfMessage - 1);
                        var previousMessage = indexOfMessage == 0 ? null : chat.Messages[index] as ITextMessage;
                        // The timestamp is hidden only when the author matches and both times
                        // format to the same text. With the format "hh:mm tt", 10:05:12 and
                        // 10:05:48 both give "10:05 AM", so the second is hidden, while 10:06:01
                        // would show.
                        if (previousMessage != null && previousMessage.Author != null && previousMessage.Author.Equals(message.Author) 
                            && previousMessage.DateTime.ToString(chat.OutgoingMessageTimestampFormat).Equals(message.DateTime.ToString(chat.OutgoingMessageTimestampFormat)))
                        {
                            chat = null;
                            message = null;
                            previousMessage = null;
                            return false;
                        }

                        message = null;
                        previousMessage = null;
                        messageView = null;

                        return chat.ShowOutgoingMessageTimestamp;
                    }
                    // Outgoing timestamps are turned off, or there is no chat, in which case the
                    // null-conditional returns null.
                    return chat?.ShowOutgoingMessageTimestamp;
                }
                {
                    var messageView2 = parameter as BaseMessageTemplate;
                    if (messageView2 != null)
                    {
                        chat = messageView2.Chat;
                        if (chat != null && chat.ShowIncomingMessageTimestamp)
                        {
                            ITextMessage? message2 = value as ITextMessage;
                            int indexOfMessage2 = chat.Messages.IndexOf(message2);
                            int index2 = indexOfMessage2 == 0 ? 0 : Math.Max(0, indexOfMessage2 - 1);
                            var previousMessage2 = indexOfMessage2 == 0 ? null : chat.Messages[index2] as ITextMessage;
                            // The incoming check uses IncomingMessageTimestampFormat, so the two
                            // directions can group by different precision.
                            if (previousMessage2 != null && previousMessage2.Author != null && previousMessage2.Author.Equals(message2.Author) 
                                && previousMessage2.DateTime.ToString(chat.IncomingMessageTimestampFormat).Equals(message2.DateTime.ToString(chat.IncomingMessageTimestampFormat)))
                            {
                                chat = null;
                                message2 = null;
                                previousMessage2 = null;
                                return false;
                            }

                            message2 = null;
                            previousMessage2 = null;
                            messageView2 = null;

                            return chat.ShowIncomingMessageTimestamp;
                        }
                        // Incoming timestamps are disabled or there is no chat. A null chat yields
                        // null rather than false.
                        return chat?.ShowIncomingMessageTimestamp;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// One-way only; converting back always yields false.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }

    /// <summary>
    /// Converter to determine the visibility of the author's name based on user authorship for outgoing and incoming messages.
    /// </summary>
    internal class AuthorNameVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Shows the author name for the first message in a run by the same author. Unlike the
        /// timestamp converter, it does not consider time, so a run of any length shows one name.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var messageView = parameter as OutgoingMessageTemplate;
                SfChat? chat;
                if (messageView != null)
                {
                    chat = messageView.Chat;
                    if (chat != null && chat.ShowOutgoingMessageAuthorName)
                    {
                        ITextMessage? message = value as ITextMessage;

                        int indexOfMessage = chat.Messages.IndexOf(message);
                        int index = indexOfMessage == 0 ? 0 : Math.Max(0, indexOfMessage - 1);
                        var previousMessage = indexOfMessage == 0 ? null : chat.Messages[index] as ITextMessage;
                        // Equal authors on consecutive messages hide the name on the later one,
                        // whatever their timestamps.
                        if (previousMessage != null && previousMessage.Author != null && previousMessage.Author.Equals(message.Author))
                        {
                            chat = null;
                            message = null;
                            previousMessage = null;
                            return false;
                        }

                        message = null;
                        previousMessage = null;
                        messageView = null;
                        return chat.ShowOutgoingMessageAuthorName;
                    }
                    // The flag is off or there is no chat; with no chat this returns null.
                    return chat?.ShowOutgoingMessageAuthorName;
                }
                {
                    var messageView2 = parameter as BaseMessageTemplate;
                    if (messageView2 != null)
                    {
                        chat = messageView2.Chat;
                        if (chat != null && chat.ShowIncomingMessageAuthorName)
                        {
                            ITextMessage? message2 = value as ITextMessage;
                            int indexOfMessage2 = chat.Messages.IndexOf(message2);
                            int index2 = indexOfMessage2 == 0 ? 0 : Math.Max(0, indexOfMessage2 - 1);
                            var previousMessage2 = indexOfMessage2 == 0 ? null : chat.Messages[index2] as ITextMessage;
                            // Same run check as the outgoing path, against the incoming settings.
                            if (previousMessage2 != null && previousMessage2.Author != null && previousMessage2.Author.Equals(message2.Author))
                            {
                                chat = null;
                                message2 = null;
                                previousMessage2 = null;
                                return false;
                            }

                            message2 = null;
                            previousMessage2 = null;
                            messageView2 = null;
                            return chat.ShowIncomingMessageAuthorName;
                        }
                        return chat?.ShowIncomingMessageAuthorName;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// One-way only; converting back always yields false.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }

    /// <summary>
    /// Shows the suggestion list when a message has suggestion items that have not been hidden
    /// after a selection. It also fits the suggestion area's orientation, columns and height to the
    /// template's layout.
    /// </summary>
    internal class SuggestionViewVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Returns false when the value is not an ITextMessage, the parameter is not a
        /// BaseMessageTemplate, suggestions were hidden after selection, or there are no items.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var message = value as ITextMessage;
                var baseView = parameter as BaseMessageTemplate;

                // WPF-81110-Chat messages overlap each other on scroll
                if (message != null && baseView != null 
                    && !message.IsSuggestionViewHiddenAfterSelection && message.Suggestions.Items.Count > 0)
                {
                    // The scroll direction follows the suggestions' orientation, so a horizontal
                    // list scrolls sideways and any other orientation scrolls vertically.
                    baseView.suggestionView.Orientation = message.Suggestions.Orientation == SuggestionsOrientation.Horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
                    
                    if (message.Suggestions.Orientation == SuggestionsOrientation.Horizontal)
                    {
                        // Each branch writes Grid values only when the span differs from the
                        // target, so repeated conversions of the same template leave an
                        // already-correct layout untouched.
                        if (baseView.Chat.ShowIncomingMessageAvatar && Grid.GetColumnSpan(baseView.suggestionItemView) != 2)
                        {
                            Grid.SetColumnSpan(baseView.suggestionItemView, 2);
                            Grid.SetColumn(baseView.suggestionItemView, 1);
                        }

                        // WPF-88889 Fixed horizontal suggestion view width considering messageView which is not there
                        else if (!baseView.Chat.ShowIncomingMessageAvatar && Grid.GetColumnSpan(baseView.suggestionItemView) != 3)
                        {
                            Grid.SetColumnSpan(baseView.suggestionItemView, 3);
                            Grid.SetColumn(baseView.suggestionItemView, 0);
                        }

                    }
                    else
                    {
                        // A vertical list with avatars shown occupies only column 1, the same
                        // width as the message content.
                        if (baseView.Chat.ShowIncomingMessageAvatar && Grid.GetColumnSpan(baseView.suggestionItemView) != 1)
                        {
                            Grid.SetColumn(baseView.suggestionItemView, 1);
                            Grid.SetColumnSpan(baseView.suggestionItemView, 1);
                        }
                        // WPF-88889 Fixed vertical suggestion view width considering messageView which is not there
                        else if (!baseView.Chat.ShowIncomingMessageAvatar && Grid.GetColumnSpan(baseView.suggestionItemView) != 2)
                        {
                            Grid.SetColumn(baseView.suggestionItemView, 0);
                            Grid.SetColumnSpan(baseView.suggestionItemView, 2);
                        }
                        // Vertical lists are capped at 190 units of height, so a long list scrolls
                        // inside its view instead of stretching the message row.
                        baseView.suggestionItemView.MaximumHeightRequest = 190;
                    }

                    message = null;
                    baseView = null;
                    return true;
                }
                else
                {
                    message = null;
                    baseView = null;
                    return false;
                }
            }
            else return false;
        }
        /// <summary>
        /// One-way only; converting back always yields false.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }


    /// <summary>
    /// Converter to update the message status and to assign tick icons.
    /// </summary>
    internal class MessageStatusToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Size given to every default tick glyph created by CreateFontImageSource.
        /// </summary>
        private const int FontImageSize = 18;
        /// <summary>
        /// Turns a DeliveryStates value into an icon for an outgoing message. A custom icon set on
        /// the chat is used when present; otherwise a font glyph in the style's color is built.
        /// While converting it also positions or collapses the icon's column.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter is OutgoingMessageTemplate messageView && messageView.Chat is SfChat chat)
            {
                // The icon sits in column 3 when the avatar view is visible or outgoing avatars
                // are off, and in column 2 when avatars are enabled but this message's avatar is
                // hidden.
                Grid.SetColumn(messageView.DeliveryStateIcon, messageView.OutgoingMessageAvatarView.IsVisible || !messageView.Chat.ShowOutgoingMessageAvatar ? 3 : 2);
                if (chat.ShowDeliveryState)
                {
                    // Before the icon is chosen, an earlier message by the current user that has
                    // the newest message's state is reset to None.
                    UpdateMessageStatuslogic(chat);
                    var style = chat.ChatStyle;
                    switch (value)
                    {
                        case DeliveryStates.Failed:
                            // The default icons are font glyphs from the MauiMaterialAssets
                            // family. Delivered and Read use the same glyph and differ only in
                            // color.
                            return chat.FailedIcon ?? CreateFontImageSource("\uE70E", style.MessageFailedIconColor);
                        case DeliveryStates.Sent:
                            return chat.SentIcon ?? CreateFontImageSource("\uE70C", style.MessageSentIconColor);
                        case DeliveryStates.Delivered:
                            return chat.DeliveredIcon ?? CreateFontImageSource("\uE7B0", style.MessageDeliveredIconColor);
                        case DeliveryStates.Read:
                            return chat.ReadIcon ?? CreateFontImageSource("\uE7B0", style.MessageReadIconColor);
                    }
                    // States not listed, such as None, get no image, which leaves that message
                    // without a tick.
                    return null;
                }
                else
                {
                    // Delivery state is hidden, so column 3 is collapsed to zero width. Either the
                    // avatar view or the message content then spans the freed space.
                    messageView.mainGrid.ColumnDefinitions[3].Width = new GridLength(0, GridUnitType.Absolute);
                    if (chat.ShowOutgoingMessageAvatar)
                    {
                        Grid.SetColumnSpan(messageView.OutgoingMessageAvatarView, 2);
                    }
                    else
                    {
                        Grid.SetColumnSpan(messageView.fullMessageView, 3);
                    }
                    messageView = null;
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a FontImageSource of the fixed icon size from a glyph string and a tint color.
        /// </summary>
        private static FontImageSource CreateFontImageSource(string glyph, Color color)
        {
            return new FontImageSource
            {
                Glyph = glyph,
                FontFamily = "MauiMaterialAssets",
                Size = FontImageSize,
                Color = color
            };
        }
        /// <summary>
        /// One-way only; converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Update the message status
        /// </summary>
        static void UpdateMessageStatuslogic(SfChat chat)
        {
            // Works on the chat's own message list and mutates an earlier message's DeliveryState
            // in place, so other bindings on that message are updated too.
            var messages = chat.Messages;
            int count = messages.Count;

            // Ensure there are enough messages to compare
            if (count < 2)
                return;

            // Get the last message (assumed to be the most recent)
            if (messages[messages.Count - 1] is not MessageBase lastMessage)
                return;

            // Walks backward from the second-to-last message and skips messages whose Author is
            // not the same object as CurrentUser under ==. For example, with states [Read, Sent,
            // Sent], the last is Sent, so index 1 is set to None and index 0 keeps Read.
            for (int i = count - 2; i >= 0; i--)
            {
                if (messages[i] is MessageBase compareMessage && 
                    compareMessage.Author == chat.CurrentUser)
                {
                    // If the delivery state matches, clear it once
                    if (compareMessage.DeliveryState == lastMessage.DeliveryState)
                    {
                        compareMessage.DeliveryState = DeliveryStates.None;
                        // Stops after the first match, so one call clears at most one message.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the orientation of the StackLayout passed as the parameter to match the message's
    /// suggestions. It returns the same value, because an assignment expression yields the assigned
    /// value.
    /// </summary>
    internal class SuggestionViewOrientationConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var message = value as ITextMessage;
                var suggestionView = parameter as StackLayout;

                if (suggestionView != null && message != null)
                {
                    return suggestionView.Orientation = message.Suggestions.Orientation == SuggestionsOrientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
                }
            }
            // Horizontal is the fallback when the value or parameter has the wrong type or is
            // null.
            return StackOrientation.Horizontal;
        }
        /// <summary>
        /// One-way only; converting back always yields Horizontal.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return StackOrientation.Horizontal;
        }
    }
}
