/*
 * Tests that drive SfKanban boards over observable lists of cards, checking which columns get
 * built, which cards each column shows, and how dragging moves or refuses a card. The static
 * constructor installs an inline dispatcher before any board exists. Most tests build their board
 * through CreateBoard over the instance field cards, then read the result back through Board. Drag
 * feeds the board's drag-and-drop controller the same sequence of calls a real gesture produces:
 * start, drag over, drop, drop completed.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Maui.Dispatching;
using Syncfusion.Maui.Kanban;

namespace Kanban.Tests;

/// <summary>Column generation and the drag-and-drop move rules of SfKanban, driven as the platform's gestures would.</summary>
public class KanbanTests
{
    /// <summary>
    /// Dispatched work then runs synchronously on the calling thread, so each assertion sees the
    /// board already updated without waiting.
    /// </summary>
    static KanbanTests() => DispatcherProvider.SetCurrent(new InlineDispatcher());

    /// <summary>
    /// xUnit creates a new class instance for each test, so every test starts from these four cards
    /// even when one test changes a category. Source order sets card order within a column, so
    /// "Spec" comes before "Bug".
    /// </summary>
    readonly ObservableCollection<WorkItem> cards =
    [
        new("Spec", "Open"),
        new("Bug", "Open"),
        new("Pricing", "In Progress"),
        new("Release", "Done"),
    ];

    /// <summary>
    /// Open may move only to In Progress, and In Progress to Open or Done. Done has no workflow
    /// entry. Drag relies on the 250 column width through InternalColumnWidth.
    /// </summary>
    SfKanban CreateBoard()
    {
        var kanban = new SfKanban
        {
            Workflows =
            {
                new KanbanWorkflow { Category = "Open", AllowedTransitions = { "In Progress" } },
                new KanbanWorkflow { Category = "In Progress", AllowedTransitions = { "Open", "Done" } },
            },
        };
        kanban.ItemsSource = cards;
        kanban.ColumnWidth = 250;
        return kanban;
    }

    /// <summary>
    /// Maps each column title to its card titles in display order. ToDictionary throws on two
    /// columns with the same title, and the cast throws if card data is not a WorkItem.
    /// </summary>
    static Dictionary<string, string[]> Board(SfKanban kanban) => kanban.ActualColumns.ToDictionary(
        column => column.Title,
        column => column.ColumnView!.ExpandedView!.GetColumnItems()!.Select(card => ((WorkItem)KanbanHelper.GetCardData(card)!).Title).ToArray());

    /// <summary>Drags the card of <paramref name="item"/> over the middle of the column titled <paramref name="targetTitle"/> and drops it.</summary>
    static void Drag(SfKanban kanban, WorkItem item, string targetTitle)
    {
        var columns = kanban.ActualColumns.ToList();
        // Picks the card view whose data is the same WorkItem instance. First throws if no column
        // shows it.
        var card = columns.SelectMany(column => column.ColumnView!.ExpandedView!.ItemsView!.CardItemLayout!.Children.OfType<CardItemView>())
            .First(view => KanbanHelper.GetCardData(view.CardDetails) == item);
        // Aims at the horizontal middle of the target column. For example, for index 1 with an
        // InternalColumnWidth of 250, x is 1 * 258 + 125 = 383.
        var x = columns.FindIndex(column => column.Title == targetTitle) * (kanban.InternalColumnWidth + 8) + kanban.InternalColumnWidth / 2;
        var controller = ((IDragAndDropInfo)kanban).DragAndDropController!;

        var start = new DragStartingEventArgs();
        start.Data.Properties.Add("Position", new Point(10, 10));
        // Starting the drag needs a Position entry in the event data, which is why it is added
        // first.
        controller.ProcessOnDragStarting(card, start);
        // The board's first drop recognizer gets the drag over at (x, 300). The target column is
        // taken from this position, not from the later drop call.
        kanban.GestureRecognizers.OfType<DropGestureRecognizer>().First().SendDragOver(new BoardDragEventArgs(new Point(x, 300)));
        controller.ProcessOnDrop(card, new DropEventArgs(new DataPackage().View));
        controller.ProcessOnDropCompleted(card, new DropCompletedEventArgs());
    }

    [Fact]
    public void ColumnsAreGeneratedPerCategoryAndForANewCategory()
    {
        var kanban = CreateBoard();

        // One column is built per category present, and ItemsCount counts the cards in each: 2, 1,
        // 1.
        Assert.Equal(["Open", "In Progress", "Done"], kanban.ActualColumns.Select(column => column.Title));
        Assert.Equal(["Spec", "Bug"], Board(kanban)["Open"]);
        Assert.Equal([2, 1, 1], kanban.ActualColumns.Select(column => column.ItemsCount));

        // A card with a category no column has yet makes the board append a new column at the end.
        cards.Add(new WorkItem("Outage", "Blocked"));

        Assert.Equal("Blocked", kanban.ActualColumns.Last().Title);
        Assert.Equal(["Outage"], Board(kanban)["Blocked"]);
    }

    [Fact]
    public void CustomColumnsShowTheCardsOfTheirCategories()
    {
        // With generation off, only the listed columns exist, and one column can collect several
        // categories in source order.
        var kanban = new SfKanban { AutoGenerateColumns = false };
        kanban.Columns!.Add(new KanbanColumn { Title = "To do", Categories = ["Open"] });
        kanban.Columns.Add(new KanbanColumn { Title = "Doing or done", Categories = ["In Progress", "Done"] });
        kanban.ItemsSource = cards;

        Assert.Equal(["Spec", "Bug"], Board(kanban)["To do"]);
        Assert.Equal(["Pricing", "Release"], Board(kanban)["Doing or done"]);

        // A cleared source empties every category of a column; the columns built again from the records stay empty,
        // and a cleared card of the user's own class no longer moves.
        var release = cards.Single(card => card.Title == "Release");
        cards.Clear();
        // Changing the sorting path makes the board rebuild its columns, which is what this check
        // needs.
        kanban.SortingMappingPath = nameof(WorkItem.Title);
        Assert.Empty(Board(kanban)["To do"]);
        Assert.Empty(Board(kanban)["Doing or done"]);
        release.Category = "Open";
        Assert.Empty(Board(kanban)["To do"]);
    }

    [Fact]
    public void ACardOfAClearedSourceNoLongerMoves()
    {
        // Uses the library's own card class rather than WorkItem.
        var release = new KanbanModel { Title = "Release", Category = "Done" };
        var items = new ObservableCollection<KanbanModel> { new() { Title = "Pricing", Category = "In Progress" }, release };
        var kanban = new SfKanban { AutoGenerateColumns = false };
        kanban.Columns!.Add(new KanbanColumn { Title = "To do", Categories = ["Open"] });
        kanban.Columns.Add(new KanbanColumn { Title = "Doing or done", Categories = ["In Progress", "Done"] });
        kanban.ItemsSource = items;

        // KanbanModel cards: the board listens to the cards themselves, so a listener left on one would move it.
        items.Clear();
        release.Category = "Open";
        Assert.Empty(kanban.ActualColumns[0].ColumnView!.ExpandedView!.GetColumnItems()!);
    }

    [Fact]
    public void CustomColumnsStayWhenTheMappingPathChanges()
    {
        var kanban = new SfKanban { AutoGenerateColumns = false };
        kanban.Columns!.Add(new KanbanColumn { Title = "To do", Categories = ["Open"] });
        kanban.Columns.Add(new KanbanColumn { Title = "Doing or done", Categories = ["In Progress", "Done"] });
        kanban.ItemsSource = cards;

        // The custom columns keep their titles even though no card's Title matches their
        // categories.
        kanban.ColumnMappingPath = nameof(WorkItem.Title);
        Assert.Equal(["To do", "Doing or done"], kanban.ActualColumns.Select(column => column.Title));

        // Mapping back to Category brings each card back into the same column.
        kanban.ColumnMappingPath = nameof(WorkItem.Category);
        Assert.Equal(["Spec", "Bug"], Board(kanban)["To do"]);
        Assert.Equal(["Pricing", "Release"], Board(kanban)["Doing or done"]);
    }

    [Fact]
    public void ACardNoColumnTakesCanBeRemovedOrMovedIntoAColumn()
    {
        var items = new ObservableCollection<WorkItem>();
        var kanban = new SfKanban { AutoGenerateColumns = false };
        kanban.Columns!.Add(new KanbanColumn { Title = "To do", Categories = ["Open"] });
        kanban.ItemsSource = items;

        // "Blocked" matches no column, so this card is held without being shown, and removing it
        // must not fail.
        var orphan = new WorkItem("Orphan", "Blocked");
        items.Add(orphan);
        items.Remove(orphan);
        Assert.Empty(Board(kanban)["To do"]);

        var outage = new WorkItem("Outage", "Blocked");
        items.Add(outage);
        // The board still follows property changes of a card it holds but does not show, so
        // changing the category to Open brings the card into "To do".
        outage.Category = "Open";
        Assert.Equal(["Outage"], Board(kanban)["To do"]);
    }

    [Fact]
    public void DragMovesTheCardToAColumnItsWorkflowAllows()
    {
        var kanban = CreateBoard();

        // The Open workflow allows In Progress, so the card's Category is written through its
        // setter.
        Drag(kanban, cards[0], "In Progress");

        Assert.Equal("In Progress", cards[0].Category);
        Assert.Equal(["Bug"], Board(kanban)["Open"]);
        // The moved card is placed after the card already in the column, and the counts become 1,
        // 2, 1.
        Assert.Equal(["Pricing", "Spec"], Board(kanban)["In Progress"]);
        Assert.Equal([1, 2, 1], kanban.ActualColumns.Select(column => column.ItemsCount));

        // The columns built again from the board's records keep the move.
        kanban.SortingMappingPath = nameof(WorkItem.Title);
        Assert.Equal(["Pricing", "Spec"], Board(kanban)["In Progress"]);
    }

    [Fact]
    public void DragToAColumnTheWorkflowForbidsPutsTheCardBack()
    {
        var kanban = CreateBoard();
        KanbanDragEndEventArgs? end = null;
        kanban.DragEnd += (_, e) => end = e;

        // Open to Done is not in the Open workflow. The card keeps its category, both columns stay
        // as they were, and DragEnd reports Cancel as true.
        Drag(kanban, cards[0], "Done");

        Assert.Equal("Open", cards[0].Category);
        Assert.Equal(["Spec", "Bug"], Board(kanban)["Open"]);
        Assert.Equal(["Release"], Board(kanban)["Done"]);
        Assert.True(end!.Cancel);
    }

    [Fact]
    public void TheWorkflowHoldsForACategoryEqualButNotTheSameInstance()
    {
        // new string gives a value-equal but distinct instance, so the workflow lookup has to
        // compare categories by value for the second drag to succeed.
        cards[1].Category = new string("Open");
        var kanban = CreateBoard();

        Drag(kanban, cards[1], "Done");
        Assert.Equal("Open", cards[1].Category);

        Drag(kanban, cards[1], "In Progress");
        Assert.Equal("In Progress", cards[1].Category);
    }

    [Theory]
    [InlineData(1, 0, false, false)] // In Progress already holds its maximum of 1
    [InlineData(2, 2, false, false)] // Open would fall below its minimum of 2
    [InlineData(2, 1, true, false)]  // a DragEnd handler cancels the move
    [InlineData(2, 1, false, true)]  // within both limits
    public void DragKeepsTheColumnLimits(int targetMaximum, int sourceMinimum, bool cancelDragEnd, bool isMoved)
    {
        var kanban = CreateBoard();
        // Index 1 is In Progress and index 0 is Open, following generation order.
        kanban.ActualColumns[1].MaximumLimit = targetMaximum;
        kanban.ActualColumns[0].MinimumLimit = sourceMinimum;
        // The |= operator only ever sets Cancel, so the handler never clears a cancel the board
        // already set.
        kanban.DragEnd += (_, e) => e.Cancel |= cancelDragEnd;

        Drag(kanban, cards[1], "In Progress");

        Assert.Equal(isMoved ? "In Progress" : "Open", cards[1].Category);
        Assert.Equal(isMoved ? ["Spec"] : ["Spec", "Bug"], Board(kanban)["Open"]);
    }

    /// <summary>
    /// Only Category raises PropertyChanged, and it raises it on every set, even when the value is
    /// unchanged.
    /// </summary>
    class WorkItem(string title, string category) : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public string Title { get; } = title;

        public string Category
        {
            get => category;
            set { category = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Category))); }
        }
    }

    class BoardDragEventArgs(Point point) : DragEventArgs(new DataPackage())
    {
        /// <summary>
        /// Returns the same point whatever element it is measured against.
        /// </summary>
        public override Point? GetPosition(Element? relativeTo) => point;
    }

    class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { action(); return true; }
        /// <summary>
        /// A test that reaches any code creating a timer fails with this exception.
        /// </summary>
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
        public IDispatcher GetForCurrentThread() => this;
    }
}
