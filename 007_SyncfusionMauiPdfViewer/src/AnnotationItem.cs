using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;
using Syncfusion.Maui.ListView;
using System.Linq;
using System.Globalization;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.ApplicationModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A comments panel row for one annotation. It shows a type icon, author, modified time and
    /// text, with an edit or delete menu and a list of replies. The text is kept in sync with free
    /// text and sticky note content through events and polling.
    /// </summary>
    internal class AnnotationItem : ContentView
    {
        private readonly Grid contentGrid;
        private readonly StackLayout repliesContainer;
        private readonly BoxView separator;
        private readonly Button addReplyButton;
        private Border replyInputBorder;
        private readonly Label commentLabel;
        private readonly Button moreOptionsButton;
        private Border _editInputContainer;
        // Reference to the date label so editing a comment can
        // refresh the displayed timestamp to reflect the save time.
        private readonly Label _dateLabelReference;
        /// <summary>
        /// While true, hover styling is ignored and closing the reply input brings the add-reply
        /// button back.
        /// </summary>
        private bool isSelected = false;
        internal CommentsPanel parentPanel;
        public Border MainBorder;
        private readonly CustomBorder editMenu;
        private Syncfusion.Maui.ListView.SfListView editListItem;
        /// <summary>
        /// The last text seen by the free text poll. The label is refreshed only when the current
        /// text differs from it under ordinal comparison.
        /// </summary>
        private string _freeTextSnapshot;
        private string _stickyTextSnapshot;
        /// <summary>
        /// Tracks which more-options button opened the menu, so a second click on it closes the
        /// menu instead of reopening it.
        /// </summary>
        private MaterialIconButton _lastClickedMoreOptionsButton = null;

        /// <summary>
        /// Gets the underlying annotation object bound to this list item.
        /// </summary>
        public Annotation Annotation { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationItem"/> class.
        /// </summary>
        /// <param name="annotation">The annotation associated with this item.</param>
        /// <param name="panel">The parent comments panel.</param>
        public AnnotationItem(Annotation annotation, CommentsPanel panel)
        {
            Annotation = annotation;
            this.parentPanel = panel;

            this.editMenu = CreateEditMenu();

            // The outer border carries the selection and hover colors. The grid inside keeps the
            // content background.
            MainBorder = new Border

            {
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle() { CornerRadius = 4 },
                Stroke = parentPanel?.GetCommentsPanelContentBackgroundColor(),
                StrokeThickness = 1,
                BackgroundColor = parentPanel?.GetCommentsPanelBackgroundColor(),
                Margin = new Thickness(4, 2, 4, 2)
            };

            editMenu?.SetAccessibility("Annotation Edit Menu", "");
            SemanticProperties.SetDescription(editMenu, "Menu containing options to edit or delete the annotation.");

            // Content grid with controlled row and column spacing.
            contentGrid = new Grid
            {
                Padding = new Thickness(16, 12),
                RowSpacing = 4,
                ColumnSpacing = 6,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 24 },            //Leading cell
                     new ColumnDefinition { Width = GridLength.Star },  //Preview
                     new ColumnDefinition { Width = 42 }                //More options button
                },
                BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor(),
            };
            contentGrid.SetAccessibility( "Annotation item" , "");

            // Annotation type icon (Material icon) - keep the reference so we can measure it
            var typeIconLabel = new Label
            {
                WidthRequest = 18,
                HeightRequest = 18,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 0, 0),
                FontFamily = "MauiMaterialAssets",
                TextColor = parentPanel?.CommentsPanelBodyTextColor
            };
            typeIconLabel.Text = GetAnnotationTypeIcon(annotation);

            // Author Name
            string authorName;
            // The panel's author takes priority over the author stored on the annotation. The
            // localized guest name is used only when both are empty.
            if (!string.IsNullOrEmpty(parentPanel?.Author))
            {
                authorName = parentPanel.Author;
            }
            else if (!string.IsNullOrEmpty(annotation.Author))
            {
                authorName = annotation.Author;
            }
            else
            {
                authorName = SfPdfViewerResources.GetLocalizedString("GuestUser") ?? "Guest User";
            }
            var authorNameLabel = new Label
            {
                Text = authorName,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
                TextColor = parentPanel?.CommentsPanelTitleTextColor
            };
            authorNameLabel.SetAccessibility(authorName, "");

            // Timestamp
            var date = DateTime.Now.ToString("MMM dd, h:mm tt");
            // This overwrites the current-time value above, so the label always shows the
            // annotation's own ModifiedDate. The invariant format gives English month names, for
            // example "Mar 05, 3:07 PM".
            date = annotation.ModifiedDate.ToString("MMM dd, h:mm tt", CultureInfo.InvariantCulture);
            var annotationTime = new Label
            {
                Text = date,
                FontSize = 12,
                TextColor = parentPanel?.CommentsPanelBodyTextColor
            };
            annotationTime.SetAccessibility(date, "");
            SemanticProperties.SetDescription(annotationTime, $"Last modified on {date}.");
            _dateLabelReference = annotationTime;

            // Actual Text

            commentLabel = new Label
            {
                FontSize = 12,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
            };
            commentLabel.SetAccessibility( "", "");
            // The description is set while the label text is still empty, so it is always the
            // fallback text and does not carry the annotation's content.
            SemanticProperties.SetDescription(commentLabel, string.IsNullOrWhiteSpace(commentLabel.Text) ? "Annotation text content." : commentLabel.Text);
            if (!string.IsNullOrEmpty(annotation.Text))
                commentLabel.Text = annotation.Text;
            else
            {
                // This derives a display name from the type name. For example
                // "Syncfusion.Maui.PdfViewer.SquareAnnotation" becomes "Square". Replace removes
                // every occurrence of "Annotation", not only the suffix.
                string type = annotation.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty).Replace("Annotation", string.Empty);
                // Open-ended lines, cloudy polygons and signatures get their own names. The same
                // checks pick their icons in GetAnnotationTypeIcon, so the two should change
                // together.
                if ((annotation is LineAnnotation lineAnnotation) && lineAnnotation.LineEndingStyle.Equals(LineEndingStyle.Open))
                {
                    commentLabel.Text = SfPdfViewerResources.GetLocalizedString("Arrow") ?? "Arrow" ;
                }
                else if ((annotation is PolygonAnnotation polygonAnnotation) && polygonAnnotation.BorderStyle.Equals(BorderStyle.Cloudy))
                {
                    commentLabel.Text = SfPdfViewerResources.GetLocalizedString("Cloud") ?? "Cloud";
                }
                else if ((annotation is StampAnnotation stampAnnotation && stampAnnotation.IsSignature)
                    || (annotation is InkAnnotation inkAnnotation && inkAnnotation.IsSignature))
                {
                    commentLabel.Text = SfPdfViewerResources.GetLocalizedString("Signature") ?? "Signature";
                }
                else
                {
                    commentLabel.Text = type;
                }
            }
            // The free text is refreshed three ways: immediately, on PropertyChanged, and by a 200
            // ms poll. The poll catches text changes that raise no event.
            if (annotation is FreeTextAnnotation freeText)
            {
                UpdateCommentFromFreeText(freeText);
                freeText.PropertyChanged += FreeText_PropertyChanged;
                _freeTextSnapshot = freeText.Text;
                // Poll the free text content while the item is attached so external edits are reflected.
                Dispatcher.StartTimer(TimeSpan.FromMilliseconds(200), () =>
                {
                    // The timer callback returns false once the item is detached from its parent
                    // or window, which stops the polling for good. Reattaching the same item does
                    // not restart it.
                    if (Parent == null || Window == null)
                        return false;
                    string currentText = freeText.Text;
                    if (!string.Equals(currentText, _freeTextSnapshot, StringComparison.Ordinal))
                    {
                        UpdateCommentFromFreeText(freeText);
                        _freeTextSnapshot = currentText;
                    }
                    return true;
                });
            }
            
            // Subscribe to the StickyNote content so the comments panel reflects
            // content changes (edit or delete) in real time, matching the behavior
            // already in place for FreeText annotations.
            if (annotation is StickyNoteAnnotation stickyNote)
            {
                UpdateCommentFromSticky(stickyNote);
                stickyNote.PropertyChanged += Sticky_PropertyChanged;
                // A null sticky text is stored as an empty string, so a change from null to empty
                // is not seen as an edit by the ordinal comparison below.
                _stickyTextSnapshot = stickyNote.Text ?? string.Empty;
                Dispatcher.StartTimer(TimeSpan.FromMilliseconds(150), () =>
                {
                    // As with the free text poll, returning false when the item has no parent or
                    // window ends this 150 ms timer permanently.
                    if (Parent == null || Window == null)
                        return false;
                    string currentText = stickyNote.Text ?? string.Empty;
                    if (!string.Equals(currentText, _stickyTextSnapshot, StringComparison.Ordinal))
                    {
                        // The snapshot is updated right away, before the queued label update runs.
                        // This means a change is reported only once even if several ticks pass
                        // before the main thread catches up.
                        MainThread.BeginInvokeOnMainThread(() => UpdateCommentFromSticky(stickyNote));
                        _stickyTextSnapshot = currentText;
                    }
                    return true;
                });
            }
            
            string repliesText = SfPdfViewerResources.GetLocalizedString("Replies") ?? "Replies";
            moreOptionsButton = new MaterialIconButton
            {
                Text = ToolbarMaterialFontName.MoreOption,
                FontFamily = "MauiMaterialAssets",
                FontSize = 20,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                IsVisible = false
            };
            moreOptionsButton.SetAccessibility( "More options" , "");
            moreOptionsButton.Clicked += MoreOptionsButton_Clicked;
            // The icon spans all four rows so the text column lines up beneath the author. The
            // more-options button below does the same in the last column.
            contentGrid.Add(typeIconLabel, 0, 0);
            Microsoft.Maui.Controls.Grid.SetRowSpan(typeIconLabel, 4);
            
            // Init the other labels
            contentGrid.Add(authorNameLabel, 1, 0);
            contentGrid.Add(annotationTime, 1, 1);

            contentGrid.Add(commentLabel, 1, 2);
            contentGrid.Add(moreOptionsButton, 2, 0);
            Microsoft.Maui.Controls.Grid.SetRowSpan(moreOptionsButton, 4);

            repliesContainer = new StackLayout
            {
                IsVisible = false,
                Spacing = 10,
                BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor()
            };

            separator = new BoxView
            {
                HeightRequest = 1,
                IsVisible = false,
                Color = parentPanel?.CommentsPanelHeaderSeparatorColor,
            };

            addReplyButton = new Button
            {
                Text = SfPdfViewerResources.GetLocalizedString("AddReply") ?? "Add Reply",
                BackgroundColor = parentPanel?.GetCommentsPanelActionButtonBackgroundColor(),
                TextColor = parentPanel?.GetCommentsPanelActionButtonTextColor(),
                CornerRadius = 20,
                HeightRequest = 40,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 8, 16, 8),
                IsVisible = false
            };
            addReplyButton.SetAccessibility( "Add Reply" , "");
            SemanticProperties.SetDescription(addReplyButton, "Adds a new reply to this annotation.");
            // The replies list and separator are visible from the start. Only the add-reply button
            // waits for Select to show it.
            repliesContainer.IsVisible = true;
            separator.IsVisible = true;
            var tapAnnotationItem = new TapGestureRecognizer();
            tapAnnotationItem.Tapped += OnAnnotationTapped;
            contentGrid.GestureRecognizers.Add(tapAnnotationItem);
            addReplyButton.Clicked += AddReply_Tapped;
            var stackLayout = new StackLayout { Spacing = 0 };
            stackLayout.Children.Add(contentGrid);
            stackLayout.Children.Add(repliesContainer);
            stackLayout.Children.Add(separator);
            stackLayout.Children.Add(addReplyButton);
            MainBorder.Content = stackLayout;
            Content = MainBorder;
            if (annotation.Comments != null && annotation.Comments.Count > 0)
            {
                foreach (var reply in annotation.Comments)
                {
                    // Each reply row gets the annotation, the shared container and this item, so
                    // it can act on the list and the parent item.
                    var replyItem = new CommentItem(reply, annotation, repliesContainer, this);
                    replyItem.BindingContext = annotation;
                    repliesContainer.Children.Add(replyItem);
                }
            }
        }

        private void FreeText_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Both a Text change and the "MarkAnnotationViewDirty" notification refresh the label.
            // The update is marshalled to the main thread because the event may be raised
            // elsewhere.
            if (sender is FreeTextAnnotation freeText && (e.PropertyName == "Text" || e.PropertyName == "MarkAnnotationViewDirty"))
            {
                MainThread.BeginInvokeOnMainThread(() => UpdateCommentFromFreeText(freeText));
            }
        }

        private void UpdateCommentFromFreeText(FreeTextAnnotation freeText)
        {
            // Blank or whitespace text, or the text the label already shows, leaves both the label
            // and the date unchanged. Only new non-blank text resets ModifiedDate to now.
            if (!string.IsNullOrWhiteSpace(freeText.Text) && freeText.Text != commentLabel.Text)
            {
                commentLabel.Text = freeText.Text;
                Annotation.ModifiedDate = DateTime.Now;
                if (_dateLabelReference != null)
                    _dateLabelReference.Text = Annotation.ModifiedDate.ToString("MMM dd, h:mm tt", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Handles StickyNote content changes (edit/delete) so the comments
        /// panel updates in real time, mirroring <see cref="FreeText_PropertyChanged"/>.
        /// </summary>
        private void Sticky_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This mirrors the free text handler. Only "Text" and "MarkAnnotationViewDirty"
            // trigger a refresh, and it runs on the main thread.
            if (sender is StickyNoteAnnotation sticky && (e.PropertyName == "Text" || e.PropertyName == "MarkAnnotationViewDirty"))
            {
                MainThread.BeginInvokeOnMainThread(() => UpdateCommentFromSticky(sticky));
            }
        }

        /// <summary>
        /// Mirrors the FreeText update path for <see cref="StickyNoteAnnotation"/>:
        /// copies changed content into the comment label and refreshes the
        /// edited timestamp so the panel reflects content changes immediately.
        /// </summary>
        private void UpdateCommentFromSticky(StickyNoteAnnotation sticky)
        {
            if (!string.IsNullOrWhiteSpace(sticky.Text) && sticky.Text != commentLabel.Text)
            {
                commentLabel.Text = sticky.Text;
                Annotation.ModifiedDate = DateTime.Now;
                if (_dateLabelReference != null)
                    _dateLabelReference.Text = Annotation.ModifiedDate.ToString("MMM dd, h:mm tt", CultureInfo.InvariantCulture);
            }
        }

        private void OnAnnotationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is FreeTextAnnotation freeText)
            {
                if (e.PropertyName == nameof(FreeTextAnnotation.Text) || e.PropertyName == "Text" || e.PropertyName == "MarkAnnotationViewDirty")
                {
                    UpdateCommentFromFreeText(freeText);
                }
            }
        }

        /// <summary>
        /// Creates and configures the edit menu for the annotation item.
        /// </summary>
        /// <returns>The configured custom border containing the edit menu.</returns>
        private CustomBorder CreateEditMenu()
        {
            var editMenu = new CustomBorder
            {
                WidthRequest = 130,
                HeightRequest = 110,
                Stroke = Colors.Transparent,
                BackgroundColor = parentPanel?.GetCommentsPanelEditMenuBackgroundColor()
            };
            string editLabel = SfPdfViewerResources.GetLocalizedString("Edit") ?? "Edit";
            string deleteLabel = SfPdfViewerResources.GetLocalizedString("Delete") ?? "Delete";
            var itemSource = new List<string> { editLabel, deleteLabel };

            editMenu.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = (CornerRadius)5,
            };
            editMenu.Shadow = new Shadow
            {
                Brush = new SolidColorBrush(Color.FromArgb("#000000")),
                Offset = new Point(1, 3),
                Radius = 5,
                Opacity = 0.3f
            };
            editListItem = new Syncfusion.Maui.ListView.SfListView()
            {
                AutoFitMode = Syncfusion.Maui.ListView.AutoFitMode.DynamicHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                SelectionBackground = parentPanel?.CommentsPanelContentBackgroundColor,   
                ItemsSource = itemSource
            };
            editListItem.ItemSize = 20d;
            editListItem.ItemTapped += EditListItem_ItemTapped;
            editMenu.Content = editListItem;
            return editMenu;
        }

        private void EditListItem_ItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            string editLabel = SfPdfViewerResources.GetLocalizedString("Edit") ?? "Edit";
            string deleteLabel = SfPdfViewerResources.GetLocalizedString("Delete") ?? "Delete";
            // Menu items are matched by their localized text, so these lookups must return the
            // same strings used when the menu was built in CreateEditMenu. A null data item
            // matches neither.
            string item = e.DataItem?.ToString() ?? string.Empty;
            if (item == editLabel)
            {
                ShowInlineEditInput();
            }
            else if (item == deleteLabel)
            {
                RemoveAnnotation(this.Annotation);
            }
            // The menu is hidden after any tap, including one that matched neither item.
            parentPanel?.HideAnnotationEditMenus();
        }

        private void RemoveAnnotation(Annotation annotation)
        {
            if (annotation == null) return;
            // The viewer is expected exactly three parents above the panel. If the layout nesting
            // differs, the cast yields null and the delete does nothing.
            var pdfViewer = parentPanel?.Parent?.Parent?.Parent as SfPdfViewer;
            if (pdfViewer != null)
            {
                pdfViewer.RemoveAnnotation(annotation);
            }
        }

        /// <summary>
        /// Closes the reply input row and restores the separator and reply button.
        /// </summary>
        internal void CloseReplyInput()
        {
            if (replyInputBorder != null)
            {
                repliesContainer.Children.Remove(replyInputBorder);
                replyInputBorder = null;
                this.separator.IsVisible = true;
                // After the reply input closes, the add-reply button comes back only if this item
                // is still selected.
                this.addReplyButton.IsVisible = this.isSelected;
            }
        }

        /// <summary>
        /// Displays the more options button for this annotation item.
        /// </summary>
        internal void ShowMoreButton()
        {
            if (moreOptionsButton != null)
                moreOptionsButton.IsVisible = true;
        }

        internal void HideAllReplyMoreButtons()
        {
            // hide the all the reply more button
            foreach (var reply in repliesContainer.Children.OfType<CommentItem>())
                reply.HideMoreButton();
        }


        /// <summary>
        /// Hides the more options button for this annotation item.
        /// </summary>
        internal void HideMoreButton()
        {
            if (moreOptionsButton != null)
                moreOptionsButton.IsVisible = false;
            RemoveMoreMenu();
        }

        private void RemoveMoreMenu()
        {
            parentPanel?.HideAnnotationEditMenus();
        }

        private void MoreOptionsButton_Clicked(object sender, EventArgs e)
        {
            if (this.editMenu != null && sender is MaterialIconButton moreButton)
            {
                
                // Clicking the same more-options button while its menu is open closes the menu.
                // Any other case opens it and records that button as the last one clicked.
                if (parentPanel?._activeEditMenu == editMenu && _lastClickedMoreOptionsButton == moreButton)
                {
                    parentPanel?.HideAnnotationEditMenus();
                    _lastClickedMoreOptionsButton = null;
                }
                else
                {
                    parentPanel?.ShowAnnotationEditMenu(editMenu, moreButton);
                    _lastClickedMoreOptionsButton = moreButton;
                }
            }
        }

        /// <summary>
        /// Applies hover state styling to the annotation item.
        /// </summary>
        /// <param name="isHovered">True when the pointer is over the item.</param>
        public void ApplyHoverState(bool isHovered)
        {
            // if annotation is selected (highlighted by user), never change the background color
            if (isSelected)
            {
                return;
            }

            // if not selected, toggle background on hover
            if (isHovered)
            {
                this.MainBorder.BackgroundColor = parentPanel?.GetCommentsPanelItemHoverBackgroundColor();
                this.BackgroundColor = parentPanel?.GetCommentsPanelBackgroundColor();
            }
            else
            {
                this.MainBorder.BackgroundColor = parentPanel?.GetCommentsPanelBackgroundColor(); // original color
            }
        }

        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
