namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a contract that defines the behavior of the <see cref ="SfChat"/> that should contain Hyperlink details.
    /// </summary>
    public interface IHyperlinkMessage : ITextMessage
    {

        string Url { get; }
    }
}
