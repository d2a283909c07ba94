using System;
using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a time picker message.
    /// </summary>
    public class TimePickerMessage : TextMessage, ITimePickerMessage
    {
        /// <summary>
        /// Identifies the <see cref="SelectedTime"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedTimeProperty = BindableProperty.Create(nameof(SelectedTime), typeof(TimeSpan), typeof(TimePickerMessage), TimeSpan.Zero);

        /// <summary>
        /// Gets or sets the selected time.
        /// </summary>
        /// <value>
        /// The selected time.
        /// </value>
        public TimeSpan SelectedTime
        {
            // Defaults to TimeSpan.Zero, which is midnight, rather than the current time.
            get { return (TimeSpan)GetValue(SelectedTimeProperty); }
            // Only stores the value; the template is chosen by IsTimePickerInput.
            set { SetValue(SelectedTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the time picker message is a time picker input.
        /// </summary>
        /// <value>
        ///  <see langword="true"/> if the time picker message is a time picker input; otherwise, <see langword="false"/>.
        /// </value>
        internal bool IsTimePickerInput { get; set; }
    }
}
