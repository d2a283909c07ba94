/*
 * Exercises SfChat's send path and message templates by raising taps and key events on its
 * internal views, such as SendMessageView and ChatFooterView, and by executing gesture commands.
 * Each test builds a fresh chat on the UI thread through Ui.Run. Every chat has the static Me
 * author as CurrentUser, so sent messages count as outgoing and NoteConverter can map them back by
 * name. The cases are clearing the editor, blank input, Enter against Shift+Enter, a handled
 * SendMessage event, the send command, an ItemsSource converted both ways, suggestions, date and
 * calendar inputs, a link without a scheme and the load-more template.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;

namespace Chat.Tests;

public class SendMessageTests
{
    /// <summary>
    /// Shared by all tests. Its name "Me" is what NoteConverter writes into the bound source for
    /// sent messages.
    /// </summary>
    static readonly Author Me = new() { Name = "Me" };

    static SfChat NewChat() => new() { CurrentUser = Me };

    static void Type(SfChat chat, string text) => chat.Editor.Text = text;

    static void TapSend(SfChat chat) => chat.GetVisualTreeDescendants().OfType<SendMessageView>().Single().RaiseTap(new TapEventArgs(Point.Zero));

    [Fact]
    public Task TappingSendAddsTheTypedMessageAndClearsTheEditor() => Ui.Run(() =>
    {
        var chat = NewChat();
        Type(chat, "How much is a 40 g print?");
        TapSend(chat);

        var sent = Assert.IsType<TextMessage>(Assert.Single(chat.Messages));
        Assert.Equal(("How much is a 40 g print?", Me), (sent.Text, sent.Author));
        Assert.Equal(string.Empty, chat.Editor.Text);
        // A message whose author is CurrentUser gets OutgoingTextMessageTemplate, and its row's
        // DataItem is the very message object that was added.
        var row = chat.GetVisualTreeDescendants().OfType<SfListView>().Single().VisualContainer.Children.OfType<ListViewItem>().Single(r => r.ItemType == ItemType.Item);
        Assert.Same(sent, row.DataItem);
        Assert.IsType<OutgoingTextMessageTemplate>(row.Content);
    });

    /// <summary>
    /// Covers an empty editor and one holding only spaces.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("   ")]
    public Task EnterWithABlankEditorSendsNothing(string text) => Ui.Run(() =>
    {
        var chat = NewChat();
        Type(chat, text);
        var footer = chat.GetVisualTreeDescendants().OfType<ChatFooterView>().Single();
        var enter = new KeyEventArgs(KeyboardKey.Enter);
        footer.RaiseKey(enter);

        // Enter is consumed even when nothing is sent, and the send view stays disabled while the
        // text is blank.
        Assert.True(enter.Handled);
        Assert.Empty(chat.Messages);
        Assert.False(chat.GetVisualTreeDescendants().OfType<SendMessageView>().Single().IsEnabled);
    });

    [Fact]
    public Task EnterSendsButShiftEnterDoesNot() => Ui.Run(() =>
    {
        var chat = NewChat();
        var footer = chat.GetVisualTreeDescendants().OfType<ChatFooterView>().Single();
        Type(chat, "first line");
        // Shift+Enter sends nothing and leaves the typed text in place, so the plain Enter that
        // follows sends "first line".
        footer.RaiseKey(new KeyEventArgs(KeyboardKey.Enter, isShiftKeyPressed: true));
        Assert.Empty(chat.Messages);

        footer.RaiseKey(new KeyEventArgs(KeyboardKey.Enter));
        Assert.Equal("first line", Assert.IsType<TextMessage>(Assert.Single(chat.Messages)).Text);
    });

    [Fact]
    public Task ShiftWithAnotherKeyReachesTheSingleLineEditor() => Ui.Run(() =>
    {
        // With AllowMultilineInput off, Shift with a key other than Enter must stay unhandled by
        // the footer so the editor can use it.
        var chat = new SfChat { CurrentUser = Me, AllowMultilineInput = false };
        var shiftLeft = new KeyEventArgs(KeyboardKey.Left, isShiftKeyPressed: true);
        chat.GetVisualTreeDescendants().OfType<ChatFooterView>().Single().RaiseKey(shiftLeft);

        Assert.False(shiftLeft.Handled);
    });

    [Fact]
    public Task AHandledSendLeavesMessagesAndEditorToTheHandler() => Ui.Run(() =>
    {
        var chat = NewChat();
        IMessage? offered = null;
        // Marking the event handled leaves both the message list and the editor text as they were.
        chat.SendMessage += (s, e) => { offered = e.Message; e.Handled = true; };
        Type(chat, "draft");
        TapSend(chat);

        Assert.Equal("draft", (offered as ITextMessage)?.Text);
        Assert.Empty(chat.Messages);
        Assert.Equal("draft", chat.Editor.Text);
    });

    [Fact]
    public Task TheSendCommandTakesPriorityOverTheEvent() => Ui.Run(() =>
    {
        var chat = NewChat();
        var viaCommand = new List<string?>();
        var viaEvent = 0;
        // Once a command is set, the SendMessage event is not raised, yet the message is still
        // added to Messages.
        chat.SendMessageCommand = new Command<SendMessageEventArgs>(e => viaCommand.Add((e.Message as ITextMessage)?.Text));
        chat.SendMessage += (s, e) => viaEvent++;
        Type(chat, "hello");
        TapSend(chat);

        Assert.Equal(["hello"], viaCommand);
        Assert.Equal(0, viaEvent);
        Assert.Single(chat.Messages);
    });

    [Fact]
    public Task ASentMessageReachesTheBoundItemsSourceThroughTheConverter() => Ui.Run(() =>
    {
        var chat = NewChat();
        // Assigning ItemsSource converts the existing Note into a TextMessage. Sending later
        // converts the new message back through ConvertToData and appends it to the source.
        var source = new ObservableCollection<Note> { new("Shop", "Welcome") };
        chat.ItemsSourceConverter = new NoteConverter();
        chat.ItemsSource = source;
        Assert.Equal("Welcome", Assert.IsType<TextMessage>(Assert.Single(chat.Messages)).Text);

        Type(chat, "Thanks");
        TapSend(chat);

        Assert.Equal([("Shop", "Welcome"), ("Me", "Thanks")], source.Select(n => (n.From, n.Text)));
        // Two messages mean the append to the source did not add the sent message a second time.
        Assert.Equal(2, chat.Messages.Count);
    });

    [Fact]
    public Task TappingAnInlineSuggestionSendsItsTextAndHidesTheSuggestions() => Ui.Run(() =>
    {
        var chat = NewChat();
        var question = new TextMessage { Author = new Author { Name = "Shop" }, Text = "Which material?" };
        question.Suggestions.Items.Add(new Suggestion { Text = "PETG" });
        chat.Messages.Add(question);

        // The suggestion chip is the SfBorder bound to a Suggestion. Executing its first gesture
        // recognizer's command stands in for a tap.
        var chip = chat.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Chat.Helpers.SfBorder>().Single(b => b.BindingContext is Suggestion);
        ((TapGestureRecognizer)chip.GestureRecognizers[0]).Command.Execute(null);

        Assert.Equal("PETG", Assert.IsType<TextMessage>(chat.Messages[1]).Text);
        // After a pick, the question is marked so that its suggestions are hidden.
        Assert.True(question.IsSuggestionViewHiddenAfterSelection);
    });

    [Fact]
    public Task ADatePickerInputAfterAPlainDateMessageGetsItsOwnTemplate() => Ui.Run(() =>
    {
        var chat = NewChat();
        var shop = new Author { Name = "Shop" };
        // Without IsDatePickerInput this is a plain date message. The next one, with that flag
        // set, must get the incoming input template instead.
        chat.Messages.Add(new DatePickerMessage { Author = shop, Text = "Ready on" });
        chat.Messages.Add(new DatePickerMessage { Author = shop, Text = "When do you need it?", IsDatePickerInput = true });

        var rows = chat.GetVisualTreeDescendants().OfType<SfListView>().Single().VisualContainer.Children.OfType<ListViewItem>().Where(r => r.ItemType == ItemType.Item);
        Assert.Equal([typeof(DateTimeMessageTemplate), typeof(IncomingDateTimeInputMessageTemplate)], rows.Select(r => r.Content!.GetType()));
    });

    [Fact]
    public Task PickingACalendarDateRepliesInACultureWithoutSlashes() => Ui.Run(() =>
    {
        var culture = CultureInfo.CurrentCulture;
        // Under de-DE a date is written as 15.03.2024, with dots. The finally block restores the
        // culture because later tests run on the same UI thread.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var chat = NewChat();
            chat.Messages.Add(new CalendarMessage { Author = new Author { Name = "Shop" }, Text = "Pick-up date?" });
            var calendar = chat.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Calendar.SfCalendar>().Single();
            // Setting the date on the calendar's DatePicker sends a reply as a second message.
            calendar.GetVisualTreeDescendants().OfType<DatePicker>().Single().Date = new DateTime(2024, 3, 15);

            Assert.Equal("15.03.2024", Assert.IsAssignableFrom<ITextMessage>(chat.Messages[1]).Text);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    });

    [Fact]
    public Task TappingALinkWithoutASchemeDoesNotThrow() => Ui.Run(() =>
    {
        var chat = NewChat();
        // The URL has no scheme. The test passes as long as the tap does not throw.
        chat.Messages.Add(new HyperlinkMessage { Author = new Author { Name = "Shop" }, Text = "Our shop", Url = "www.example.org" });

        chat.GetVisualTreeDescendants().OfType<IncomingHyperlinkUrlLabelView>().Single().RaiseTap(new TapEventArgs(Point.Zero));
    });

    [Fact]
    public Task TheLoadMoreTemplateIsKeptWhenTheBehaviorChanges() => Ui.Run(() =>
    {
        var chat = NewChat();
        chat.LoadMoreTemplate = new DataTemplate(() => new Label { Text = "Older messages" });
        // In Manual mode the template fills the list header item. After switching to Auto, its
        // label must still be somewhere in the tree.
        chat.LoadMoreBehavior = LoadMoreOption.Manual;
        Assert.Equal("Older messages", Assert.IsType<Label>(chat.GetVisualTreeDescendants().OfType<ListViewHeaderItem>().Single().Content).Text);

        chat.LoadMoreBehavior = LoadMoreOption.Auto;
        Assert.Contains(chat.GetVisualTreeDescendants().OfType<Label>(), label => label.Text == "Older messages");
    });

    record Note(string From, string Text);

    sealed class NoteConverter : IChatMessageConverter
    {
        public IMessage ConvertToChatMessage(object data, SfChat chat)
        {
            var note = (Note)data;
            // A note from CurrentUser's name reuses CurrentUser, so it shows as outgoing. Data
            // keeps the source Note.
            return new TextMessage { Author = note.From == chat.CurrentUser.Name ? chat.CurrentUser : new Author { Name = note.From }, Text = note.Text, Data = note };
        }

        public object ConvertToData(object chatMessage, SfChat chat)
        {
            var message = (TextMessage)chatMessage;
            // Builds a new Note from the author name and text. Any Data set on the message is not
            // used here.
            return new Note(message.Author.Name, message.Text);
        }
    }
}
