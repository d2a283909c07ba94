using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Helpers
{
    /// <summary>
    /// The chat's own layout types. Each assigns an empty style keyed to itself, so implicit app styles that target the
    /// MAUI base type do not restyle the chat's inner views.
    /// </summary>
    public class SfGrid : Grid
    {
        public SfGrid() => Style = new Style(typeof(SfGrid));
    }

    public class SfStackLayout : StackLayout
    {
        public SfStackLayout() => Style = new Style(typeof(SfStackLayout));
    }

    public class SfLabel : Label
    {
        public SfLabel() => Style = new Style(typeof(SfLabel));
    }

    public class SfImage : Image
    {
        public SfImage() => Style = new Style(typeof(SfImage));
    }

    /// <summary>
    /// A border that reports taps on itself.
    /// </summary>
    public class SfBorder : Border
    {
        public SfBorder()
        {
            Style = new Style(typeof(SfBorder));
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Tapped?.Invoke(this, new TappedEventArgs(null))) });
        }

        /// <summary>
        /// Occurs when the border is tapped.
        /// </summary>
        public event EventHandler<TappedEventArgs>? Tapped;
    }

    /// <summary>
    /// A content view that passes the touches and taps it receives to <see cref="OnTouchInteraction"/> and
    /// <see cref="OnTapped"/>.
    /// </summary>
    public class GestureListenerExt : SfContentView, ITouchListener, ITapGestureListener
    {
        /// <summary>
        /// Gets or sets a value indicating whether a tap is acted on; when false, the next tap only sets it back.
        /// </summary>
        internal bool CanProcessTouch { get; set; } = true;

        /// <inheritdoc/>
        public void OnTouch(PointerEventArgs e) => OnTouchInteraction(e);

        /// <inheritdoc/>
        public void OnTap(TapEventArgs e) => OnTapped();

        internal virtual void OnTapped()
        {
        }

        internal virtual void OnTouchInteraction(PointerEventArgs e)
        {
        }
    }
}
