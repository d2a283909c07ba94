// Drives an SfKanban without a screen: the columns are generated from the cards' Category, then two cards are
// dragged the way the platform's gestures would (drag start on the card, drag over and drop on the board): one move
// the workflow allows and one it forbids. The board is printed after each step.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Dispatching;
using Syncfusion.Maui.Kanban;

DispatcherProvider.SetCurrent(new InlineDispatcher());

var cards = new ObservableCollection<WorkItem>
{
    new("Write the spec", "Open"),
    new("Fix the login bug", "Open"),
    new("Review pricing", "In Progress"),
    new("Release 1.0", "Done"),
};

var kanban = new SfKanban
{
    ColumnMappingPath = nameof(WorkItem.Category),
    Workflows =
    {
        new KanbanWorkflow { Category = "Open", AllowedTransitions = { "In Progress" } },
        new KanbanWorkflow { Category = "In Progress", AllowedTransitions = { "Open", "Done" } },
    },
};
kanban.DragEnd += (_, e) => Console.WriteLine($"  DragEnd: '{((WorkItem)e.Data!).Title}' from {e.SourceColumn?.Title} to {e.TargetColumn?.Title}{(e.Cancel ? ", refused" : "")}");
kanban.ItemsSource = cards;
kanban.ColumnWidth = 250;
Print("Columns generated from Category:");

Drag(cards[0], "In Progress");
Print("After dragging 'Write the spec' from Open to In Progress (the workflow allows it):");

Drag(cards[1], "Done");
Print("After dragging 'Fix the login bug' from Open to Done (the workflow forbids it, the card goes back):");

// Drags a card's view to the middle of the target column: drag start on the card, drag over and drop on the board.
void Drag(WorkItem item, string targetTitle)
{
    var columns = kanban.ActualColumns.ToList();
    var card = columns.SelectMany(c => c.ColumnView!.ExpandedView!.ItemsView!.CardItemLayout!.Children.OfType<CardItemView>())
        .First(view => KanbanHelper.GetCardData(view.CardDetails) == item);
    var target = columns.FindIndex(c => c.Title == targetTitle);
    var point = new Point(target * (kanban.InternalColumnWidth + 8) + kanban.InternalColumnWidth / 2, 300);
    var controller = ((IDragAndDropInfo)kanban).DragAndDropController!;

    var start = new DragStartingEventArgs();
    start.Data.Properties.Add("Position", new Point(10, 10));
    controller.ProcessOnDragStarting(card, start);
    kanban.GestureRecognizers.OfType<DropGestureRecognizer>().First().SendDragOver(new BoardDragEventArgs(point));
    controller.ProcessOnDrop(card, new DropEventArgs(new DataPackage().View));
    controller.ProcessOnDropCompleted(card, new DropCompletedEventArgs());
}

void Print(string title)
{
    Console.WriteLine(title);
    foreach (var column in kanban.ActualColumns)
    {
        var items = column.ColumnView!.ExpandedView!.GetColumnItems()!.Select(c => $"{((WorkItem)KanbanHelper.GetCardData(c)!).Title} [{((WorkItem)KanbanHelper.GetCardData(c)!).Category}]");
        Console.WriteLine($"  {column.Title} ({column.ItemsCount}): {string.Join(", ", items)}");
    }
}

/// <summary>A card with a category; the board follows a changed Category.</summary>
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

/// <summary>A drag at one point of the board; without a screen every view lies at the board's origin.</summary>
class BoardDragEventArgs(Point point) : DragEventArgs(new DataPackage())
{
    public override Point? GetPosition(Element? relativeTo) => point;
}

/// <summary>The UI thread of this program: work runs at once on the calling thread.</summary>
class InlineDispatcher : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => false;
    public bool Dispatch(Action action) { action(); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { action(); return true; }
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    public IDispatcher GetForCurrentThread() => this;
}
