namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a contract that defines the behavior of the <see cref ="SfChat"/> that should contain time picker details.
    /// </summary>
    public interface ITimePickerMessage : ITextMessage
    {

    }
}
