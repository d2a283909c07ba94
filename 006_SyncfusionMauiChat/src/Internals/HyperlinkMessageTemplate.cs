using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.DataSource;
namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// The <see cref="HyperlinkMessageTemplate"/> class represents hyperlink message template.
    /// </summary>
    public partial class HyperlinkMessageTemplate : BaseMessageTemplate
    {
    }
}
