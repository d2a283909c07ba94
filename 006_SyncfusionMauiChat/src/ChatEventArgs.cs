/*
 * Event-data classes for the chat's events. Each one carries the message involved. Values with
 * internal setters are filled in by the chat. Public settable flags (Handled, Cancel,
 * HideAfterSelection, CancelSendMessage) are written back by a handler, and the raising code can
 * read them once the handler returns. Gesture and swipe data share abstract bases whose primary
 * constructors take the message and either the touch position or the swipe direction, so the
 * derived classes add only their own values. The alias makes SwipeDirection mean the list view's
 * swipe direction everywhere in this file.
 */
using SwipeDirection = Syncfusion.Maui.ListView.SwipeDirection;

namespace Syncfusion.Maui.Chat
{
    /// <summary>Data of <see cref="SfChat.SendMessage"/>; set Handled to add the message yourself.</summary>
    public class SendMessageEventArgs : EventArgs
    {
        public IMessage? Message { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>Data of <see cref="SfChat.SuggestionItemSelected"/>.</summary>
    public class SuggestionItemSelectedEventArgs : EventArgs
    {
        public IMessage? Message { get; internal set; }
        public SuggestionType SuggestionType { get; internal set; }
        public object? SelectedItem { get; internal set; }
        /// <summary>
        /// Unlike the three values above, this flag and the next have public setters, so a handler
        /// can answer the selection through them.
        /// </summary>
        public bool HideAfterSelection { get; set; }
        public bool CancelSendMessage { get; set; }
    }

    /// <summary>Data of <see cref="SfChat.ImageTapped"/>.</summary>
    public class ImageTappedEventArgs : EventArgs
    {
        public IImageMessage? Message { get; internal set; }
    }

    /// <summary>Data of <see cref="SfChat.CardTapped"/>; set Handled to skip the default send.</summary>
    public class CardTappedEventArgs : EventArgs
    {
        public ICardMessage? Message { get; internal set; }
        public Card? Card { get; internal set; }
        public CardButton? Action { get; internal set; }
        public bool Handled { get; set; }
    }

    /// <summary>Data of <see cref="SfChat.Scrolled"/>.</summary>
    public class ChatScrolledEventArgs(double scrollX, double scrollY) : EventArgs
    {
        /// <summary>
        /// Fixed when the object is built. The two reached flags below stay false unless the chat
        /// sets them afterwards.
        /// </summary>
        public double ScrollX { get; } = scrollX;
        public double ScrollY { get; } = scrollY;
        public bool IsBottomReached { get; internal set; }
        public bool IsTopReached { get; internal set; }
    }

    /// <summary>Base of the message gesture event data: the message and where it was touched.</summary>
    public abstract class MessageGestureEventArgs(IMessage message, Point position) : EventArgs
    {
        /// <summary>
        /// Never null here, unlike the swipe data, whose message is nullable.
        /// </summary>
        public IMessage Message { get; } = message;
        public Point Position { get; } = position;
    }

    /// <summary>
    /// The three gesture classes add nothing to the base. Only their type tells a handler which
    /// gesture happened.
    /// </summary>
    public class MessageTappedEventArgs(IMessage message, Point position) : MessageGestureEventArgs(message, position);

    public class MessageDoubleTappedEventArgs(IMessage message, Point position) : MessageGestureEventArgs(message, position);

    public class MessageLongPressedEventArgs(IMessage message, Point position) : MessageGestureEventArgs(message, position);

    /// <summary>Base of the swipe event data: the message and the swipe direction.</summary>
    public abstract class MessageSwipeEventArgs(IMessage? message, SwipeDirection direction) : EventArgs
    {
        public IMessage? Message { get; } = message;
        public SwipeDirection SwipeDirection { get; } = direction;
    }

    public class MessageSwipingEventArgs(IMessage? message, SwipeDirection direction) : MessageSwipeEventArgs(message, direction)
    {
        /// <summary>
        /// Set by the chat; a handler can only read it. Handled is the handler's reply.
        /// </summary>
        public double SwipeOffSet { get; internal set; }
        public bool Handled { get; set; }
    }

    public class MessageSwipeStartedEventArgs(IMessage? message, SwipeDirection direction) : MessageSwipeEventArgs(message, direction)
    {
        /// <summary>
        /// A handler sets this to refuse the swipe before it goes on.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class MessageSwipeEndedEventArgs(IMessage? message, SwipeDirection direction) : MessageSwipeEventArgs(message, direction)
    {
        public double SwipeOffSet { get; internal set; }
    }
}
