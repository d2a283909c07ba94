/*
 * Defines the item types the assist view shows besides plain text (cards, links, images and a
 * waiting placeholder), the cards and card buttons those items hold, a helper that replays
 * collection-change notifications as add, remove and reset callbacks, and a lookup of the view's
 * localized texts. Every item and card value is a bindable property, so the item templates can
 * bind to it and refresh when it changes. Each list-valued property gets a fresh
 * ObservableCollection for each instance through a default value creator.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Syncfusion.Maui.Core.Localization;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>An item that shows cards.</summary>
    public class AssistCardItem : AssistItem
    {
        /// <summary>
        /// The default value creator runs once per instance, so each card item starts with its own
        /// empty ObservableCollection rather than one list shared by all card items, and Cards is
        /// never null before it is set.
        /// </summary>
        public static readonly BindableProperty CardsProperty = BindableProperty.Create(nameof(Cards), typeof(IList<Card>), typeof(AssistCardItem), null, defaultValueCreator: b => new ObservableCollection<Card>());

        public IList<Card> Cards { get => (IList<Card>)GetValue(CardsProperty); set => SetValue(CardsProperty, value); }
    }

    /// <summary>An item that shows a link with its preview.</summary>
    public class AssistHyperlinkItem : AssistItem
    {
        /// <summary>
        /// Url stays a plain string here; it only becomes a Uri when a link part is tapped, and
        /// there an empty or non-absolute value opens nothing.
        /// </summary>
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(AssistHyperlinkItem), null);

        public string? Url { get => (string?)GetValue(UrlProperty); set => SetValue(UrlProperty, value); }
    }

    /// <summary>An item that shows an image.</summary>
    public class AssistImageItem : AssistItem
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(AssistImageItem), null);
        /// <summary>
        /// Size.Zero means no size was given: the image width and height converters treat a
        /// non-positive dimension as unset and return -1, so the picture takes its own size.
        /// </summary>
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(Size), typeof(AssistImageItem), Size.Zero);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(AssistImageItem), Aspect.AspectFit);

        public ImageSource? Source { get => (ImageSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Size Size { get => (Size)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
    }

    /// <summary>The placeholder shown while a response is awaited.</summary>
    public class AssistShimmerItem : AssistItem
    {
    }

    /// <summary>A card of an <see cref="AssistCardItem"/>.</summary>
    public class Card : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Card), null);
        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(Card), null);
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(Card), null);
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(Card), null);
        /// <summary>
        /// Same per-instance default as Cards: each card gets its own empty button list instead of
        /// sharing one.
        /// </summary>
        public static readonly BindableProperty ButtonsProperty = BindableProperty.Create(nameof(Buttons), typeof(IList<CardButton>), typeof(Card), null, defaultValueCreator: b => new ObservableCollection<CardButton>());

        public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string? Subtitle { get => (string?)GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
        public string? Description { get => (string?)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
        public ImageSource? Image { get => (ImageSource?)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }
        public IList<CardButton> Buttons { get => (IList<CardButton>)GetValue(ButtonsProperty); set => SetValue(ButtonsProperty, value); }
    }

    /// <summary>An action button of a card; its value is sent as a request when tapped.</summary>
    public class CardButton : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CardButton), null);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(CardButton), null);

        public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string? Value { get => (string?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    }

    /// <summary>Replays a collection change as adds, removes and resets.</summary>
    internal static class CollectionChangedExtensions
    {
        /// <summary>
        /// Calls <paramref name="add"/> (item, index, whether it is moved) for each new item, <paramref name="remove"/>
        /// (item, index) for each old item, and <paramref name="reset"/> for a reset.
        /// </summary>
        internal static void ApplyCollectionChanges(this NotifyCollectionChangedEventArgs e, Action<object, int, bool> add, Action<object, int> remove, Action reset)
        {
            // A reset carries no item lists, so it is handled on its own and nothing else is
            // replayed for it.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                reset();
                return;
            }

            // Old items are replayed before new ones, so for a Replace or a Move, which carry both
            // lists, the old entry is removed before its new one is added; an Add never reports
            // removals. Each index is the start index plus the item's offset, e.g. two items
            // removed from index 3 are reported at 3 and 4.
            if (e.OldItems != null && e.Action != NotifyCollectionChangedAction.Add)
                for (int i = 0; i < e.OldItems.Count; i++)
                    remove(e.OldItems[i]!, e.OldStartingIndex + i);
            // A negative NewStartingIndex (position not known) is passed as -1 for every new item
            // rather than offset. Example: two items added at index 5 arrive as (first, 5, false)
            // and (second, 6, false); for a Move the flag is true so the receiver can tell a moved
            // item from a new one.
            if (e.NewItems != null && e.Action != NotifyCollectionChangedAction.Remove)
                for (int i = 0; i < e.NewItems.Count; i++)
                    add(e.NewItems[i]!, e.NewStartingIndex < 0 ? -1 : e.NewStartingIndex + i, e.Action == NotifyCollectionChangedAction.Move);
        }
    }

    /// <summary>Gets the assist view's texts from the app's or its own resources; a text with no resource is its key.</summary>
    internal static class SfAIAssistViewResources
    {
        /// <summary>
        /// Looks the key up in the assist view's resource set; when the lookup gives null the key
        /// itself is returned, so a text with no translation is shown as its key.
        /// </summary>
        internal static string GetLocalizedString(string text)
        {
            return LocalizationResourceAccessor.GetString("Syncfusion.Maui.AIAssistView.Resources.SfAIAssistView", text) ?? text;
        }
    }
}
