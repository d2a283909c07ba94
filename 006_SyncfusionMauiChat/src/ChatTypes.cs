using System.Collections.ObjectModel;
using Syncfusion.Maui.Calendar;

namespace Syncfusion.Maui.Chat
{
    #region Enums

    /// <summary>How an author's avatar is shown.</summary>
    public enum AvatarViewType { Image, Initials }

    /// <summary>The outline of a message bubble.</summary>
    public enum MessageShape { RoundedRectangle, Rectangle, TearDrop }

    /// <summary>How suggestion items are laid out.</summary>
    public enum SuggestionsOrientation { Horizontal, Vertical }

    /// <summary>Where a suggestion was chosen: under a message (Inline) or above the input view (Default).</summary>
    public enum SuggestionType { Inline, Default }

    #endregion

    #region Interfaces

    /// <summary>Marks a message type whose look the chat styles.</summary>
    public interface IAppearanceProperties
    {
    }

    /// <summary>Marks a model that is a bindable object.</summary>
    public interface IBindableObject
    {
    }

    /// <summary>A message that shows cards.</summary>
    public interface ICardMessage : ITextMessage
    {
        IList<Card> Cards { get; }
    }

    /// <summary>A message that shows a calendar.</summary>
    public interface ICalendarMessage : ITextMessage
    {
    }

    /// <summary>Converts between the items of <see cref="SfChat.ItemsSource"/> and chat messages.</summary>
    public interface IChatMessageConverter
    {
        IMessage ConvertToChatMessage(object data, SfChat chat);

        object ConvertToData(object chatMessage, SfChat chat);
    }

    #endregion

    #region Models

    /// <summary>The suggestions of a message or of the chat.</summary>
    public class ChatSuggestions : BindableObject
    {
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IList<ISuggestion>), typeof(ChatSuggestions), null, defaultValueCreator: b => new ObservableCollection<ISuggestion>());
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(SuggestionsOrientation), typeof(ChatSuggestions), SuggestionsOrientation.Horizontal);

        public IList<ISuggestion> Items { get => (IList<ISuggestion>)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }

        public SuggestionsOrientation Orientation { get => (SuggestionsOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    /// <summary>A card shown in a card message.</summary>
    public class Card : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Card), null);
        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(Card), null);
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(Card), null);
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(Card), null);
        public static readonly BindableProperty ButtonsProperty = BindableProperty.Create(nameof(Buttons), typeof(IList<CardButton>), typeof(Card), null, defaultValueCreator: b => new ObservableCollection<CardButton>());

        public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string? Subtitle { get => (string?)GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
        public string? Description { get => (string?)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
        public ImageSource? Image { get => (ImageSource?)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }

        /// <summary>The action buttons of the card.</summary>
        public IList<CardButton> Buttons { get => (IList<CardButton>)GetValue(ButtonsProperty); set => SetValue(ButtonsProperty, value); }
    }

    /// <summary>An action button of a card; its value is sent when it is tapped.</summary>
    public class CardButton : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CardButton), null);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(CardButton), null);

        public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string? Value { get => (string?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    }

    /// <summary>A message that shows a calendar; the date picked is sent as the reply.</summary>
    public class CalendarMessage : TextMessage, ICalendarMessage
    {
        public static readonly BindableProperty DisplayModeProperty = BindableProperty.Create(nameof(DisplayMode), typeof(CalendarView), typeof(CalendarMessage), CalendarView.Month);

        public CalendarView DisplayMode { get => (CalendarView)GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }

        /// <summary>Gets or sets a value indicating whether this message is the reply picked in a calendar.</summary>
        internal bool IsCalendarInput { get; set; }
    }

    #endregion
}
