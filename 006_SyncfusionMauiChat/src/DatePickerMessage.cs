using System;
using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a message that contains a date picker.
    /// </summary>
    public class DatePickerMessage : TextMessage, IDatePickerMessage
    {
        /// <summary>
        /// Identifies the <see cref="SelectedDate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime),
                                                                           typeof(CalendarMessage), DateTime.Now);

        /// <summary>
        /// Gets or sets the selected date.
        /// </summary>
        /// <value>
        /// The selected date.
        /// </value>
        public DateTime SelectedDate
        {
            // The property default is DateTime.Now, read once when the static field is created.
            // Every message that never sets a date shares that same moment, not its own creation
            // time.
            get { return (DateTime)GetValue(SelectedDateProperty); }
            // Setting this only stores the value; the selector checks IsDatePickerInput, not the
            // date.
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the date picker message is a date picker input.
        /// </summary>
        /// <value>
        ///  <see langword="true"/> if the date picker message is a date picker input; otherwise, <see langword="false"/>.
        /// </value>
        internal bool IsDatePickerInput { get; set; }
    }
}
