/*
 * Drives SfAIAssistView through its visual tree as a user would: SendRequest types into the editor
 * view and raises a tap on the send view, and the tests then check which items reach AssistItems
 * and which template each list row gets. Every step runs on the UI dispatcher through Ui.Run.
 * Where a handler queues work with Ui.Post, the test asserts in a second Ui.Run, which is queued
 * after that work and so sees its result. The cases are a request answered by its handler, a
 * handled request, an ItemsSource with no converter, and a response template selector.
 */
using Syncfusion.Maui.AIAssistView;
using Syncfusion.Maui.AIAssistView.Internals;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;

namespace Chat.Tests;

public class AssistRequestTests
{
    /// <summary>
    /// Single() throws unless the view builds exactly one editor view and one send view, so this
    /// also checks the view's layout.
    /// </summary>
    static void SendRequest(SfAIAssistView assist, string text)
    {
        assist.GetVisualTreeDescendants().OfType<ChatEditorView>().Single().Text = text;
        assist.GetVisualTreeDescendants().OfType<SendMessageView>().Single().RaiseTap(new TapEventArgs(Point.Zero));
    }

    [Fact]
    public async Task ARequestGetsTheResponseItsHandlerAdds()
    {
        SfAIAssistView assist = null!;
        await Ui.Run(() =>
        {
            assist = new SfAIAssistView();
            // The response is queued with Ui.Post, so it is added only after the send has
            // finished. For "Cost of 40 g PLA?" the text length is 17, which gives "17
            // characters".
            assist.Request += (s, e) => Ui.Post(() => assist.AssistItems.Add(new AssistItem { Text = e.RequestItem.Text.Length + " characters" }));
            SendRequest(assist, "Cost of 40 g PLA?");
        });
        // This is a separate Ui.Run so the response posted by the handler has been added before
        // the asserts.
        await Ui.Run(() =>
        {
            Assert.Equal([(true, "Cost of 40 g PLA?"), (false, "17 characters")], assist.AssistItems.Select(i => (i.IsRequested, i.Text)));
            // Only rows of ItemType.Item are kept, so any header or footer rows of the list do not
            // shift the expected order.
            var rows = assist.GetVisualTreeDescendants().OfType<SfListView>().Single().VisualContainer.Children.OfType<ListViewItem>().Where(r => r.ItemType == ItemType.Item).ToList();
            Assert.Equal([typeof(RequestItemTemplate), typeof(ResponseItemTemplate)], rows.Select(r => r.Content!.GetType()));
            Assert.Equal(string.Empty, assist.GetVisualTreeDescendants().OfType<ChatEditorView>().Single().Text);
        });
    }

    [Fact]
    public Task AHandledRequestIsLeftToTheHandler() => Ui.Run(() =>
    {
        var assist = new SfAIAssistView();
        var requests = new List<string>();
        // Setting Handled stops the view from adding the request item itself, so AssistItems stays
        // empty.
        assist.Request += (s, e) => { requests.Add(e.RequestItem.Text); e.Handled = true; };
        SendRequest(assist, "Draft");

        Assert.Equal(["Draft"], requests);
        Assert.Empty(assist.AssistItems);
    });

    [Fact]
    public Task ARequestIsAddedWhenASourceHasNoConverter() => Ui.Run(() =>
    {
        // An empty ItemsSource is set with no ItemsSourceConverter. The request must still show up
        // in AssistItems instead of being dropped.
        var assist = new SfAIAssistView { ItemsSource = new List<object>() };
        SendRequest(assist, "Cost of 40 g PLA?");

        Assert.Equal(["Cost of 40 g PLA?"], assist.AssistItems.Select(i => i.Text));
    });

    /// <summary>
    /// Picks the first template for an item whose text is "first" and the other template for
    /// anything else. The cast throws if an item is not an IAssistItem.
    /// </summary>
    sealed class ByText(DataTemplate first, DataTemplate other) : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => ((IAssistItem)item).Text == "first" ? first : other;
    }

    [Fact]
    public async Task AResponseTemplateSelectorIsAskedForEachItem()
    {
        SfAIAssistView assist = null!;
        await Ui.Run(() =>
        {
            // A Label and a Button tell the two templates apart by row content type.
            assist = new SfAIAssistView { ResponseItemTemplate = new ByText(new DataTemplate(() => new Label()), new DataTemplate(() => new Button())) };
            assist.AssistItems.Add(new AssistItem { Text = "first" });
            assist.AssistItems.Add(new AssistItem { Text = "second" });
        });
        await Ui.Run(() =>
        {
            var rows = assist.GetVisualTreeDescendants().OfType<SfListView>().Single().VisualContainer.Children.OfType<ListViewItem>().Where(r => r.ItemType == ItemType.Item).ToList();
            Assert.Equal([typeof(Label), typeof(Button)], rows.Select(r => r.Content!.GetType()));
        });
    }
}
