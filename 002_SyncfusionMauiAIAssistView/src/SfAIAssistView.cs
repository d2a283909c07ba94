using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.AIAssistView.Internals;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core.Localization;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Represents the Syncfusion  SfAIAssistView.
    /// </summary>
    public class SfAIAssistView : TemplatedView, IParentThemeElement
    {
        internal AssistViewChat AssistViewChat;
        /// <summary>
        /// A single placeholder instance used only in AssistItemsCollection, never in AssistItems.
        /// It marks a pending response.
        /// </summary>
        private readonly AssistShimmerItem shimmerItem;
        private AssistStyle assistStyle;
        internal RequestActionsView Popup = null;
        SfLabel? headerlabel = null;
        SfGrid? headerGrid = null;
        AssistViewChipGroup? suggestionsGroup = null;
        /// <summary>
        /// Created lazily. Set back to null whenever the buttons or their visibility change.
        /// </summary>
        SfPopup? actionButtonPopup = null;
        ContentView? headerView = null;

        /// <summary>
        /// Identifies the <see cref="AssistItems"/> bindable property.
        /// </summary>
        /// <value>
        /// <see cref="AssistItems"/> represents the collection of assist items that should be bound to this view.
        /// </value>
        public static readonly BindableProperty AssistItemsProperty =
            BindableProperty.Create(nameof(AssistItems), typeof(IList<IAssistItem>), typeof(SfAIAssistView), null, BindingMode.TwoWay, null, OnAssistItemsChanged);

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is an empty <see cref="IEnumerable"/>.
        /// </value>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfAIAssistView), null, BindingMode.Default, null, OnItemsSourceChanged);

        /// <summary>
        /// Identifies the <see cref="ItemsSourceConverter"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the converter for the items source.
        /// </value>
        public static readonly BindableProperty ItemsSourceConverterProperty =
            BindableProperty.Create(nameof(ItemsSourceConverter), typeof(IAssistItemConverter), typeof(SfAIAssistView), null, BindingMode.Default, null, OnItemsSourceConverterChanged);

        /// <summary>
        /// Identifies the <see cref="RequestItemTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the DataTemplate of the request message item.
        /// </value>
        public static readonly BindableProperty RequestItemTemplateProperty =
            BindableProperty.Create(nameof(RequestItemTemplate), typeof(DataTemplate), typeof(SfAIAssistView), null, BindingMode.Default, null, null);

        /// <summary>
        /// Identifies the <see cref="ResponseItemTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the DataTemplate of the response message item.
        /// </value>
        public static readonly BindableProperty ResponseItemTemplateProperty =
            BindableProperty.Create(nameof(ResponseItemTemplate), typeof(DataTemplate), typeof(SfAIAssistView), null, BindingMode.Default, null, null);

        /// <summary>
        /// Identifies the <see cref="RequestCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty RequestCommandProperty =
            BindableProperty.Create(nameof(RequestCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="SuggestionItemSelectedCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty SuggestionItemSelectedCommandProperty =
            BindableProperty.Create(nameof(SuggestionItemSelectedCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ItemCopyCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty ItemCopyCommandProperty =
            BindableProperty.Create(nameof(ItemCopyCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ItemRetryCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty ItemRetryCommandProperty =
            BindableProperty.Create(nameof(ItemRetryCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ItemRatingChangedCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty ItemRatingChangedCommandProperty =
            BindableProperty.Create(nameof(ItemRatingChangedCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ItemTappedCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ItemLongPressedCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty ItemLongPressedCommandProperty =
            BindableProperty.Create(nameof(ItemLongPressedCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ImageTappedCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty ImageTappedCommandProperty =
            BindableProperty.Create(nameof(ImageTappedCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="CardTappedCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty CardTappedCommandProperty =
            BindableProperty.Create(nameof(CardTappedCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="StopRespondingCommand"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty StopRespondingCommandProperty =
            BindableProperty.Create(nameof(StopRespondingCommand), typeof(ICommand), typeof(SfAIAssistView), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="HeaderTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// <see cref="HeaderTemplate"/> represents the DataTemplate of the header view of the chat.
        /// </value>
        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfAIAssistView), default(DataTemplate), propertyChanged: OnHeaderTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="ShowHeader"/> bindable property.
        /// </summary>
        /// <value>
        /// <see cref="ShowHeader"/> represents a Boolean value indicating whether the header view of the chat should be displayed.
        /// </value>
        public static readonly BindableProperty ShowHeaderProperty =
                BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(SfAIAssistView), false, propertyChanged: OnShowHeaderChanged);

        /// <summary>
        /// Identifies the <see cref="HeaderText"/> bindable property.
        /// </summary>
        /// <remarks>
        /// <see cref="HeaderText"/> represents the text displayed in the header view of the chat.
        /// </remarks>
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(SfAIAssistView), string.Empty, propertyChanged: OnHeaderTextChanged);

        /// <summary>
        /// Identifies the <see cref="EditorViewTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the DataTemplate for the input view editor.
        /// </value>
        public static readonly BindableProperty EditorViewTemplateProperty =
            BindableProperty.Create(nameof(EditorViewTemplate), typeof(DataTemplate), typeof(SfAIAssistView), default(DataTemplate), propertyChanged: OnEditorViewTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="InputText"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the string value of the input text.
        /// </value>
        public static readonly BindableProperty InputTextProperty =
            BindableProperty.Create(nameof(InputText), typeof(string), typeof(SfAIAssistView), string.Empty, BindingMode.TwoWay, propertyChanged: OnInputTextChanged);

        /// <summary>
        /// Identifies the <see cref="CurrentUser"/> bindable property.
        /// </summary>
        /// <remarks>
        /// <see cref="CurrentUser"/> represents the properties of request message item.
        /// </remarks>
        public static readonly BindableProperty CurrentUserProperty =
            BindableProperty.Create(nameof(CurrentUser), typeof(Profile), typeof(SfAIAssistView));

        /// <summary>
        /// Identifies the <see cref="EnableStopResponding"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is true.
        /// </value>
        public static readonly BindableProperty EnableStopRespondingProperty =
            BindableProperty.Create(nameof(EnableStopResponding), typeof(bool), typeof(SfAIAssistView), true);

        /// <summary>
        /// Identifies the <see cref="ShowResponseLoader"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is true.
        /// </value>
        public static readonly BindableProperty ShowResponseLoaderProperty =
                    BindableProperty.Create(nameof(ShowResponseLoader), typeof(bool), typeof(SfAIAssistView), true);

        /// <summary>
        /// Identifies the <see cref="ResponseSuggestionTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the DataTemplate of the suggestion chip for response item in the AIAssistview.
        /// </value>
        public static readonly BindableProperty ResponseSuggestionTemplateProperty =
            BindableProperty.Create(nameof(ResponseSuggestionTemplate), typeof(DataTemplate), typeof(SfAIAssistView));

        /// <summary>
        /// Identifies the <see cref="AllowTextSelection"/> bindable property.
        /// </summary>
        /// <value>
        /// <see cref="AllowTextSelection"/> represents a Boolean value indicating whether text selection in request and response item should be enabled.
        /// </value>
        public static readonly BindableProperty AllowTextSelectionProperty =
                   BindableProperty.Create(nameof(AllowTextSelection), typeof(bool), typeof(SfAIAssistView), false);

        /// <summary>
        /// Identifies the <see cref="Suggestions"/> bindable property.
        /// </summary>
        /// <remarks>
        /// <see cref="Suggestions"/> represents the collection of suggestions to be displayed in the AIAssistView.
        /// </remarks>
        public static readonly BindableProperty SuggestionsProperty =
            BindableProperty.Create(nameof(Suggestions), typeof(IList<ISuggestion>), typeof(SfAIAssistView), default(IList<ISuggestion>), propertyChanged: OnSuggestionsChanged);

        /// <summary>
        /// Identifies the <see cref="SuggestionTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the DataTemplate of the suggestion chip in the AIAssistview.
        /// </value>
        public static readonly BindableProperty SuggestionTemplateProperty =
                    BindableProperty.Create(nameof(SuggestionTemplate), typeof(DataTemplate), typeof(SfAIAssistView), default(DataTemplate), propertyChanged: OnSuggestionItemTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="RequestButtonTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the DataTemplate of the request button in the input view editor.
        /// </value>
        public static readonly BindableProperty RequestButtonTemplateProperty =
            BindableProperty.Create(nameof(RequestButtonTemplate), typeof(DataTemplate), typeof(SfAIAssistView), default(DataTemplate), propertyChanged: OnRequestButtonTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="RequestButtonIcon"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the Icon for the send button in the AIAssistView.
        /// </value>
        public static readonly BindableProperty RequestButtonIconProperty =
                BindableProperty.Create(nameof(RequestButtonIcon),
                    typeof(ImageSource), typeof(SfAIAssistView),
                    propertyChanging: null,
                    defaultValueCreator: (bindable) => CreateDefaultRequestIcon(bindable),
                    coerceValue: null,
                    defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StopRespondingText"/> bindable property.
        /// </summary>
        /// <remarks>
        /// <see cref="StopRespondingText"/> represents the text displayed in the stop view during response processes.
        /// </remarks>
        public static readonly BindableProperty StopRespondingTextProperty =
            BindableProperty.Create(nameof(StopRespondingText), typeof(string), typeof(SfAIAssistView), string.Empty, propertyChanged: OnStopResponsingTextChanged);

        /// <summary>
        /// Identifies the <see cref="StopRespondingTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// <see cref="StopRespondingTemplate"/> represents the DataTemplate of the stop view in the chat.
        /// </value>
        public static readonly BindableProperty StopRespondingTemplateProperty =
            BindableProperty.Create(nameof(StopRespondingTemplate), typeof(DataTemplate), typeof(SfAIAssistView), default(DataTemplate), propertyChanged: OnStopRespondingTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="EmptyView"/> bindable property.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        public static readonly BindableProperty EmptyViewProperty =
            BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(SfAIAssistView), default(object), propertyChanged: OnEmptyViewChanged);

        /// <summary>
        /// Identifies the <see cref="EmptyViewTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the DataTemplate for the empty view in the ListView.
        /// </value>
        public static readonly BindableProperty EmptyViewTemplateProperty =
            BindableProperty.Create(nameof(EmptyViewTemplate), typeof(DataTemplate), typeof(SfAIAssistView), default(DataTemplate));

        /// <summary>
        /// Identifies the <see cref="ShowActionButtons"/> bindable property.
        /// </summary>
        /// <value>
        /// <see cref="ShowActionButtons"/> represents a Boolean value indicating whether action buttons should be displayed.
        /// </value>
        public static readonly BindableProperty ShowActionButtonsProperty =
            BindableProperty.Create(nameof(ShowActionButtons), typeof(bool), typeof(SfAIAssistView), false, propertyChanged: OnShowActionButtonsChanged);

        /// <summary>
        /// Identifies the <see cref="ActionButtons"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents the collection of action buttons for input view.
        /// </value>
        public static readonly BindableProperty ActionButtonsProperty =
                    BindableProperty.Create(nameof(ActionButtons), typeof(ObservableCollection<ActionButton>), typeof(SfAIAssistView), default(ObservableCollection<ActionButton>), propertyChanged: OnActionButtonsChanged);

        /// <summary>
        /// Identifies the <see cref="ShowScrollToBottomButton"/> bindable property.
        /// </summary>
        /// <value>
        /// It represents a boolean value indicating whether the scroll to bottom button should be visible.
        /// </value>
        public static readonly BindableProperty ShowScrollToBottomButtonProperty =
            BindableProperty.Create(nameof(ShowScrollToBottomButton),
                typeof(bool), typeof(SfAIAssistView),
                false, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ScrollToBottomButtonTemplate"/> bindable property.
        /// </summary>
        /// <value>
        /// <see cref="ScrollToBottomButtonTemplate"/> represents the DataTemplate of the scroll to bottom button in the chat.
        /// </value>
        public static readonly BindableProperty ScrollToBottomButtonTemplateProperty =
                    BindableProperty.Create(nameof(ScrollToBottomButtonTemplate), typeof(DataTemplate), typeof(SfAIAssistView), null, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="EnableLiquidGlassEffect"/> bindable property.
        /// </summary>
        /// <remarks>
        /// <see cref="EnableLiquidGlassEffect"/> represents the effect of the scroll to bottom button visualization.
        ///  </remarks>
        public static readonly BindableProperty EnableLiquidGlassEffectProperty =
            BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfAIAssistView), false, BindingMode.OneWay, propertyChanged: OnEnableLiquidGlassEffectChanged);

        /// <summary>
        /// Identifies the <see cref="AssistItemsCollectionProperty"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AssistItemsCollectionProperty =
            BindableProperty.Create(nameof(AssistItemsCollection), typeof(IList<object>), typeof(SfAIAssistView), null, BindingMode.TwoWay, propertyChanged: OnAssistItemsChanged);

        /// <summary>
        /// Identifies the <see cref="EnableSuggestionHeaderShadowProperty"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty EnableSuggestionHeaderShadowProperty =
            BindableProperty.Create(nameof(EnableSuggestionHeaderShadow), typeof(bool), typeof(SfAIAssistView), false);

        /// <summary>
        /// Initializes a new instance of the <see cref="SfAIAssistView"/> class.
        /// </summary>
        public SfAIAssistView()
        {
            LicenseHelper.ValidateLicense(this);
            LocalizationResourceAccessor.InitializeDefaultResource("Syncfusion.Maui.AIAssistView.Resources.SfAIAssistView", typeof(SfAIAssistView));

            AssistStyle = new AssistStyle(this) { Parent = this };
            // Setting AssistItems raises OnAssistItemsChanged, but AssistViewChat is still null
            // here, so that handler returns before subscribing. The subscription below is the only
            // one made for this first collection. If the chat were created before this line, the
            // handler would subscribe as well and clear a still-null AssistItemsCollection.
            AssistItems = new ObservableCollection<IAssistItem>();
            AssistItemsCollection = new ObservableCollection<object>();
            if (AssistItems is INotifyCollectionChanged collectionChanged)
            {
                // This wiring has to stay here, before CreateAssistChat. The handler has no -=
                // guard, so moving it after the chat exists would subscribe twice and mirror every
                // item twice.
                collectionChanged.CollectionChanged += OnAssistItemsCollectionChanged;
            }

            // CreateAssistChat is virtual and called from this constructor. An override therefore
            // runs before any derived constructor body, and it sees only the fields and properties
            // set above.
            AssistViewChat = CreateAssistChat();
            AssistViewChat.SetMessages();
            AssistViewChat.SetStyle(AssistStyle);
            shimmerItem = new AssistShimmerItem();
            ControlTemplate = new ControlTemplate(() => new ContentView
            {
                Content = AssistViewChat,
            });
            // The background follows the style object, so theme or style changes update it without
            // reassigning the property.
            this.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>(nameof(AssistStyle.AIAssistViewBackground), (style) => style.AIAssistViewBackground, source: AssistStyle));

            AssistViewChat.InputView.SetStyle();
            ThemeElement.InitializeThemeResources(this, "SfAIAssistViewTheme");

            ActionButtons = new ObservableCollection<ActionButton>();
            Popup = new RequestActionsView();
        }

        /// <summary>
        /// Occurs when a new request message is added.
        /// </summary>
        public event EventHandler<RequestEventArgs> Request;

        /// <summary>
        /// Occurs when an item is tapped in the AIAssistView.
        /// </summary>
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>
        /// Occurs when an item is long pressed in the AIAssistView.
        /// </summary>
        public event EventHandler<ItemLongPressedEventArgs> ItemLongPressed;

        /// <summary>
        /// Occurs when the suggestion item is selected.
        /// </summary>
        public event EventHandler<SuggestionItemSelectedEventArgs> SuggestionItemSelected;

        /// <summary>
        /// Occurs when the image item is tapped in the AIAssistView.
        /// </summary>
        public event EventHandler<ImageTappedEventArgs> ImageTapped;

        /// <summary>
        /// Occurs when the card item is tapped in the AIAssistView.
        /// </summary>
        public event EventHandler<CardTappedEventArgs> CardTapped;

        /// <summary>
        /// Occurs when the stop responding item is clicked in the AIAssistView.
        /// </summary>
        public event EventHandler<EventArgs> StopResponding;

        /// <summary>
        /// Gets or sets the command that is executed when the new request message is added.
        /// </summary>
        public ICommand RequestCommand
        {
            get { return (ICommand)GetValue(RequestCommandProperty); }
            set { SetValue(RequestCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed when the suggestion item is selected.
        /// </summary>
        public ICommand SuggestionItemSelectedCommand
        {
            get { return (ICommand)GetValue(SuggestionItemSelectedCommandProperty); }
            set { SetValue(SuggestionItemSelectedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed when copying the item.
        /// </summary>
        public ICommand ItemCopyCommand
        {
            get { return (ICommand)GetValue(ItemCopyCommandProperty); }
            set { SetValue(ItemCopyCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed after the response has been retried by the user.
        /// </summary>
        public ICommand ItemRetryCommand
        {
            get { return (ICommand)GetValue(ItemRetryCommandProperty); }
            set { SetValue(ItemRetryCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed after the item's rating has been changed.
        /// </summary>
        public ICommand ItemRatingChangedCommand
        {
            get { return (ICommand)GetValue(ItemRatingChangedCommandProperty); }
            set { SetValue(ItemRatingChangedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed when the item is tapped.
        /// </summary>
        public ICommand ItemTappedCommand
        {
            get { return (ICommand)GetValue(ItemTappedCommandProperty); }
            set { SetValue(ItemTappedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed when the item is long pressed.
        /// </summary>
        public ICommand ItemLongPressedCommand
        {
            get { return (ICommand)GetValue(ItemLongPressedCommandProperty); }
            set { SetValue(ItemLongPressedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed when the image item is tapped.
        /// </summary>
        public ICommand ImageTappedCommand
        {
            get { return (ICommand)GetValue(ImageTappedCommandProperty); }
            set { SetValue(ImageTappedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed when the card item is tapped.
        /// </summary>
        public ICommand CardTappedCommand
        {
            get { return (ICommand)GetValue(CardTappedCommandProperty); }
            set { SetValue(CardTappedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that is executed when the stop responding item is clicked.
        /// </summary>
        public ICommand StopRespondingCommand
        {
            get { return (ICommand)GetValue(StopRespondingCommandProperty); }
            set { SetValue(StopRespondingCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection of AI assist items to be displayed in the AIAssistView.
        /// </summary>
        public IList<IAssistItem> AssistItems
        {
            get { return (IList<IAssistItem>)GetValue(AssistItemsProperty); }
            set { SetValue(AssistItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets an enumerable object as a data source for the AIAssistView.
        /// </summary>
        /// <value>
        /// The default value is an empty <see cref="IEnumerable"/>.
        /// </value>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the converter to be applied to the items source. 
        /// The converter transforms raw data into <see cref="IAssistItem"/> for display in the AIAssistView.
        /// </summary>
        public IAssistItemConverter ItemsSourceConverter
        {
            get { return (IAssistItemConverter)GetValue(ItemsSourceConverterProperty); }
            set { SetValue(ItemsSourceConverterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template for the request item.
        /// </summary>
        public DataTemplate RequestItemTemplate
        {
            get { return (DataTemplate)GetValue(RequestItemTemplateProperty); }
            set { SetValue(RequestItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template for the response item.
        /// </summary>
        public DataTemplate ResponseItemTemplate
        {
            get { return (DataTemplate)GetValue(ResponseItemTemplateProperty); }
            set { SetValue(ResponseItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template used for the header view of the AIAssistView.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the header view of the AIAssistview.
        /// </summary>
        public bool ShowHeader
        {
            get { return (bool)GetValue(ShowHeaderProperty); }
            set { SetValue(ShowHeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text displayed in the header.
        /// </summary>
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template for the input view editor in the AIAssistView.
        /// </summary>
        public DataTemplate? EditorViewTemplate
        {
            get { return (DataTemplate)GetValue(EditorViewTemplateProperty); }
            set { SetValue(EditorViewTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the input text in the input view editor.
        /// </summary>
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current User of the request message item.
        /// </summary>
        public Profile CurrentUser
        {
            get { return (Profile)GetValue(CurrentUserProperty); }
            set { SetValue(CurrentUserProperty, value); }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the stop responding view should be displayed.
        /// </summary>
        public bool EnableStopResponding
        {
            get { return (bool)GetValue(EnableStopRespondingProperty); }
            set { SetValue(EnableStopRespondingProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the loader should be displayed.
        /// </summary>
        public bool ShowResponseLoader
        {
            get { return (bool)GetValue(ShowResponseLoaderProperty); }
            set { SetValue(ShowResponseLoaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the suggestions to display in the AIAssistview.
        /// </summary>
        public IList<ISuggestion> Suggestions
        {
            get { return (IList<ISuggestion>)GetValue(SuggestionsProperty); }
            set { SetValue(SuggestionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> that defines the visual appearance of suggestion item in <see cref="SfAIAssistView"/>.
        /// </summary>
        /// <value>
        /// The default value is <c>null</c>.
        /// </value>
        /// <remarks>
        /// Use the <seealso cref="SuggestionTemplate"/> property to specify the <see cref="DataTemplate"/> for the suggestion item. This property provides a way to customize the appearance of suggestion items in <see cref="SfAIAssistView"/>.
        /// </remarks>
        public DataTemplate SuggestionTemplate
        {
            get { return (DataTemplate)GetValue(SuggestionTemplateProperty); }
            set { SetValue(SuggestionTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template for the response suggestion item.
        /// </summary>
        public DataTemplate ResponseSuggestionTemplate
        {
            get { return (DataTemplate)GetValue(ResponseSuggestionTemplateProperty); }
            set { SetValue(ResponseSuggestionTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text selection in request and response items should be enabled.
        /// </summary>
        public bool AllowTextSelection
        {
            get { return (bool)GetValue(AllowTextSelectionProperty); }
            set { SetValue(AllowTextSelectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the request button template of the input view editor in the AIAssistView.
        /// </summary>
        public DataTemplate? RequestButtonTemplate
        {
            get { return (DataTemplate)GetValue(RequestButtonTemplateProperty); }
            set { SetValue(RequestButtonTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon displayed on the request button in the AIAssistView.
        /// </summary>
        public ImageSource? RequestButtonIcon
        {
            get { return (ImageSource)GetValue(RequestButtonIconProperty); }
            set { SetValue(RequestButtonIconProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text displayed in the stop view.
        /// </summary>
        public string StopRespondingText
        {
            get { return (string)GetValue(StopRespondingTextProperty); }
            set { SetValue(StopRespondingTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template used on the stop view.
        /// </summary>
        public DataTemplate StopRespondingTemplate
        {
            get { return (DataTemplate)GetValue(StopRespondingTemplateProperty); }
            set { SetValue(StopRespondingTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets an object that represents the view to display when the ListView is loaded with an empty list item.
        /// </summary>
        public object EmptyView
        {
            get { return (object)GetValue(EmptyViewProperty); }
            set { SetValue(EmptyViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template used to display the empty view.
        /// </summary>
        public DataTemplate EmptyViewTemplate
        {
            get { return (DataTemplate)GetValue(EmptyViewTemplateProperty); }
            set { SetValue(EmptyViewTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable the action buttons.
        /// </summary>
        public bool ShowActionButtons
        {
            get { return (bool)GetValue(ShowActionButtonsProperty); }
            set { SetValue(ShowActionButtonsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the action buttons in the AIAssistview.
        /// </summary>
        public ObservableCollection<ActionButton> ActionButtons
        {
            get { return (ObservableCollection<ActionButton>)GetValue(ActionButtonsProperty); }
            set { SetValue(ActionButtonsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicatng whether scroll to bottom button should be visible.
        /// </summary>
        public bool ShowScrollToBottomButton
        {
            get { return (bool)GetValue(ShowScrollToBottomButtonProperty); }
            set { SetValue(ShowScrollToBottomButtonProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template of the scroll to bottom button.
        /// </summary>
        public DataTemplate? ScrollToBottomButtonTemplate
        {
            get { return (DataTemplate)GetValue(ScrollToBottomButtonTemplateProperty); }
            set { SetValue(ScrollToBottomButtonTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the liquid glass effect should be enabled for the scroll to bottom button.
        /// </summary>
        public bool EnableLiquidGlassEffect
        {
            get => (bool)GetValue(EnableLiquidGlassEffectProperty);
            set => SetValue(EnableLiquidGlassEffectProperty, value);
        }

        /// <summary>
        /// The list the chat displays: AssistItems in the same order, plus the shimmer at the end
        /// while a response is pending.
        /// </summary>
        internal IList<object> AssistItemsCollection
        {
            get { return (IList<object>)GetValue(AssistItemsCollectionProperty); }
            set { SetValue(AssistItemsCollectionProperty, value); }
        }

        //Get or sets a value indicating whether suggestion header should have shadow.
        internal bool EnableSuggestionHeaderShadow
        {
            get => (bool)GetValue(EnableSuggestionHeaderShadowProperty);
            set => SetValue(EnableSuggestionHeaderShadowProperty, value);
        }

        internal AssistStyle AssistStyle
        {
            get
            {
                return assistStyle;
            }
            set
            {
                this.assistStyle = value;
            }
        }

        ResourceDictionary? IParentThemeElement.GetThemeDictionary()
        {
            return null;
        }

        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// The text is copied to the clipboard even when no command is set or CanExecute is false.
        /// The command only adds to the copy; it cannot prevent it.
        /// </summary>
        internal void RaiseCopyCommand(IAssistItem item)
        {
            this.CopyToClipboard(item.Text!);
            if (ItemCopyCommand != null && ItemCopyCommand.CanExecute(item))
            {
                ItemCopyCommand.Execute(item);
            }
        }

        /// <summary>
        /// The shimmer is added only when the command will run, and it is added before Execute. A
        /// response item added during Execute then finds the shimmer and removes it through
        /// AddItem.
        /// </summary>
        internal void RaiseRetryCommand(IAssistItem item)
        {
            if (ItemRetryCommand != null && ItemRetryCommand.CanExecute(item))
            {
                AddShimmerItem();
                ItemRetryCommand.Execute(item);
            }
        }

        /// <summary>
        /// The command runs before IsLiked is written, so it sees the previous value on the item
        /// and the new value in the arguments. The write is skipped when the value is already
        /// equal.
        /// </summary>
        internal void RaiseRatingChangedCommand(IAssistItem item, bool isLiked)
        {
            ItemRatingChangedEventArgs itemRatingChangedEventArgs = new ItemRatingChangedEventArgs(item, isLiked);
            if (ItemRatingChangedCommand != null && ItemRatingChangedCommand.CanExecute(itemRatingChangedEventArgs))
            {
                ItemRatingChangedCommand.Execute(itemRatingChangedEventArgs);
            }

            if (item.IsLiked != isLiked)
            {
                item.IsLiked = isLiked;
            }
        }


        /// <summary>
        /// The explicit editor update is needed. When InputText already equals this text, setting
        /// it raises no change and OnInputTextChanged would not refresh the editor.
        /// </summary>
        internal void RaiseEditRequest(IAssistItem item)
        {
            var text = item.Text!;
            InputText = text;
            AssistViewChat.UpdateEditorText(text);
        }

        /// <summary>
        /// Null or empty text returns before any event or command, so listeners never receive an
        /// empty request. The command takes precedence over the event, and the event is raised only
        /// when the command is null or refuses CanExecute. If a command is set but refuses
        /// CanExecute and no Request handler exists, both inner branches are skipped and the
        /// request is not added.
        /// </summary>
        internal void RaiseRequestCommand(string? text)
        {
            if (this.AssistViewChat == null || string.IsNullOrEmpty(text))
            {
                return;
            }

            var item = new AssistItem()
            {
                IsRequested = true,
                Text = text,
                Profile = CurrentUser
            };

            // InputText is set to the request text before listeners run, so a handler reading
            // InputText sees the outgoing text.
            InputText = item.Text;

            if (RequestCommand != null || Request != null)
            {
                var eventArgs = new RequestEventArgs(item);
                if (RequestCommand != null && RequestCommand.CanExecute(eventArgs))
                {
                    RequestCommand.Execute(eventArgs);

                    // Handled hands the request to the listener. The item is not added and the
                    // editor keeps its text.
                    if (!eventArgs.Handled)
                    {
                        AddRequestItemAndClearEditor(item);
                    }
                }
                else if (Request != null)
                {
                    Request(this, eventArgs);
                    if (!eventArgs.Handled)
                    {
                        AddRequestItemAndClearEditor(item);
                    }
                }
            }
            else
            {
                AddRequestItemAndClearEditor(item);
            }
        }

        /// <summary>
        /// Only AssistSuggestion selections are acted on; any other object is ignored. Without a
        /// command or listener, the suggestion text is sent as a request. With one, the command
        /// takes precedence over the event.
        /// </summary>
        internal void RaiseSuggestionItemSelected(object? selectedItem, IAssistItem item)
        {
            if (selectedItem is AssistSuggestion suggestion && this.AssistViewChat != null)
            {
                if (SuggestionItemSelectedCommand != null || SuggestionItemSelected != null)
                {
                    var eventArgs = new SuggestionItemSelectedEventArgs(selectedItem, item, false);
                    if (SuggestionItemSelectedCommand != null && SuggestionItemSelectedCommand.CanExecute(eventArgs))
                    {
                        SuggestionItemSelectedCommand.Execute(eventArgs);
                    }
                    else
                    {
                        SuggestionItemSelected?.Invoke(this, eventArgs);
                    }
                    
                    // CancelRequest places the suggestion text in the editor for the user to edit
                    // instead of sending it.
                    if(eventArgs.CancelRequest)
                    {
                        this.AssistViewChat.UpdateEditorText(suggestion.Text);
                    }
                    else
                    {
                        this.RaiseRequestCommand(suggestion.Text);
                    }
                }
                else
                {
                    RaiseRequestCommand(suggestion.Text);
                }
            }
        }

        /// <summary>
        /// Unlike requests and card taps, both the command and the event run here, command first.
        /// dataItem must be an IAssistItem, because the cast throws for any other type. The same
        /// order and both-fire rule apply to the long-press, image-tap and stop handlers below.
        /// </summary>
        internal void RaiseItemTapped(object? dataItem, Point position)
        {        
            if (ItemTapped != null || ItemTappedCommand != null)
            {
                var eventArgs = new ItemTappedEventArgs((IAssistItem)dataItem!, position);
                if (ItemTappedCommand != null && ItemTappedCommand.CanExecute(eventArgs))
                {
                    ItemTappedCommand.Execute(eventArgs);
                }

                ItemTapped?.Invoke(this, eventArgs);
                eventArgs = null;
            }
        }


        internal void RaiseItemLongPressed(object? dataItem, Point position)
        {
            if (ItemLongPressed != null || ItemLongPressedCommand != null)
            {
                var eventArgs = new ItemLongPressedEventArgs((IAssistItem)dataItem!, position);
                if (ItemLongPressedCommand != null && ItemLongPressedCommand.CanExecute(eventArgs))
                {
                    ItemLongPressedCommand.Execute(eventArgs);
                }

                ItemLongPressed?.Invoke(this, eventArgs);
                eventArgs = null;
            }
        }

        internal void RaiseImageTapped(AssistImageItem imageItem)
        {
            if (ImageTapped != null || ImageTappedCommand != null)
            {
                var eventArgs = new ImageTappedEventArgs(imageItem);
                if (ImageTappedCommand != null && ImageTappedCommand.CanExecute(eventArgs))
                {
                    ImageTappedCommand.Execute(eventArgs);
                }

                ImageTapped?.Invoke(this, eventArgs);
                eventArgs = null;
            }
        }

        /// <summary>
        /// The arguments are built even with no listeners. The command takes precedence, and the
        /// event is raised only if the command is null or refuses CanExecute. Handled stops the
        /// automatic request.
        /// </summary>
        internal void RaiseCardTapped(AssistCardItem cardMessage, Card? selectedCard, CardButton? cardButton)
        {
            var eventArgs = new CardTappedEventArgs(selectedCard!, cardButton!, cardMessage);
            if (CardTappedCommand != null && CardTappedCommand.CanExecute(eventArgs))
            {
                CardTappedCommand.Execute(eventArgs);
            }
            else
            {
                this.CardTapped?.Invoke(this, eventArgs);
            }

            if (eventArgs.Handled)
            {
                return;
            }

            // The button value wins over the card title. With neither, the text stays empty and
            // RaiseRequestCommand sends nothing.
            var text = string.Empty;
            if (cardButton != null)
            {
                text = cardButton.Value;
            }
            else if (selectedCard != null)
            {
                text = selectedCard.Title;
            }

            RaiseRequestCommand(text);
        }

        /// <summary>
        /// The command receives null as its parameter. Stopping does not remove the shimmer here;
        /// that happens when a response item arrives or the items are reset.
        /// </summary>
        internal void RaiseStopResponding()
        {
            if (StopResponding != null || StopRespondingCommand != null)
            {
                if (StopRespondingCommand != null && StopRespondingCommand.CanExecute(null))
                {
                    StopRespondingCommand.Execute(null);
                }

                StopResponding?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// The shimmer and the stop view are toggled together. The Contains guard keeps the two in
        /// step and makes repeated calls harmless.
        /// </summary>
        internal void RemoveShimmerItem()
        {
            if (AssistItemsCollection.Contains(shimmerItem))
            {
                AssistItemsCollection.Remove(shimmerItem);
                AssistViewChat.ChangeStopRespondingViewVisibility(false);
            }
        }

        /// <summary>
        /// Unknown ids are ignored. "cancel" only clears the editor text and raises nothing.
        /// </summary>
        internal void OnActionViewTapped(string id, IAssistItem message)
        {
            switch (id)
            {
                case "copy":
                    this.RaiseCopyCommand(message);
                    break;
                case "retry":
                    this.RaiseRetryCommand(message);
                    break;
                case "like":
                    this.RaiseRatingChangedCommand(message, true);
                    break;
                case "dislike":
                    this.RaiseRatingChangedCommand(message, false);
                    break;
                case "edit":
                    this.RaiseEditRequest(message);
                    break;
                case "cancel":
                    AssistViewChat.InputView.ClearChatEditorText();
                    break;
            }
        }

        /// <summary>
        /// Maps changes of the bound data source into AssistItems through the converter. Those
        /// changes then reach the mirror through OnAssistItemsCollectionChanged.
        /// </summary>
        internal void OnDataSourceDisplayItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            e.ApplyCollectionChanges((item, index, _) => AddAssistItem(item, index),
                (item, index) => RemoveAssistItem(item),
                () => ClearAssistItems());
        }

        /// <summary>
        /// The popup is built lazily and only when at least one action button exists. An empty or
        /// null collection opens nothing.
        /// </summary>
        internal void ShowActionButtonIcons(ActionIconView view)
        {
            if (ActionButtons != null && ActionButtons.Count > 0)
            {
                this.InitializeActionButtonPopup();
                actionButtonPopup?.ShowRelativeToView(view, PopupRelativePosition.AlignTopLeft, 40, 0);
            }
        }

        /// <summary>
        /// Creates the <see cref="AssistViewChat"/> used by the <see cref="SfAIAssistView"/>.
        /// This method can be overridden to implement custom behavior or to replace the default instance.
        /// </summary>
        /// <returns>
        /// An instance of the <see cref="AssistViewChat"/> class.
        /// </returns>
        protected virtual AssistViewChat CreateAssistChat()
        {
            return new CustomAssistViewChat(this);
        }

        /// <summary>
        /// Runs through defaultValueCreator, so each control gets its own FontImageSource rather
        /// than sharing one default instance.
        /// </summary>
        static object CreateDefaultRequestIcon(BindableObject bindable)
        {
            var imageSource = new FontImageSource();
            imageSource.Glyph = "\xE784";
            imageSource.FontFamily = "MauiMaterialAssets.ttf#MauiMaterialAssets";
            imageSource.Size = 20;
            return imageSource;
        }

        /// <summary>
        /// Applied only while EnableStopResponding is true. A template whose content is not a View
        /// passes null, just as a null template does.
        /// </summary>
        static void OnStopRespondingTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var aiassistView = (SfAIAssistView)bindable;

            if (aiassistView != null && aiassistView.EnableStopResponding)
            {
                View? view = null;

                if (newValue is DataTemplate dataTemplate)
                {
                    var content = dataTemplate.CreateContent();
                    view = content as View;
                    if (view != null)
                    {
                        view.SetBinding(BindingContextProperty, BindingHelper.CreateBinding<SfAIAssistView, object?>("BindingContext", (view) => view.BindingContext, source: aiassistView));
                    }
                }

                aiassistView.AssistViewChat.UpdateStopRespondingView(view);
            }
        }
        /// <summary>
        /// Only View values get a binding to the control's BindingContext; other values are left as
        /// they are.
        /// </summary>
        static void OnEmptyViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            View bindableContent;

            if (view != null && view.AssistViewChat != null)
            {
                if (newValue != null && (bindableContent = newValue as View) != null)
                {
                    bindableContent.SetBinding(BindingContextProperty, BindingHelper.CreateBinding<SfAIAssistView, object>("BindingContext", (assistView) => assistView.BindingContext, source: view));
                }
            }
        }

        /// <summary>
        /// Dropping the popup on hide makes the next show rebuild it with the current buttons and
        /// style.
        /// </summary>
        static void OnShowActionButtonsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view != null && view.AssistViewChat != null)
            {
                view.AssistViewChat.InputView.ChangeActionButtonVisibility((bool)newValue);
                if (!((bool)newValue) && view.actionButtonPopup != null)
                {
                    view.actionButtonPopup = null;
                }
            }
        }

        /// <summary>
        /// The popup's chip group captures the ActionButtons collection when it is built. Replacing
        /// the collection therefore discards the popup, so the next show binds the new one.
        /// </summary>
        static void OnActionButtonsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view != null && view.actionButtonPopup != null)
            {
                view.actionButtonPopup = null;
            }
        }

        /// <summary>
        /// The template is only read when the header is built. While ShowHeader is false, a change
        /// is kept and used the next time the header is shown.
        /// </summary>
        static void OnHeaderTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view != null && view.AssistViewChat != null)
            {
                if (view.ShowHeader)
                {
                    DataTemplate defaultHeaderTemplate = new DataTemplate(view.InitializeHeaderGrid);
                    view.AssistViewChat!.UpdateHeaderTemplate(defaultHeaderTemplate);
                }
            }
        }

        /// <summary>
        /// Changes made before the chat has an editor are not pushed to it.
        /// </summary>
        static void OnInputTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view != null && view.AssistViewChat != null && view.AssistViewChat.Editor != null)
            {
                view.AssistViewChat.UpdateEditorText((string)newValue);
            }
        }

        /// <summary>
        /// Turning the header on installs the default header only when the chat has no header
        /// template yet. Turning it off removes the header template.
        /// </summary>
        static void OnShowHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view != null && view.AssistViewChat != null)
            {
                if ((bool)newValue)
                {
                    if (!view.AssistViewChat.HasHeaderTemplate())
                    {
                        DataTemplate defaultHeaderTemplate = new DataTemplate(view.InitializeHeaderGrid);
                        view.AssistViewChat!.UpdateHeaderTemplate(defaultHeaderTemplate);
                    }
                }
                else
                {
                    view.AssistViewChat!.UpdateHeaderTemplate(null);
                }
            }
        }

        static void OnHeaderTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sfAssistView = bindable as SfAIAssistView;
            sfAssistView?.SetHeaderText();
        }

        static void OnStopResponsingTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;

            if (view != null)
            {
                if (view.AssistViewChat != null)
                {
                    view.AssistViewChat.UpdateStopRespondingText((string)newValue);
                }
            }
        }

        static void OnEditorViewTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sfAssistView = bindable as SfAIAssistView;
            sfAssistView?.AssistViewChat.UpdateInputViewChildViews();
        }

        static void OnRequestButtonTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sfAssistView = bindable as SfAIAssistView;
            sfAssistView?.AssistViewChat.UpdateRequestButtonTemplate();
        }

        /// <summary>
        /// Both AssistItems and AssistItemsCollection route here. The rebuild always reads
        /// AssistItems, never newValue, so the mirror is rebuilt from AssistItems whichever
        /// property changed.
        /// </summary>
        static void OnAssistItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view == null || view.AssistViewChat == null)
            {
                return;
            }

            // Remove CollectionChanged handler from old AssistItems if it implements INotifyCollectionChanged
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= view.OnAssistItemsCollectionChanged;
                // Replacing the collection clears the mirror, including any shimmer. The rebuild
                // below does not add the shimmer back.
                view.AssistItemsCollection.Clear();
            }

            if (newValue != null)
            {
                // Attach CollectionChanged handler to new AssistItems if it implements INotifyCollectionChanged
                if (newValue is INotifyCollectionChanged newCollection)
                {
                    // Detaching first means a collection is never subscribed twice. A double
                    // subscription would insert each added item twice into the mirror.
                    newCollection.CollectionChanged -= view.OnAssistItemsCollectionChanged;
                    newCollection.CollectionChanged += view.OnAssistItemsCollectionChanged;
                }

                view.AssistItemsCollection.Clear();
                // A null new value leaves the mirror empty after the clear above. Otherwise every
                // existing item is copied in order, with no shimmer and no stop view.
                foreach (IAssistItem item in view.AssistItems)
                {
                    view.AssistItemsCollection.Add(item);
                }
            }
        }

        void OnAssistItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            e.ApplyCollectionChanges((obj, index, _) => AddItem(index, obj),
                (obj, index) => RemoveItem(obj),
                ResetItems);
        }

        /// <summary>
        /// Mirrors one AssistItems change into AssistItemsCollection and drives the loading
        /// placeholder. When the control is loaded, a request item appends the shimmer and any
        /// other item removes it. Items added before load are treated as existing history, so they
        /// never show a shimmer.
        /// </summary>
        void AddItem(int index, object item)
        {
            // The IAssistItem cards is already added before the control load
            // So we should not add shimmer
            if (base.IsLoaded)
            {
                if (item is IAssistItem assistItem)
                {
                    if (assistItem.IsRequested)
                    {
                        AddShimmerItem();
                    }
                    else
                    {
                        RemoveShimmerItem();
                    }
                }
            }

            // The shimmer is appended first and the item is then inserted at its AssistItems
            // index, so a trailing shimmer stays behind the new item. For example, with mirror [A,
            // B], request R arrives at index 2. The shimmer makes it [A, B, S], and the insert
            // gives [A, B, R, S]. A later response X at index 3 removes S first and ends as [A, B,
            // R, X].
            if (index > -1)
            {
                AssistItemsCollection.Insert(index, item);
            }
            else
            {
                AssistItemsCollection.Add(item);
            }
        }

        /// <summary>
        /// Removal is by reference, so a pending shimmer is left in place.
        /// </summary>
        void RemoveItem(object item)
        {
            AssistItemsCollection.Remove(item);
        }

        /// <summary>
        /// A reset also drops the shimmer, so the stop view is hidden to match.
        /// </summary>
        void ResetItems()
        {
            AssistItemsCollection.Clear();
            AssistViewChat.ChangeStopRespondingViewVisibility(false);
        }

        /// <summary>
        /// At most one shimmer exists because the single instance is only added when absent. It is
        /// appended at the end of the mirror, and the stop view is shown with it.
        /// </summary>
        void AddShimmerItem()
        {
            if (!AssistItemsCollection.Contains(shimmerItem))
            {
                AssistItemsCollection.Add(shimmerItem);
                AssistViewChat.ChangeStopRespondingViewVisibility(true);
            }
        }

        /// <summary>
        /// A null source clears AssistItems. Without a converter, a non-null source is not applied
        /// and AssistItems keeps its content until a converter is set.
        /// </summary>
        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view == null)
            {
                return;
            }

            var assistItems = view.AssistItems;
            var dataSource = view.AssistViewChat!.DataSource;
            if (newValue == null)
            {
                dataSource.Source = null;
                assistItems.Clear();
            }
            else if (view.ItemsSourceConverter != null)
            {
                var itemsSource = newValue as IEnumerable;
                dataSource.Source = itemsSource;
                view.ResetAssistItemsCollection(itemsSource!);
            }
        }

        /// <summary>
        /// Setting a converter after the source rebuilds AssistItems from that source. Clearing the
        /// converter leaves the current items untouched.
        /// </summary>
        static void OnItemsSourceConverterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                var view = bindable as SfAIAssistView;
                if (view != null && view.ItemsSource != null)
                {
                    view.ResetAssistItemsCollection(view.ItemsSource);
                }
            }
        }

        static void OnSuggestionsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view != null && view.ShowHeader)
            {
                view.CreateSuggestionView();
            }
        }

        static void OnSuggestionItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as SfAIAssistView;
            if (view != null && view.ShowHeader)
            {
                view.CreateSuggestionView();
            }
        }

        static void OnEnableLiquidGlassEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Without a converter, or for a null item, the change is dropped. Index -1 appends, and a
        /// converter result of null adds nothing.
        /// </summary>
        void AddAssistItem(object? item, int index)
        {
            var list = this.AssistItems;
            if (item != null && this.ItemsSourceConverter != null)
            {
                var assistItem = this.ItemsSourceConverter.ConvertToAssistItem(item, this);
                if (assistItem != null)
                {
                    if (index > -1)
                    {
                        list.Insert(index, assistItem);
                    }
                    else
                    {
                        list.Add(assistItem);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first item whose Data equals the removed object is removed. Every entry in
        /// AssistItems must be an AssistItem, or the foreach cast throws.
        /// </summary>
        void RemoveAssistItem(object? item)
        {
            if (item != null)
            {
                AssistItem removingitem = null!;
                foreach (AssistItem assistItem in AssistItems)
                {
                    if (assistItem != null && assistItem.Data != null && assistItem.Data.Equals(item))
                    {
                        removingitem = assistItem;
                        break;
                    }
                }

                if (removingitem != null)
                {
                    this.AssistItems.Remove(removingitem);
                }
            }
        }

        /// <summary>
        /// AssistItems is cleared only when the source is an IList that is now empty. A reset on a
        /// non-IList source, or on a list that still holds items, leaves AssistItems unchanged.
        /// </summary>
        void ClearAssistItems()
        {
            var listSource = AssistItems;
            if (ItemsSource is IList list && list.Count == 0 && listSource.Count != 0)
            {
                listSource.Clear();
            }
        }

        /// <summary>
        /// A full rebuild that needs both a source and a converter; otherwise AssistItems is left
        /// as it is. Data items the converter maps to null are skipped, so AssistItems can be
        /// shorter than the source.
        /// </summary>
        void ResetAssistItemsCollection(IEnumerable itemSource)
        {
            var assistItems = AssistItems;
            if (itemSource == null || ItemsSourceConverter == null)
            {
                return;
            }

            assistItems.Clear();
            foreach (var data in itemSource)
            {
                var assistItem = this.ItemsSourceConverter.ConvertToAssistItem(data, this);
                if (assistItem != null)
                {
                    assistItems.Add(assistItem);
                }
            }
        }

        /// <summary>
        /// Only three cases add anything. With no converter, the item goes straight into
        /// AssistItems, since an unconverted source is not applied. With an IList source and a
        /// converter, the converted data object is added to
        /// that source, not to AssistItems. A converter returning null, or a source that is not an
        /// IList, adds nothing. The editor is cleared in every case.
        /// </summary>
        void AddRequestItemAndClearEditor(AssistItem assistItem)
        {
            var list = this.AssistItems;
            if (ItemsSourceConverter == null)
            {
                list.Add(assistItem);
            }
            else if (ItemsSource is IList dataSource)
            {
                var data = ItemsSourceConverter.ConvertToData(assistItem, this);
                if (data != null)
                {
                    dataSource.Add(data);
                }
            }

            this.AssistViewChat.UpdateEditorText(string.Empty);
        }

        /// <summary>
        /// Row 0 holds the header view and row 1 the suggestions. The grid is created once and
        /// reused, and its header and suggestion content is refreshed on every call.
        /// </summary>
        View InitializeHeaderGrid()
        {
            if (headerGrid == null)
            {
                headerGrid = new SfGrid
                {
                    RowSpacing = 0,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition
                        {
                            Height = GridLength.Auto
                        },
                        new RowDefinition
                        {
                            Height = GridLength.Auto
                        }
                    }
                };
            }

            this.CreateHeaderView();
            this.CreateSuggestionView();

            return headerGrid;
        }

        void CreateHeaderView()
        {
            if (headerGrid == null)
            {
                return;
            }

            // The ContentView host is added to row 0 once. Later calls only swap its content, so
            // the header stays child 0 of the grid.
            if (headerView == null)
            {
                headerView = new ContentView();
                Grid.SetRow(headerView, 0);
                headerGrid.Add(headerView);
            }

            if (HeaderTemplate != null)
            {
                var dataTemplateContent = HeaderTemplate.CreateContent() as View;

                if (dataTemplateContent != null)
                {
                    // Template content inherits the control's BindingContext, not the chat's, so
                    // bindings in a custom header resolve against the page's data.
                    dataTemplateContent.SetBinding(BindingContextProperty, BindingHelper.CreateBinding<SfAIAssistView, object?>("BindingContext", (assistView) => assistView.BindingContext, source: this));
                    headerView.Content = dataTemplateContent;
                }
            }
            else
            {
                var defaultView = this.CreateDefaultHeaderView();
                headerView.Content = defaultView;
            }
        }

        View CreateDefaultHeaderView()
        {
            headerlabel = new SfLabel
            {
                CharacterSpacing = 0.25,
                LineHeight = 1.6
            };

            // The label must exist before this call, because SetHeaderText does nothing while the
            // label is null.
            SetHeaderText();
            var innerGrid = new SfGrid { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            innerGrid.Padding = new Thickness(0, 96, 0, 12);

            innerGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition
                {
                    Height = GridLength.Auto,
                }
            };
            headerlabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>(nameof(AssistStyle.HeaderTextColor), (style) => style.HeaderTextColor, source: AssistStyle));
            headerlabel.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<AssistStyle, string>(nameof(AssistStyle.HeaderFontFamily), (style) => style.HeaderFontFamily, source: AssistStyle));
            headerlabel.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<AssistStyle, FontAttributes>(nameof(AssistStyle.HeaderFontAttributes), (style) => style.HeaderFontAttributes, source: AssistStyle));
            headerlabel.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<AssistStyle, double>(nameof(AssistStyle.HeaderFontSize), (style) => style.HeaderFontSize, source: AssistStyle));
            innerGrid.Children.Add(headerlabel);

            return innerGrid;
        }

        /// <summary>
        /// Suggestions are built only after the header grid exists. They are therefore skipped
        /// while the header has never been shown, and built when it first is.
        /// </summary>
        void CreateSuggestionView()
        {
            if (headerGrid == null)
            {
                return;
            }

            if (Suggestions == null || Suggestions.Count == 0)
            {
                this.RemoveSuggestionsGroup();
                return;
            }
            else
            {
                if (suggestionsGroup == null)
                {
                    this.InitializeSuggestionsGroup();
                }

                this.UpdateSuggestionsTemplate();

                if (!headerGrid.Contains(suggestionsGroup))
                {
                    // Child 0 is the header view. Anything already at index 1 is removed, so row 1
                    // holds only this group.
                    if (headerGrid.Children.Count > 1)
                    {
                        headerGrid.Children.RemoveAt(1);
                    }
                    Grid.SetRow(suggestionsGroup, 1);
                    headerGrid.Children.Add(suggestionsGroup);
                }

                return;
            }
        }

        void RemoveSuggestionsGroup()
        {
            if (headerGrid != null && headerGrid.Contains(suggestionsGroup))
            {
                headerGrid.Children.Remove(suggestionsGroup);
                // Forces a layout pass so the now-empty row 1 collapses.
                headerGrid.InValidForceLayout();
            }
        }

        void InitializeSuggestionsGroup()
        {
            suggestionsGroup = new AssistViewChipGroup
            {
                ChipLayout = new FlexLayout
                {
                    Wrap = FlexWrap.Wrap,
                    JustifyContent = FlexJustify.Center,
                    AlignItems = FlexAlignItems.Start
                },
                ChipType = SfChipsType.Action,
                ChipStroke = Colors.Transparent,
                ChipStrokeThickness = 0,
                Padding = new Thickness(16, 0, 16, 12),
                ChipPadding = new Thickness(3, 2, 3, 3)
            };

            // The shadow flag is read only when the group is created. Changing it later does not
            // affect an existing group.
            if (EnableSuggestionHeaderShadow)
            {
                suggestionsGroup.ChipLayout.Shadow = new Shadow
                {
                    Offset = new Point(0.5, 1.5),
                    Radius = 1.5f,
                    Brush = new SolidColorBrush(Color.FromArgb("#4d000000"))
                };
            }

            suggestionsGroup.ChipClicked += OnSuggestionsItemsClicked;
            suggestionsGroup.ChipLayout.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>(nameof(AssistStyle.AssistViewHeaderSuggestionBackground), (style) => style.AssistViewHeaderSuggestionBackground, source: AssistStyle));
            // Bound to Suggestions so that changes to the list reach the chips without rebuilding
            // the group.
            suggestionsGroup.SetBinding(SfChipGroup.ItemsSourceProperty, BindingHelper.CreateBinding<SfAIAssistView, IList<ISuggestion>?>("Suggestions", (assistView) => assistView.Suggestions, source: this));
        }

        void UpdateSuggestionsTemplate()
        {
            if (SuggestionTemplate != null)
            {
                suggestionsGroup!.ItemTemplate = this.SuggestionTemplate;
            }
            else
            {
                suggestionsGroup!.ItemTemplate = new DataTemplate(this.CreateDefaultSuggestionsView);
            }
        }

        View CreateDefaultSuggestionsView()
        {
            var suggestionView = new SfBorder { StrokeShape = new RoundRectangle { CornerRadius = 8 } };
            suggestionView.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<AssistStyle, Brush>(nameof(AssistStyle.AssistViewHeaderSuggestionItemStroke), (style) => style.AssistViewHeaderSuggestionItemStroke, source: AssistStyle));
            suggestionView.SetBinding(Border.StrokeThicknessProperty, BindingHelper.CreateBinding<AssistStyle, double>(nameof(AssistStyle.AssistViewHeaderSuggestionItemStrokeThickness), (style) => style.AssistViewHeaderSuggestionItemStrokeThickness, source: AssistStyle));
            suggestionView.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>(nameof(AssistStyle.AssistViewHeaderSuggestionItemBackground), (style) => style.AssistViewHeaderSuggestionItemBackground, source: AssistStyle));

            var innerGrid = new SfGrid()
            {
                Padding = new Thickness(12, 6),
            };
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var image = CreateSuggestionImage();
            Grid.SetColumn(image, 0);
            innerGrid.Children.Add(image);

            var label = CreateSuggestionLabel();
            Grid.SetColumn(label, 1);
            innerGrid.Children.Add(label);

            suggestionView.ClearValue(AutomationIdProperty);
            // These bindings have no source, so they resolve against the chip's BindingContext,
            // which is the AssistSuggestion.
            suggestionView.SetBinding(AutomationIdProperty, BindingHelper.CreateBinding<AssistSuggestion, string>("Text", (suggestion) => suggestion.Text));
            suggestionView.SetBinding(SemanticProperties.DescriptionProperty, BindingHelper.CreateBinding<AssistSuggestion, string>("Text", (suggestion) => suggestion.Text));

            suggestionView.Content = innerGrid;

            return suggestionView;
        }

        SfImage CreateSuggestionImage()
        {
            var image = new SfImage
            {
                Aspect = Microsoft.Maui.Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 16,
                WidthRequest = 16,
                Margin = new Thickness(0, 0, 8, 0)
            };

            image.SetBinding(Image.SourceProperty, BindingHelper.CreateBinding<AssistSuggestion, ImageSource>("ImageSource", (suggestion) => suggestion.ImageSource));
            image.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding<AssistSuggestion, AssistSuggestion>(".", (suggestion) => suggestion, converter: new SuggestionItemImageVisibilityConverter()));

            return image;
        }

        SfLabel CreateSuggestionLabel()
        {
            var label = new SfLabel
            {
                Margin = new Thickness(0, -4, 0, 0),
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                CharacterSpacing = 0.15,
                LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2
            };

            label.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<AssistSuggestion, string>("Text", (suggestion) => suggestion.Text));
            label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>(nameof(AssistStyle.AssistViewHeaderSuggestionItemTextColor), (style) => style.AssistViewHeaderSuggestionItemTextColor, source: AssistStyle));
            label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<AssistStyle, double>(nameof(AssistStyle.AssistViewHeaderSuggestionItemFontSize), (style) => style.AssistViewHeaderSuggestionItemFontSize, source: AssistStyle));
            label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<AssistStyle, FontAttributes>(nameof(AssistStyle.AssistViewHeaderSuggestionItemFontAttribute), (style) => style.AssistViewHeaderSuggestionItemFontAttribute, source: AssistStyle));
            label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<AssistStyle, string>(nameof(AssistStyle.AssistViewHeaderSuggestionItemFontFamily), (style) => style.AssistViewHeaderSuggestionItemFontFamily, source: AssistStyle));
            
            return label;
        }

        /// <summary>
        /// A null or empty HeaderText falls back to the localized "HeaderText" resource. Before the
        /// default header is built there is no label, so the text is applied at creation instead.
        /// </summary>
        void SetHeaderText()
        {
            string text = string.IsNullOrEmpty(HeaderText) ? SfAIAssistViewResources.GetLocalizedString("HeaderText") : HeaderText;
            if (headerlabel != null)
            {
                headerlabel.Text = text;
            }
        }

        /// <summary>
        /// A selector is resolved with this control as the container and no item, so it cannot pick
        /// by item.
        /// </summary>
        DataTemplate? GetTemplate(DataTemplate? template)
        {
            if (template is DataTemplateSelector templateSelector)
            {
                template = templateSelector.SelectTemplate(this, null);
            }

            return template;
        }

        /// <summary>
        /// The suggestion is the BindingContext of the chip's first child. The second argument is
        /// null unless the control's own BindingContext is an AssistItem.
        /// </summary>
        void OnSuggestionsItemsClicked(object? sender, EventArgs e)
        {
            var chip = sender as SfChip;
            if (chip != null && chip.Children[0] is View view)
            {
                this.RaiseSuggestionItemSelected(view.BindingContext, this.BindingContext as AssistItem);
            }
        }

        /// <summary>
        /// Built once and reused until one of the property handlers above sets it back to null.
        /// </summary>
        void InitializeActionButtonPopup()
        {
            if (actionButtonPopup == null)
            {
                actionButtonPopup = new SfPopup();
                actionButtonPopup.ShowOverlayAlways = false;
                actionButtonPopup.ShowHeader = false;
                actionButtonPopup.ShowFooter = false;
                actionButtonPopup.ShowCloseButton = false;
                actionButtonPopup.AnimationMode = PopupAnimationMode.None;
                actionButtonPopup.AutoSizeMode = PopupAutoSizeMode.Both;
                var style = new PopupStyle()
                {
                    CornerRadius = 4d,
                    HasShadow = true
                };

                style.SetBinding(PopupStyle.MessageBackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>(nameof(AssistStyle.ActionButtonViewBackground), (style) => style.ActionButtonViewBackground, source: AssistStyle));
                actionButtonPopup.PopupStyle = style;

                var chipGroup = new SfChipGroup()
                {
                    ChipCornerRadius = 0,
                    ChipStrokeThickness = 0,
                    ChipPadding = 0,
                    ChipLayout = new SfStackLayout()
                    {
                        Padding = new Thickness(0, 8, 0, 8),
                    },
                    ItemsSource = (IList)ActionButtons,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        var grid = new SfGrid()
                        {
                            HeightRequest = 40d,
                            Margin = new Thickness(16, 0, 16, 0),
                            ColumnSpacing = 12d
                        };

                        grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                        grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

                        var image = new SfImage()
                        {
                            HeightRequest = 20d,
                            WidthRequest = 20d,
                            VerticalOptions = LayoutOptions.Center
                        };

                        image.SetBinding(Image.SourceProperty, BindingHelper.CreateBinding<ActionButton, ImageSource>("Icon", (actionButton) => actionButton.Icon));

                        var label = new SfLabel()
                        {
                            CharacterSpacing = 0.15,
                            FontSize = 16,
                            VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center
                        };

                        label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>(nameof(AssistStyle.ActionButtonTextColor), (style) => style.ActionButtonTextColor, source: AssistStyle));
                        label.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<ActionButton, string>("Text", (actionButton) => actionButton.Text));

                        grid.Add(image, 0, 0);
                        grid.Add(label, 1, 0);

                        var tapGestureRecognizer = new TapGestureRecognizer();
                        tapGestureRecognizer.Tapped += OnActionButtonViewItemTapped;
                        grid.GestureRecognizers.Add(tapGestureRecognizer);

                        return grid;
                    })
                };

                actionButtonPopup.ContentTemplate = new DataTemplate(() =>
                {
                    var grid = new SfGrid();

                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                    var scrollView = new SfScrollView()
                    {
                        Orientation = ScrollOrientation.Both,
                        Content = chipGroup,
                        MaximumHeightRequest = 216,
                        MaximumWidthRequest = 240d
                    };

                    grid.Children.Add(scrollView);

                    return grid;
                });
            }
        }

        /// <summary>
        /// The command parameter defaults to the button itself when none is set. CanExecute is not
        /// consulted. The popup is dismissed whether or not a command ran.
        /// </summary>
        void OnActionButtonViewItemTapped(object? sender, EventArgs e)
        {
            var view = sender as View;
            if (view != null && view.BindingContext is ActionButton actionButton)
            {
                if (actionButton != null && actionButton.Command != null)
                {
                    var commandParameter = actionButton.CommandParameter == null ? actionButton : actionButton.CommandParameter;
                    actionButton.Command.Execute(commandParameter);
                }

                this.actionButtonPopup!.Dismiss();
            }
        }

        void CopyToClipboard(string text)
        {
            // The returned task is not awaited, so the caller goes on before the clipboard write
            // completes.
            Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync(text);
        }
    }
}