#if WINDOWS
            if (Handler?.PlatformView != null)
            {
                // PlatformView is the native control instance (e.g., WinUI FrameworkElement)
                var nativeView = Handler.PlatformView as Microsoft.UI.Xaml.FrameworkElement;
                if (nativeView != null)
                {
                    // These handlers are attached each time a native view is set, and are never
                    // detached here.
                    nativeView.PointerEntered += (s, e) => ApplyHoverState(true);
                    nativeView.PointerExited += (s, e) => ApplyHoverState(false);
                }
            }
#endif
        }

        /// <summary>
        /// Selects the annotation item and optionally opens reply input.
        /// </summary>
        /// <param name="allowReplyInputOnEmpty">Whether reply input should be shown when there are no replies.</param>
        /// <param name="showMore">Whether to display the more-options button.</param>
        /// <param name="triggeredFromCommentsPanel">Indicates whether selection is triggered from comments panel.</param>
        public void Select(bool allowReplyInputOnEmpty, bool showMore, bool triggeredFromCommentsPanel = false)
        {
            if (parentPanel != null)
            {
                parentPanel.HideAnnotationEditMenus();
                parentPanel.HideAllCommentItemMoreOptions();
            }

            isSelected = true;
            // Selection uses the same color as hover, and ApplyHoverState leaves it alone while
            // isSelected is true.
            this.MainBorder.BackgroundColor = parentPanel?.GetCommentsPanelItemHoverBackgroundColor(); // highlight color
            this.MainBorder.StrokeThickness = 1;
            this.repliesContainer.IsVisible = true;
            this.separator.IsVisible = true;
            this.addReplyButton.IsVisible = true;
            if (moreOptionsButton != null)
                moreOptionsButton.IsVisible = showMore;
            // The reply input opens on its own only when the tap came from the comments panel, the
            // caller allows it, the annotation has no replies, and no reply input is already open.
            if (triggeredFromCommentsPanel && allowReplyInputOnEmpty && ((Annotation.Comments == null) || Annotation.Comments.Count == 0) 
                && (this.replyInputBorder == null))
            {
                // The separator is hidden while the reply input is shown. Closing or submitting
                // the input restores it.
                this.separator.IsVisible = false;
                ShowAddReplyInput(Annotation);
            }
        }

        /// <summary>
        /// Deselects the annotation item and resets visual state.
        /// </summary>
        public void Deselect()
        {
            isSelected = false;
            if (moreOptionsButton != null)
                moreOptionsButton.IsVisible = false;
            parentPanel?.HideAnnotationEditMenus();
            this.MainBorder.BackgroundColor = parentPanel?.GetCommentsPanelBackgroundColor(); // back to original
            this.MainBorder.StrokeThickness = 1;
            // Closing the reply input restores the add-reply button based on isSelected.
            // isSelected is already false here, and the button is hidden explicitly right after.
            this.CloseReplyInput();
            this.addReplyButton.IsVisible = false;
        }

        private void OnAnnotationTapped(object sender, TappedEventArgs e)
        {
            parentPanel?.HideAllCommentItemMoreOptions();
            // Refresh free text comment label before highlighting
            if (this.Annotation is FreeTextAnnotation freeText) UpdateCommentFromFreeText(freeText);

            this.Select(allowReplyInputOnEmpty: true, showMore: true, triggeredFromCommentsPanel: true);
            // The panel is told about the selection after the local Select. Select has already
            // cleared the other items' menus and more-option buttons.
            parentPanel?.SelectAnnotationItem(this, true);
            this.ShowMoreButton();
        }

        private string GetAnnotationTypeIcon(Annotation annotation)
        {
            // The order of cases matters. Guarded cases such as signature stamps, signature ink,
            // open lines and cloudy polygons must come before the general case for the same type,
            // or they would never match. Types not listed get a plain bullet.
            string result = annotation switch
            {
                SquareAnnotation => ToolbarMaterialFontName.Rectangle,
                CircleAnnotation => ToolbarMaterialFontName.Circle,
                StampAnnotation stampAnnotation when stampAnnotation.IsSignature => ToolbarMaterialFontName.Signature,
                FreeTextAnnotation => ToolbarMaterialFontName.FreeText,
                HighlightAnnotation => ToolbarMaterialFontName.Highlight,
                InkAnnotation inkAnnotation when inkAnnotation.IsSignature => ToolbarMaterialFontName.Signature,
                InkAnnotation => ToolbarMaterialFontName.Ink,
                LineAnnotation lineAnnotation when lineAnnotation.LineEndingStyle == LineEndingStyle.Open => ToolbarMaterialFontName.Arrow,
                LineAnnotation => ToolbarMaterialFontName.Line,
                PolygonAnnotation polygonAnnotation when polygonAnnotation.BorderStyle == BorderStyle.Cloudy => ToolbarMaterialFontName.Cloud,
                PolygonAnnotation => ToolbarMaterialFontName.Polygon,
                PolylineAnnotation => ToolbarMaterialFontName.Polyline,
                SquigglyAnnotation => ToolbarMaterialFontName.Squiggly,
                StickyNoteAnnotation => ToolbarMaterialFontName.StickyNoteIcons,
                StampAnnotation => ToolbarMaterialFontName.Stamp,
                StrikeOutAnnotation => ToolbarMaterialFontName.StrikeThrough,
                UnderlineAnnotation => ToolbarMaterialFontName.Underline,
                _ => "●"
            };
            return result;
        }

        private void AddReply_Tapped(object sender, EventArgs e)
        {
            this.separator.IsVisible = false;

            // The add-reply button always opens the input, whether or not replies already exist.
            ShowAddReplyInput(Annotation);
        }

        private void RestoreAnnotationTextLabel()
        {
            // Remove edit input container
            if (_editInputContainer != null && contentGrid != null)
            {
                contentGrid.Children.Remove(_editInputContainer);
                _editInputContainer = null;
            }

            // Restore the comment label
            if (commentLabel != null && contentGrid != null && !contentGrid.Children.Contains(commentLabel))
            {
                commentLabel.IsVisible = true;
                contentGrid.Add(commentLabel, 1, 2);
            }
        }

        private void ShowInlineEditInput()
        {
            if (contentGrid == null || commentLabel == null) return;

            // Remove existing edit input container if there is one
            if (_editInputContainer != null)
            {
                contentGrid.Children.Remove(_editInputContainer);
                _editInputContainer = null;
            }

            // The label is taken out of the grid while editing, and the edit container takes its
            // cell at row 2, column 1.
            if (contentGrid.Children.Contains(commentLabel))
            {
                contentGrid.Children.Remove(commentLabel);
            }

            // A hairline wrapping the whole edit area, acting as the focus ring
            _editInputContainer = new Border
            {
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                Stroke = parentPanel?.CommentsPanelHeaderSeparatorColor,
                StrokeThickness = 0.5,
                BackgroundColor = parentPanel?.GetCommentsPanelItemHoverBackgroundColor(),
                Margin = new Thickness(0, 2, 0, 0),
                Padding = new Thickness(8, 6),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
            };

            var stack = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1) }, // hairline
                }
            };

            // Inline edit text editor
            var commentEntry = new CustomizedEditor
            {
                Text = this.Annotation.Text,
                PlaceholderColor = parentPanel?.CommentsPanelBodyTextColor,
                Placeholder = SfPdfViewerResources.GetLocalizedString("EditYourComment") ?? "Edit your comment...",
                HeightRequest = 34,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor(),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill
            };
            commentEntry.SetAccessibility("Edit annotation text input", "");
            SemanticProperties.SetDescription(commentEntry, "Edit the text content of this annotation.");
            // SfTextInputLayout hosts the editor flush with no outline of its own; the wrapping
            // container above supplies the themed hairline frame.
            var commentEntryLayout = new Syncfusion.Maui.Core.SfTextInputLayout
            {
                ContainerType = Syncfusion.Maui.Core.ContainerType.Filled,
                Stroke = Colors.Transparent,
                ShowHint = false,
                ShowHelperText = false,
                ReserveSpaceForAssistiveLabels = false,
                Content = commentEntry,
                ContainerBackground = parentPanel?.GetCommentsPanelContentBackgroundColor(),
                InputViewPadding = 0,
                FocusedStrokeThickness = 0,
                UnfocusedStrokeThickness = 0,
            };

            var entryLine = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = parentPanel?.CommentsPanelBodyTextColor,
                HorizontalOptions = LayoutOptions.Fill
            };

            stack.Add(commentEntryLayout, 0, 0);
            stack.Add(entryLine, 0, 1);

            // Row for icon buttons (right aligned)
            var buttonRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 8,
                Margin = new Thickness(0, 6, 0, 0)
            };
            // Cancel button
            var cancelButton = new Button
            {
                Text = SfPdfViewerResources.GetLocalizedString("Cancel"),
                BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor(),
                TextColor = parentPanel?.GetCommentsPanelCancelButtonColor(),
                CornerRadius = 18,
                FontSize = 13,
                HeightRequest = 32,
                Padding = new Thickness(10, 4)
            };
            cancelButton.SetAccessibility("Cancel", "");
            SemanticProperties.SetDescription(cancelButton, "Cancels the current action.");
            // Save/Apply button
            var saveButton = new Button
            {
                Text = SfPdfViewerResources.GetLocalizedString("Save"),
                BackgroundColor = parentPanel?.GetCommentsPanelActionButtonBackgroundColor(),
                TextColor = parentPanel?.GetCommentsPanelActionButtonTextColor(),
                CornerRadius = 18,
                FontSize = 13,
                HeightRequest = 32,
                Padding = new Thickness(12, 4),
                IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text) && commentEntry.Text != (this.Annotation.Text ?? string.Empty)
            };
            saveButton.SetAccessibility("Save", "");
            SemanticProperties.SetDescription(saveButton, "Saves the changes made to the annotation.");

            buttonRow.Children.Add(cancelButton);
            buttonRow.Children.Add(saveButton);

            var innerStack = new StackLayout { Spacing = 6 };
            innerStack.Children.Add(stack);
            innerStack.Children.Add(buttonRow);
            _editInputContainer.Content = innerStack;

            contentGrid.Add(_editInputContainer, 1, 2);
            // Spanning two columns lets the editor use the preview column and the more-options
            // column together.
            contentGrid.SetColumnSpan(_editInputContainer, 2);
            commentEntry.Focus();

            // Comment text changed -> enable/disable Save
            commentEntry.TextChanged += (s, e) => saveButton.IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text) && commentEntry.Text != (this.Annotation.Text ?? string.Empty);

            // Handlers
            cancelButton.Clicked += (s, e) => RestoreAnnotationTextLabel();

            // apply logic for written text
            saveButton.Clicked += (s, e) =>
            {
                // The text is trimmed before it is stored. If nothing is left, the annotation is
                // unchanged, but the editor still closes.
                var newText = commentEntry.Text?.Trim();
                if (!string.IsNullOrEmpty(newText))
                {
                    if (this.Annotation is FreeTextAnnotation freeText)
                    {
                        freeText.Text = newText;
                        // Free text and sticky notes are written through their own types and
                        // marked confirmed. Other annotations only get their Text set.
                        freeText.IsConfirmed = true;
                    }
                    else if (this.Annotation is StickyNoteAnnotation stickyNote)
                    {
                        stickyNote.Text = newText;
                        // Mark the sticky as confirmed so the pending wrapper cannot be
                        // discarded by any dirty-state-driven removal once the user saves.
                        stickyNote.IsConfirmed = true;
                    }
                    else
                    {
                        this.Annotation.Text = newText;
                    }

                    // Reflect in comments panel immediately
                    commentLabel.Text = newText;

                    // Refresh modified timestamp on edit
                    Annotation.ModifiedDate = DateTime.Now;
                    if (_dateLabelReference != null)
                        _dateLabelReference.Text = Annotation.ModifiedDate.ToString("MMM dd, h:mm tt", CultureInfo.InvariantCulture);
                }
                // Restore the text label after editing
                RestoreAnnotationTextLabel();
            };
        }

        internal void ShowAddReplyInput(Annotation annotation)
        {
            // Avoid duplicate panels
            if (replyInputBorder != null)
            {
                repliesContainer.Children.Remove(replyInputBorder);
                replyInputBorder = null;
            }

            // Panel wrapper similar to main comment row
            replyInputBorder = new Border
            {
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 8 },
                Stroke = parentPanel?.CommentsPanelHeaderSeparatorColor,
                StrokeThickness = 0.5,
                BackgroundColor = parentPanel?.GetCommentsPanelItemHoverBackgroundColor(), // subtle highlight for edit
                Margin = new Thickness(8, 8, 8, 8),
                Padding = new Thickness(2)
            };

            // Use a Grid for more controlled layout
            var grid = new Grid
            {
                Padding = new Thickness(12),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 24 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Author icon
            var authorIcon = new Label
            {
                WidthRequest = 18,
                HeightRequest = 18,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 5, 0),
                FontFamily = "Roboto",
                TextColor = parentPanel?.CommentsPanelBodyTextColor
            };
            authorIcon.Text = GetAnnotationTypeIcon(this.Annotation);

            // Unlike the main author label, a reply's author ignores the annotation's own author
            // and uses the panel author or the guest name.
            string defaultAuthor;
            if (!string.IsNullOrEmpty(parentPanel?.Author))
                defaultAuthor = parentPanel.Author;
            else
                defaultAuthor = SfPdfViewerResources.GetLocalizedString("GuestUser") ?? "Guest User";
            // Author + timestamp
            var authorName = defaultAuthor;
            var authorLabel = new Label
            {
                Text = authorName,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
                TextColor = parentPanel?.CommentsPanelTitleTextColor
            };
            var timestampLabel = new Label
            {
                Text = DateTime.Now.ToString("MMM dd, h:mm tt"),
                FontSize = 12,
                TextColor = parentPanel?.CommentsPanelBodyTextColor
            };

            // Input box
            var inputGrid = new Grid
            {
                Margin = new Thickness(0, 8, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1) }
                }
            };
            string placeholder = SfPdfViewerResources.GetLocalizedString("AddYourComment") ?? "Add a comment...";
            // Add-comment form rendering: location: add comment window : comments input
            // Using same input format for both the renderings
            var commentEntry = new CustomizedEditor
            {
                Placeholder = placeholder,
                PlaceholderColor = parentPanel?.CommentsPanelBodyTextColor,
                HeightRequest = 46,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor(),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Fill
            };
            commentEntry.SetAccessibility("Edit annotation text input", "");
            var commentEntryLayout = new Syncfusion.Maui.Core.SfTextInputLayout
            {
                ContainerType = Syncfusion.Maui.Core.ContainerType.Filled,
                Stroke = Colors.Transparent,
                ShowHint = false,
                ShowHelperText = false,
                ReserveSpaceForAssistiveLabels = false,
                Content = commentEntry,
                ContainerBackground = parentPanel?.GetCommentsPanelContentBackgroundColor(),
                InputViewPadding = 0,
                FocusedStrokeThickness = 0,
                UnfocusedStrokeThickness = 0,
            };
            var entryLine = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = parentPanel?.CommentsPanelBodyTextColor,
                HorizontalOptions = LayoutOptions.Fill
            };
            inputGrid.Add(commentEntryLayout, 0, 0);
            inputGrid.Add(entryLine, 0, 1);

            // Buttons
            var buttonStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 8,
                Padding = new Thickness(0, 12, 0, 0)
            };
            var cancelButton = new Button { Text = SfPdfViewerResources.GetLocalizedString("Cancel") ?? "Cancel", BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor(), TextColor = parentPanel?.GetCommentsPanelCancelButtonColor(), BorderColor = parentPanel?.CommentsPanelContentBackgroundColor, CornerRadius = 20, FontSize = 14 };
            cancelButton.SetAccessibility("Cancel reply button", "");
            // Reply starts disabled and is enabled only while the input holds non-blank text.
            var replyButton = new Button { Text = SfPdfViewerResources.GetLocalizedString("Reply") ?? "Reply", BackgroundColor = parentPanel?.GetCommentsPanelActionButtonBackgroundColor(), TextColor = parentPanel?.GetCommentsPanelActionButtonTextColor(), CornerRadius = 20, FontSize = 14, HorizontalOptions = LayoutOptions.End, IsEnabled = false };
            replyButton.SetAccessibility("Reply", "");
            SemanticProperties.SetDescription(replyButton, "Submits the reply for this annotation.");
            buttonStack.Children.Add(cancelButton);
            buttonStack.Children.Add(replyButton);

            grid.Add(authorLabel, 0, 0);
            grid.Add(timestampLabel, 0, 1);
            Microsoft.Maui.Controls.Grid.SetColumnSpan(authorLabel, 2);
            Microsoft.Maui.Controls.Grid.SetColumnSpan(timestampLabel, 2);
            grid.Add(inputGrid, 0, 2);
            Microsoft.Maui.Controls.Grid.SetColumnSpan(inputGrid, 2);
            grid.Add(buttonStack, 0, 3);
            Microsoft.Maui.Controls.Grid.SetColumnSpan(buttonStack, 2);

            replyInputBorder.Content = grid;
            // Insert into repliesContainer
            repliesContainer.Children.Add(replyInputBorder);

            commentEntry.Focus();

            // --- Events ---
            commentEntry.TextChanged += (s, e) => replyButton.IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text);

            cancelButton.Clicked += (s, e) =>
            {
                // The input row is removed from the view here, but replyInputBorder still refers
                // to it. CloseReplyInput will therefore try to remove it again.
                repliesContainer.Children.Remove(replyInputBorder);
                this.separator.IsVisible = true;
            };

            replyButton.Clicked += (s, e) =>
            {
                if (!string.IsNullOrWhiteSpace(commentEntry.Text))
                {
                    // The author is the one taken when the input opened, not read again at submit
                    // time. The reply text is stored untrimmed.
                    AddNewReply(commentEntry.Text, authorName);
                    repliesContainer.Children.Remove(replyInputBorder);
                    this.separator.IsVisible = true;
                }
            };
        }

        private void AddNewReply(string replyText, string author)
        {
            if (string.IsNullOrWhiteSpace(replyText)) return;
            var newReply = new Comment
            {
                Text = replyText,
                Author = author,
                ModifiedDate = DateTime.Now
            };
            // update annotation model
            this.Annotation.Comments.Add(newReply);

            // add UI row into repliesContainer
            var replyUi = new CommentItem(newReply, this.Annotation, repliesContainer, this);
            // The new row is appended after the reply input, which is removed right after this
            // call by the Reply handler.
            repliesContainer.Children.Add(replyUi);
        }
    }
}
