/*
 * Tests that build AnnotationItem rows inside a CommentsPanel and use them through their visual
 * tree. Controls are found by text or placeholder, buttons are pressed through IButton.Clicked,
 * and taps are sent by reflection. The tests cover replies, the label shown for an annotation
 * without text, modified dates, editing, and selection. The static constructor installs a
 * dispatcher that runs work at once and hands out timers that never tick.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.PdfViewer;

namespace PdfViewer.Tests;

public class AnnotationItemTests
{
    static AnnotationItemTests() => DispatcherProvider.SetCurrent(new InlineDispatcher());

    /// <summary>
    /// Returns the first descendant of type T that matches, and throws if there is none.
    /// </summary>
    static T Find<T>(Element root, Func<T, bool> match) where T : Element =>
        root.GetVisualTreeDescendants().OfType<T>().First(match);

    /// <summary>
    /// The row gets its panel through the constructor and is also added to that panel's layout. The
    /// panel's Author defaults to null.
    /// </summary>
    static (CommentsPanel Panel, AnnotationItem Item) Row(Annotation annotation, string? panelAuthor = null)
    {
        var panel = new CommentsPanel { Author = panelAuthor };
        var item = new AnnotationItem(annotation, panel);
        panel.ItemsLayout.Add(item);
        return (panel, item);
    }

    [Fact]
    public void A_reply_is_added_to_the_annotation_under_the_panel_author()
    {
        var annotation = new SquareAnnotation { Author = "Ann", Text = "Check this" };
        var (_, item) = Row(annotation, panelAuthor: "Rita");

        ((IButton)Find<Button>(item, button => button.Text == "Add Reply")).Clicked();
        // Reply starts disabled while the reply editor is empty.
        var reply = Find<Button>(item, button => button.Text == "Reply");
        Assert.False(reply.IsEnabled);
        Find<Editor>(item, editor => editor.Placeholder == "Add a comment...").Text = "Done";
        ((IButton)reply).Clicked();

        var comment = Assert.Single(annotation.Comments);
        // The reply takes the panel's author, not the annotation's own author "Ann".
        Assert.Equal(("Rita", "Done"), (comment.Author, comment.Text));
        Assert.Contains(item.GetVisualTreeDescendants().OfType<Label>(), label => label.Text == "Done");
    }

    [Theory]
    [InlineData(LineEndingStyle.Open, "Arrow")]
    [InlineData(LineEndingStyle.None, "Line")]
    public void A_row_without_text_names_the_annotation_type(LineEndingStyle ending, string name)
    {
        // The type label depends on the line ending style: Open shows "Arrow" and None shows
        // "Line". With no author anywhere, the row shows "Guest User".
        var (_, item) = Row(new LineAnnotation { LineEndingStyle = ending });

        Assert.Contains(item.GetVisualTreeDescendants().OfType<Label>(), label => label.Text == name);
        Assert.Contains(item.GetVisualTreeDescendants().OfType<Label>(), label => label.Text == "Guest User");
    }

    [Fact]
    public void Showing_or_tapping_a_free_text_or_sticky_note_row_keeps_its_modified_date()
    {
        var modified = new DateTime(2024, 3, 5, 15, 7, 0);
        foreach (Annotation annotation in new Annotation[] { new FreeTextAnnotation { Text = "note", ModifiedDate = modified }, new StickyNoteAnnotation { Text = "sticky", ModifiedDate = modified } })
        {
            var (_, item) = Row(annotation);
            // Takes the first tap recognizer found on any Grid in the row.
            var tap = item.GetVisualTreeDescendants().OfType<Grid>().SelectMany(grid => grid.GestureRecognizers.OfType<TapGestureRecognizer>().Select(gesture => (grid, gesture))).First();
            // SendTapped is not public, so it is called by reflection with the grid as sender and
            // null as the second argument. If the method is missing, the null-forgiving call
            // throws a NullReferenceException.
            typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                .Invoke(tap.gesture, [tap.grid, null]);

            Assert.Equal(modified, annotation.ModifiedDate);
            // The row still shows the formatted modified time after showing and tapping.
            Assert.Contains(item.GetVisualTreeDescendants().OfType<Label>(), label => label.Text == "Mar 05, 3:07 PM");
        }
    }

    [Fact]
    public void Editing_from_the_menu_saves_the_trimmed_text_and_selecting_a_row_deselects_the_others()
    {
        var annotation = new CircleAnnotation { Text = "old" };
        var (panel, item) = Row(annotation);
        // The second row is built with its own panel, and is then also added to the first panel so
        // that panel's selection can reach it.
        var (_, other) = Row(new SquareAnnotation());
        panel.ItemsLayout.Add(other);

        other.Select(allowReplyInputOnEmpty: false, showMore: true);
        item.Select(allowReplyInputOnEmpty: false, showMore: true);
        // Selecting item through the panel hides the other row's Add Reply button.
        panel.SelectAnnotationItem(item, true);
        Assert.False(Find<Button>(other, button => button.Text == "Add Reply").IsVisible);

        ((IButton)Find<Button>(item, button => button.Text == "\ue700")).Clicked();
        var editRow = Find<ListViewItem>(panel, row => Equals(row.DataItem, "Edit"));
        ((TapGestureRecognizer)editRow.GestureRecognizers[0]).Command.Execute(null);
        Assert.Null(panel._activeEditMenu);
        // In edit mode the editor holds the current text. Save trims the surrounding spaces before
        // storing the text on the annotation.
        Find<Editor>(item, editor => editor.Text == "old").Text = "  new text ";
        ((IButton)Find<Button>(item, button => button.Text == "Save")).Clicked();

        Assert.Equal("new text", annotation.Text);
        Assert.Contains(item.GetVisualTreeDescendants().OfType<Label>(), label => label.Text == "new text");
    }

    /// <summary>The UI thread of the tests: work runs at once; the rows' text polls never tick.</summary>
    class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { action(); return true; }
        public IDispatcherTimer CreateTimer() => new IdleTimer();
        public IDispatcher GetForCurrentThread() => this;
    }

    class IdleTimer : IDispatcherTimer
    {
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; }
        public bool IsRunning { get; private set; }
        /// <summary>
        /// Added handlers are dropped and Start only sets IsRunning, so a tick never happens.
        /// </summary>
        public event EventHandler? Tick { add { } remove { } }
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
    }
}
