// Drives an SfChat without a screen: two authors and messages of several kinds, then a message typed into the
// editor and sent the way the send button does (a tap on it). Prints the rows the chat's list shows and the
// suggestion chips it shows.
using Microsoft.Maui.Dispatching;
using MauiHost;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;

var ui = new HostDispatcher();
DispatcherProvider.SetCurrent(ui);
await ui.InvokeAsync(async () =>
{
    var me = new Author { Name = "Nancy" };
    var shop = new Author { Name = "Print shop" };
    var chat = new SfChat { CurrentUser = me };
    chat.Suggestions = new ChatSuggestions { Items = { new Suggestion { Text = "Quote for PLA" }, new Suggestion { Text = "Quote for PETG" } } };

    var greeting = new TextMessage { Author = shop, Text = "Hello! What would you like to print?" };
    greeting.Suggestions.Items.Add(new Suggestion { Text = "A phone stand" });
    greeting.Suggestions.Items.Add(new Suggestion { Text = "A vase" });
    chat.Messages.Add(greeting);
    chat.Messages.Add(new ImageMessage { Author = shop, Text = "Our printer", Source = ImageSource.FromFile("printer.png") });
    chat.Messages.Add(new HyperlinkMessage { Author = me, Text = "Like this one", Url = "https://example.org/stand.stl" });
    chat.Messages.Add(new DatePickerMessage { Author = shop, Text = "When do you need it?" });
    chat.Messages.Add(new TimePickerMessage { Author = shop, Text = "At what time will you pick it up?" });
    chat.Messages.Add(new CalendarMessage { Author = shop, Text = "Or pick a day here" });
    chat.SendMessage += (s, e) => Console.WriteLine($"SendMessage raised for \"{(e.Message as ITextMessage)?.Text}\"");

    // Type into the editor and tap the send button, as a user would.
    chat.Editor.Text = "How much is a 40 g PLA print?";
    var sendButton = chat.GetVisualTreeDescendants().OfType<SendMessageView>().Single();
    sendButton.RaiseTap(new TapEventArgs(new Point(20, 20)));
    Console.WriteLine($"Editor after sending: \"{chat.Editor.Text}\"");

    var list = chat.GetVisualTreeDescendants().OfType<SfListView>().Single();
    Console.WriteLine();
    Console.WriteLine("Conversation (rows of the chat's list):");
    foreach (var row in list.VisualContainer.Children.OfType<ListViewItem>().Where(r => r.ItemType == ItemType.Item))
    {
        var message = (IMessage)row.DataItem!;
        Console.WriteLine($"  {message.Author.Name,-10} {message.GetType().Name,-18} {(message as ITextMessage)?.Text,-40} [{row.Content?.GetType().Name}]");
    }

    // The suggestion chips the chat shows: the visible ones, grouped by the message row they stand under (none: above the editor).
    Console.WriteLine();
    var chips = chat.GetVisualTreeDescendants().OfType<SfBorder>().Where(b => b.BindingContext is ISuggestion && Shown(b));
    foreach (var group in chips.GroupBy(b => RowMessage(b)))
        Console.WriteLine($"Suggestions {(group.Key is null ? "above the editor" : $"under \"{group.Key.Text}\"")}: " + string.Join(", ", group.Select(b => ((Label)b.Content!).Text)));
});

// Whether the element and all that hold it are visible.
static bool Shown(Element? element) => element is null || (element is not VisualElement { IsVisible: false } && Shown(element.Parent));

// The message whose row holds the element; null for the suggestions above the editor.
static ITextMessage? RowMessage(Element? element) => element is null or MessageSuggestionView ? element?.BindingContext as ITextMessage : RowMessage(element.Parent);
