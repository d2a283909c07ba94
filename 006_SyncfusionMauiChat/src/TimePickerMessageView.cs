using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Picker;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.Chat;

/// <summary>
/// Represents a view for displaying time picker messages in the Syncfusion Maui Chat control.
/// </summary>
internal class TimePickerMessageView : ContentView, ITapGestureListener
{
    #region Fields

    /// <summary>
    /// Gets or sets the border that encloses the time picker content within the message view.
    /// </summary>
    internal SfBorder TimePickerBorder;

    /// <summary>
    /// Gets or sets the icon label used to display a time-related symbol in the time picker UI.
    /// </summary>
    internal SfLabel TimePickerImage;

    /// <summary>
    /// Gets or sets the text field label responsible for displaying the selected time value.
    /// </summary>
    internal SfLabel TimePickerTextField;

    /// <summary>
    /// Gets or sets the container grid that holds the time picker icon and the displayed time text.
    /// </summary>
    internal SfGrid ShowTimePicker;

    /// <summary>
    /// To store current chat reference
    /// </summary>
    private SfChat? chat;

    /// <summary>
    /// Represents the currently selected time value from the time picker.
    /// This field stores the last user-selected time as a <see cref="System.TimeSpan"/>,
    /// allowing the chat view to persist and display the chosen time until the next selection.
    /// </summary>
    private TimeSpan selectedTime;

    /// <summary>
    /// Specifies the instance of the popup container used to host the picker control.
    /// This popup enables users to open and select time values from a
    /// centralized overlay inside the chat message view.
    /// </summary>
    private SfPopup? timePickerPopup;

