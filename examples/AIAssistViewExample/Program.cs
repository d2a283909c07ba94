// Drives an SfAIAssistView without a screen. The Request event is answered by a response computed from the request
// text (word and letter counts, as a stand-in for a model), added once the request itself is shown. Two requests are
// typed into the editor and sent with the send button; then a suggestion chip of the last response is tapped.
using Microsoft.Maui.Dispatching;
using MauiHost;
using Syncfusion.Maui.AIAssistView;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;

var ui = new HostDispatcher();
DispatcherProvider.SetCurrent(ui);
SfAIAssistView assist = null!;
await ui.InvokeAsync(async () =>
{
    assist = new SfAIAssistView();
    assist.Request += (s, e) =>
    {
        var text = e.RequestItem.Text;
        var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var response = new AssistItem { Text = $"Your request has {words.Length} words and {text.Count(char.IsLetter)} letters; the longest word is \"{words.MaxBy(w => w.Length)}\"." };
        response.Suggestion = new AssistItemSuggestion();
        response.Suggestion.Items.Add(new AssistSuggestion { Text = "Count again: " + text.ToUpperInvariant() });
        // The response arrives after the request is shown, as an answer from a model would.
        ui.Dispatch(() => assist.AssistItems.Add(response));
    };
});

async Task Send(string text) => await ui.InvokeAsync(async () =>
{
    assist.GetVisualTreeDescendants().OfType<ChatEditorView>().Single().Text = text;
    assist.GetVisualTreeDescendants().OfType<SendMessageView>().Single().RaiseTap(new TapEventArgs(new Point(20, 20)));
});

await Send("What does a 40 g PLA print cost?");
await Send("And with PETG at 25 euro per kilogram?");
await ui.InvokeAsync(async () =>
{
    var chip = assist.GetVisualTreeDescendants().OfType<SfChip>().Last(c => c.BindingContext is AssistSuggestion);
    Console.WriteLine($"Tapping suggestion \"{((AssistSuggestion)chip.BindingContext).Text}\"");
    ((TapGestureRecognizer)chip.GestureRecognizers[0]).Command.Execute(null);
});
await ui.InvokeAsync(async () =>
{
    var list = assist.GetVisualTreeDescendants().OfType<SfListView>().Single();
    foreach (var row in list.VisualContainer.Children.OfType<ListViewItem>().Where(r => r.ItemType == ItemType.Item))
    {
        var item = (IAssistItem)row.DataItem!;
        Console.WriteLine($"{(item.IsRequested ? "request " : "response")}  {item.Text}");
    }
});
