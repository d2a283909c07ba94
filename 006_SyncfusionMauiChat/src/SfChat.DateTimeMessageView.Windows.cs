/*
 * Shows a rounded "Choose Date" button inside a chat message and opens a popup holding a date
 * picker when the view is tapped. Confirming the picker sends the chosen date as text through the
 * chat. The constructor builds the button views and creates the picker and popup once, wiring the
 * picker's OK, Cancel and selection events to this view. SetStyle or SetProperties must supply a
 * chat before OK does anything, since the OK handler reads the stored chat and takes the message
 * from BindingContext. selectedDate is the state shared by the tap, selection-change and OK
 * handlers.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using System;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Picker;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.Chat
{
    internal class DateTimeMessageView : ContentView, ITapGestureListener
    {
        internal Syncfusion.Maui.Chat.Helpers.SfBorder DatePickerBorder;
        internal Syncfusion.Maui.Chat.Helpers.SfLabel DatePickerImage;
        internal Syncfusion.Maui.Chat.Helpers.SfLabel DatePickerTextField;
        internal Syncfusion.Maui.Chat.Helpers.SfGrid ShowDatePicker;
        private SfChat chat;
        /// <summary>
        /// Date last taken from the picker, either on tap or on a selection change; OK formats this
        /// value rather than reading the picker again.
        /// </summary>
        private DateTime selectedDate;
        private SfPopup datePickerPopup;
        private SfDatePicker datePicker;

        public DateTimeMessageView()
        {
            this.DatePickerBorder = new Syncfusion.Maui.Chat.Helpers.SfBorder() { BackgroundColor = Colors.Transparent, Margin = new Thickness(0, 8, 0, 0) };
            this.ShowDatePicker = new Syncfusion.Maui.Chat.Helpers.SfGrid() { ColumnSpacing = 12, Padding = new Thickness(51, 10, 51, 10), ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = GridLength.Auto }, new ColumnDefinition() { Width = GridLength.Auto } } };
            this.DatePickerImage = new Syncfusion.Maui.Chat.Helpers.SfLabel() { Text = "\uE71D", FontFamily = DeviceInfo.Platform == DevicePlatform.WinUI ? "MauiMaterialAssets.ttf#MauiMaterialAssets" : "MauiMaterialAssets", FontSize = 16 };
            this.DatePickerTextField = new Syncfusion.Maui.Chat.Helpers.SfLabel() { CharacterSpacing = 0.25, LineHeight = 1.2 };
            this.DatePickerTextField.SetValue(Grid.ColumnProperty, 1);
            // The view registers itself as its own tap listener, so taps on it are handled by
            // OnTap.
            this.AddGestureListener(this);
            this.ShowDatePicker.Add(this.DatePickerImage);
            this.ShowDatePicker.Add(this.DatePickerTextField, 1);
            this.DatePickerBorder.Content = this.ShowDatePicker;
            this.Content = this.DatePickerBorder;
            InitializeDatePicker();
        }

        public virtual void SetStyle(SfChat chat)
        {
            if (chat != null)
            {
                this.chat = chat;
                // A large corner radius of 49 rounds the border's ends, and center alignment keeps
                // the button only as wide as its content.
                this.DatePickerBorder.StrokeShape = new RoundRectangle() { CornerRadius = 49 };
                this.DatePickerBorder.StrokeThickness = 1;
                this.DatePickerBorder.HorizontalOptions = LayoutOptions.Center;
                // The visible text is localized, while the semantic description and AutomationId
                // keep the fixed key "Choose Date".
                this.DatePickerTextField.Text = SfChatResources.GetLocalizedString("Choose Date");
                this.ClearValue(AutomationIdProperty);
                SemanticProperties.SetDescription(this, "Choose Date");
                this.AutomationId = "Choose Date";
            }
        }

        public void OnTap(TapEventArgs e)
        {
            // The popup opens only if the picker already has a selected date. That date is copied
            // into selectedDate, so OK sends it even if the user never changes the selection.
            if (this.datePickerPopup != null && this.datePicker != null && this.datePicker.SelectedDate.HasValue)
            {
                this.selectedDate = this.datePicker.SelectedDate.Value;
                this.datePickerPopup.IsOpen = true;
            }
        }

        internal void SetProperties(SfChat chat)
        {
            this.chat = chat;
            if (datePicker != null && datePickerPopup != null)
            {
            }
        }

        private void OnDatePickerOkButtonClicked(object sender, EventArgs e)
        {
            if (chat != null)
            {
                DatePickerMessage datePickerMessage = this.BindingContext as DatePickerMessage;
                if (datePickerMessage != null)
                {
                    // The date is formatted as a two-digit day, full month name and four-digit
                    // year. When the chat call returns false, the message's hide flag is updated,
                    // a hidden message with no text is removed from Messages, and its row in the
                    // list is refreshed.
                    if (!chat.RaiseSendButtonCommand(new DateTime(selectedDate.Ticks).ToString("dd MMMM yyyy"), "DatePickerInputMessage"))
                    {
                        datePickerMessage.IsMessageContentHiddenAfterSelection = datePickerMessage.HideAfterSelection;
                        if (datePickerMessage.HideAfterSelection && string.IsNullOrEmpty(datePickerMessage.Text))
                        {
                            chat.Messages.Remove(datePickerMessage);
                        }

                        var listDS = chat.ChatListView.DataSource;
                        if (listDS != null)
                        {
                            var index = listDS.DisplayItems.IndexOf(datePickerMessage);
                            chat.ChatListView.RefreshItem(index, index, true);
                        }
                    }
                }

                // The popup is closed whatever the send result, but only when a chat has been set;
                // without one, OK leaves the popup open.
                if (this.datePickerPopup != null)
                {
                    this.datePickerPopup.IsOpen = false;
                }
            }
        }

        private void OnDatePickerCancelButtonClicked(object sender, EventArgs e)
        {
            if (this.datePickerPopup != null)
            {
                this.datePickerPopup.IsOpen = false;
            }
        }

        private void OnDatePickerSelectionChanged(object sender, DatePickerSelectionChangedEventArgs e)
        {
            // A cleared selection (null) leaves the previous date in selectedDate.
            if (e.NewValue.HasValue)
            {
                selectedDate = e.NewValue.Value;
            }
        }

        private void InitializeDatePicker()
        {
            this.datePicker = new SfDatePicker() { HeightRequest = 320, WidthRequest = 280 };
            this.datePicker.FooterView.Height = 72;
            this.datePicker.OkButtonClicked += OnDatePickerOkButtonClicked;
            this.datePicker.CancelButtonClicked += OnDatePickerCancelButtonClicked;
            this.datePicker.SelectionChanged += OnDatePickerSelectionChanged;
            this.datePicker.ColumnHeaderView.Height = 0;
            // The button's text label is passed to the popup helper only on Android and iOS; other
            // platforms pass null.
            var label = DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS ? this.DatePickerTextField : null;
            this.datePickerPopup = SfChatHelpers.GetPickerPopup(label);
            if (this.datePickerPopup != null)
            {
                // The template returns the same picker instance each time, so its selection and
                // event handlers carry over between openings.
                this.datePickerPopup.ContentTemplate = new DataTemplate(() => this.datePicker);
            }
        }
    }
}