    /// <summary>
    /// Specifies the time picker control that allows users to select a time value.
    /// This field defines the UI component used for choosing time values within the
    /// message bubble, enabling the chat to display time-based inputs or results.
    /// </summary>
    private SfTimePicker? timePicker;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="TimePickerMessageView"/> class.
    /// </summary>
    public TimePickerMessageView()
    {
        this.TimePickerBorder = new SfBorder()
        {
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(0, 8, 0, 0),
            StrokeShape = new RoundRectangle()
            {
                CornerRadius = (CornerRadius)49,
            },
            StrokeThickness = 1,
            HorizontalOptions = LayoutOptions.Center,
        };

        this.ShowTimePicker = new SfGrid()
        {
            ColumnSpacing = 12,
            ColumnDefinitions = new ColumnDefinitionCollection()
                   {
                        new ColumnDefinition() { Width = GridLength.Auto },
                        new ColumnDefinition() { Width = GridLength.Auto },
                   },
            Padding = new Thickness(51, 10, 51, 10),
        };

        this.TimePickerImage = new SfLabel()
        {
            Text = "\uE71E",
            FontFamily = DeviceInfo.Platform == DevicePlatform.WinUI ? "MauiMaterialAssets.ttf#MauiMaterialAssets" : "MauiMaterialAssets",
            FontSize = 16,

        };

        this.TimePickerTextField = new SfLabel()
        {
            Text = SfChatResources.GetLocalizedString("Choose Time"),
            LineHeight = 1.2
        };


        // The listener is on the whole view, so taps anywhere in it open the picker.
        this.AddGestureListener(this);
        this.ShowTimePicker.Add(this.TimePickerImage, 0, 0);
        this.ShowTimePicker.Add(this.TimePickerTextField, 1, 0);

        this.TimePickerBorder.Content = this.ShowTimePicker;
        this.Content = this.TimePickerBorder;

        // This runs last because the popup may anchor to the text field on Android and iOS, which
        // must already exist.
        this.InitializeTimePicker();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Sets the style for the time picker message view.
    /// </summary>
    /// <param name="chat">The chat instance.</param>
    public virtual void SetStyle(SfChat chat)
    {
        if (chat != null)
        {
            this.chat = chat;

            this.TimePickerImage.SetBinding(Label.TextColorProperty,
                BindingHelper.CreateBinding<ChatStyle, Color>(
                    nameof(ChatStyle.TimePickerIconColor),
                    style => style.TimePickerIconColor,
                    source: chat.ChatStyle));

            this.TimePickerTextField.SetBinding(Label.TextColorProperty,
                BindingHelper.CreateBinding<ChatStyle, Color>(
                    nameof(ChatStyle.TimePickerTextColor),
                    style => style.TimePickerTextColor,
                    source: chat.ChatStyle));

            this.ShowTimePicker.SetBinding(VisualElement.BackgroundProperty,
                BindingHelper.CreateBinding<ChatStyle, Brush?>(
                    nameof(ChatStyle.TimePickerBackground),
                    style => style.TimePickerBackground,
                    source: chat.ChatStyle));

            this.TimePickerBorder.SetBinding(SfBorder.StrokeProperty,
                BindingHelper.CreateBinding<ChatStyle, Color>(
                    nameof(ChatStyle.TimePickerStroke),
                    style => style.TimePickerStroke,
                    source: chat.ChatStyle));

            // The border hides when the message's hidden-after-selection flag becomes true; the
            // source is the binding context at the time of this call, so SetStyle must run after
            // the context is set.
            this.TimePickerBorder.SetBinding(VisualElement.IsVisibleProperty,
                BindingHelper.CreateBinding<MessageBase, object?>(
                    nameof(MessageBase.IsMessageContentHiddenAfterSelection),
                    messagebase => messagebase.BindingContext,
                    converter: new Internals.InverseBoolConverter(),
                    source: this.BindingContext));

            this.ClearValue(AutomationIdProperty);
            SemanticProperties.SetDescription(this, "Choose Time");
            this.AutomationId = "Choose Time";
        }
    }

    #endregion

    #region ITapGestureListener

    /// <summary>
    /// Invoked when a gesture is recognized on the view.
    /// </summary>
    /// <param name="e">The event args.</param>
    public void OnTap(TapEventArgs e)
    {
        // The popup opens only when the picker already holds a selection, and that value is copied
        // so OK sends it even if the wheel is never moved.
        if (this.timePickerPopup != null && this.timePicker != null && this.timePicker.SelectedTime.HasValue)
        {
            this.selectedTime = this.timePicker.SelectedTime.Value;
            this.timePickerPopup.IsOpen = true;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Handles the OK button click event of the time picker.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnTimePickerOkButtonClicked(object? sender, EventArgs e)
    {
        if (this.chat != null)
        {
            TimePickerMessage message = (this.BindingContext as TimePickerMessage)!;
            // A true result from the send command leaves the message untouched; only then is the
            // popup closed. The time uses ticks since midnight, so 14:05 is sent as "2:05 PM" in
            // invariant culture.
            if (message != null && !this.chat.RaiseSendButtonCommand(new DateTime(this.selectedTime.Ticks).ToString("h:mm tt", System.Globalization.CultureInfo.InvariantCulture), "TimePickerInputMessage"))
            {
                message.IsMessageContentHiddenAfterSelection = message.HideAfterSelection;
                // A hidden message with no text would leave an empty bubble, so it is removed
                // instead.
                if (message.HideAfterSelection && string.IsNullOrEmpty(message.Text))
                {
                    this.chat.Messages.Remove(message);
                }

                var source = this.chat.ChatListView.DataSource;
                if (source != null)
                {
                    // After a removal the index can be -1; the item is refreshed so the visibility
                    // binding re-evaluates.
                    var index = source.DisplayItems.IndexOf(message);
                    this.chat.ChatListView.RefreshItem(index, index, true);
                }
            }

            // With no chat set, OK does nothing and the popup stays open.
            if (this.timePickerPopup != null)
            {
                this.timePickerPopup.IsOpen = false;
            }
        }
    }

    /// <summary>
    /// Handles the cancel button click event of the time picker.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnTimePickerCancelButtonClicked(object? sender, EventArgs e)
    {
        if (this.timePickerPopup != null)
        {
            this.timePickerPopup.IsOpen = false;
        }
    }

    /// <summary>
    /// Handles changes to the time selection.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event data containing information about the selected time.</param>
    private void OnTimePickerSelectionChanged(object? sender, TimePickerSelectionChangedEventArgs e)
    {
        // A cleared selection keeps the previous time rather than resetting it.
        if (e.NewValue.HasValue)
        {
            this.selectedTime = (TimeSpan)e.NewValue;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Initializes the time picker control and its popup.
    /// </summary>
    private void InitializeTimePicker()
    {
        this.timePicker = new SfTimePicker()
        {
            HeightRequest = 320,
            WidthRequest = 280,
             Format = PickerTimeFormat.hh_mm_tt
        };

        this.timePicker.FooterView.Height = 72;
        this.timePicker.OkButtonClicked += this.OnTimePickerOkButtonClicked;
        this.timePicker.CancelButtonClicked += this.OnTimePickerCancelButtonClicked;
        this.timePicker.SelectionChanged += this.OnTimePickerSelectionChanged;
        // A zero height hides the column header row.
        this.timePicker.ColumnHeaderView.Height = 0;

        // On Android and iOS the popup is tied to the text field; elsewhere null is passed.
        SfLabel? view = (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS) ? this.TimePickerTextField : null;
        this.timePickerPopup = SfChatHelpers.GetPickerPopup(view);
        if (this.timePickerPopup != null)
        {
            // The template returns the same picker every time, so its handlers and selection
            // persist across openings.
            this.timePickerPopup.ContentTemplate = new DataTemplate(() => this.timePicker);
        }
    }

    #endregion
}
