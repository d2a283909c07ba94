using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The comments panel: a scrolling list of <see cref="AnnotationItem"/> rows with one selected row and at most one
    /// open edit menu, which floats over the list below its more-options button.
    /// </summary>
    internal class CommentsPanel : ContentView
    {
        readonly AbsoluteLayout menuLayer = new() { InputTransparent = false, CascadeInputTransparent = false };

        internal CommentsPanel()
        {
            Content = new Grid { Children = { new ScrollView { Content = ItemsLayout }, menuLayer } };
            BackgroundColor = GetCommentsPanelBackgroundColor();
        }

        /// <summary>Gets the list of rows.</summary>
        internal VerticalStackLayout ItemsLayout { get; } = new() { Spacing = 2 };

        /// <summary>Gets or sets the author of new comments and replies (empty: the annotation's own author or a guest).</summary>
        internal string? Author { get; set; }

        internal Color? CommentsPanelBodyTextColor { get; set; } = Color.FromArgb("#49454F");

        internal Color? CommentsPanelTitleTextColor { get; set; } = Color.FromArgb("#1C1B1F");

        internal Color? CommentsPanelHeaderSeparatorColor { get; set; } = Color.FromArgb("#CAC4D0");

        internal Color? CommentsPanelContentBackgroundColor { get; set; } = Color.FromArgb("#FFFBFE");

        /// <summary>The edit menu now shown, if any.</summary>
        internal Border? _activeEditMenu;

        internal Color? GetCommentsPanelBackgroundColor() => Color.FromArgb("#F7F2FA");

        internal Color? GetCommentsPanelContentBackgroundColor() => CommentsPanelContentBackgroundColor;

        internal Color? GetCommentsPanelItemHoverBackgroundColor() => Color.FromArgb("#E8DEF8");

        internal Color? GetCommentsPanelEditMenuBackgroundColor() => Color.FromArgb("#F3EDF7");

        internal Color? GetCommentsPanelActionButtonBackgroundColor() => Color.FromArgb("#6750A4");

        internal Color? GetCommentsPanelActionButtonTextColor() => Colors.White;

        internal Color? GetCommentsPanelCancelButtonColor() => Color.FromArgb("#6750A4");

        IEnumerable<AnnotationItem> Items => ItemsLayout.Children.OfType<AnnotationItem>();

        /// <summary>Marks <paramref name="item"/> as the selected row; every other row is deselected.</summary>
        internal void SelectAnnotationItem(AnnotationItem item, bool triggeredFromCommentsPanel)
        {
            foreach (var other in Items.Where(other => other != item).ToList())
                other.Deselect();
        }

        /// <summary>Hides the more-options buttons of every reply.</summary>
        internal void HideAllCommentItemMoreOptions()
        {
            foreach (var item in Items)
                item.HideAllReplyMoreButtons();
        }

        /// <summary>Shows <paramref name="editMenu"/> below <paramref name="moreButton"/>, closing any other menu.</summary>
        internal void ShowAnnotationEditMenu(Border editMenu, MaterialIconButton moreButton)
        {
            HideAnnotationEditMenus();
            var position = PositionInPanel(moreButton);
            var x = System.Math.Max(0, position.X + moreButton.Width - editMenu.WidthRequest);
            AbsoluteLayout.SetLayoutBounds(editMenu, new Rect(x, position.Y + moreButton.Height, editMenu.WidthRequest, editMenu.HeightRequest));
            menuLayer.Add(editMenu);
            _activeEditMenu = editMenu;
        }

        /// <summary>Closes the open edit menu.</summary>
        internal void HideAnnotationEditMenus()
        {
            if (_activeEditMenu is null)
                return;
            menuLayer.Remove(_activeEditMenu);
            _activeEditMenu = null;
        }

        Point PositionInPanel(VisualElement view)
        {
            double x = 0, y = 0;
            for (Element? current = view; current is VisualElement visual && current != this; current = current.Parent)
            {
                x += visual.X;
                y += visual.Y;
                if (current is ScrollView scroll)
                    y -= scroll.ScrollY;
            }
            return new Point(x, y);
        }
    }

    /// <summary>
    /// A reply row under an annotation: author, time and text, with a more-options button (shown once the row is
    /// tapped) that deletes the reply.
    /// </summary>
    internal class CommentItem : ContentView
    {
        readonly MaterialIconButton moreButton;

        internal CommentItem(Comment comment, Annotation annotation, StackLayout container, AnnotationItem annotationItem)
        {
            var panel = annotationItem.parentPanel;
            moreButton = new MaterialIconButton
            {
                Text = ToolbarMaterialFontName.MoreOption,
                FontFamily = "MauiMaterialAssets",
                FontSize = 20,
                TextColor = panel?.CommentsPanelBodyTextColor,
                IsVisible = false,
            };
            moreButton.SetAccessibility("More options", "");
            moreButton.Clicked += (sender, e) =>
            {
                annotation.Comments.Remove(comment);
                container.Children.Remove(this);
            };
            var date = comment.ModifiedDate?.ToString("MMM dd, h:mm tt", CultureInfo.InvariantCulture) ?? string.Empty;
            var grid = new Grid
            {
                Padding = new Thickness(46, 4, 0, 4),
                RowSpacing = 2,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 42 } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } },
            };
            grid.Add(new Label { Text = comment.Author, FontSize = 14, LineBreakMode = LineBreakMode.TailTruncation, TextColor = panel?.CommentsPanelTitleTextColor }, 0, 0);
            grid.Add(new Label { Text = date, FontSize = 12, TextColor = panel?.CommentsPanelBodyTextColor }, 0, 1);
            grid.Add(new Label { Text = comment.Text, FontSize = 12, TextColor = panel?.CommentsPanelBodyTextColor }, 0, 2);
            grid.Add(moreButton, 1, 0);
            Grid.SetRowSpan(moreButton, 3);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                annotationItem.HideAllReplyMoreButtons();
                moreButton.IsVisible = true;
            };
            grid.GestureRecognizers.Add(tap);
            Content = grid;
        }

        /// <summary>Hides the more-options button.</summary>
        internal void HideMoreButton()
        {
            moreButton.IsVisible = false;
        }
    }
}
