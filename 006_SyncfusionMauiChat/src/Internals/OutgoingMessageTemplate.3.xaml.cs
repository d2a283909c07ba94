using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Internal control which is used to customize the outgoing message.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutgoingMessageTemplate : SfGrid
    {
        #region Fields

        private ContentView outgoingActualMessageView;

        #endregion

        #region Properties

        /// <summary>
        /// A non-null chat restyles the template through OnChatPropertyChanged.
        /// </summary>
        internal static readonly BindableProperty ChatProperty = BindableProperty.Create(nameof(Chat), typeof(SfChat), typeof(OutgoingMessageTemplate), null, BindingMode.OneWay, null, OnChatPropertyChanged);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OutgoingMessageTemplate"/> class.
        /// </summary>

        public OutgoingMessageTemplate()
        {
            // Creates the named elements that the message view setter and SetStyle use.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the value of the actual message view used in the cell.
        /// </summary>
        /// <value>
        /// The actual message view used in the cell. The default value is null.
        /// </value>
        public ContentView OutgoingActualMessageView
        {
            get => outgoingActualMessageView;
            set
            {
                outgoingActualMessageView = value;
                // The field only backs the getter; the border's Content is what is shown, so both
                // are set.
                outgoingActualMessageBorder.Content = value;
                OnPropertyChanged(nameof(OutgoingActualMessageView));
            }
        }

        #region Internal Properties

        internal SfChat Chat
        {
            get => (SfChat)GetValue(ChatProperty);
            set => SetValue(ChatProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies author, timestamp, avatar and delivery-state settings from Chat, which must be
        /// non-null.
        /// </summary>
        protected virtual void SetStyle()
        {
            OutgoingMessageAuthorView.SetStyle(Chat, authorNameLabel);
            OutgoingMessageTimestampView.SetStyle(Chat);
            // Read only when SetStyle runs; a later ShowDeliveryState change is not picked up
            // here.
            this.DeliveryStateIcon.IsVisible = Chat.ShowDeliveryState;
            OutgoingMessageAvatarView.SetStyle(Chat, outgoingAvatarIcon);
        }

        private static void OnChatPropertyChanged(BindableObject bindable, object? oldValue, object? newValue)
        {
            // A null chat skips restyling and keeps the previous styling.
            if (newValue != null)
            {
                if (bindable is OutgoingMessageTemplate outgoingTemplate)
                {
                    outgoingTemplate.SetStyle();
                }
            }
        }

        #endregion
    }
}
