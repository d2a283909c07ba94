/*
 * Turns the base chat control into the assistant's chat surface. The constructor connects the
 * owning SfAIAssistView's item template, empty view and scroll-to-bottom settings to the inherited
 * list and properties. Overrides send taps, long presses and send requests back to that owner.
 * CreateMainContent adds a row at the bottom of the list that holds a stop-responding chip and the
 * scroll-to-bottom button. ChangeStopRespondingViewVisibility slides that chip in or out and turns
 * the request button off or on to match. Styling comes from an AssistStyle given to SetStyle,
 * which passes it on to the input view and binds the chip and button to it.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.AIAssistView.Internals;
using Syncfusion.Maui.Chat;
using System;
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.AIAssistView
{
	public abstract class AssistViewChat : SfChat
	{
		#region Constants

		/// <summary>
		/// Height of the stop-responding cell and of the scroll-to-bottom button, which also uses
		/// 40 as its width; 40 - 5 = 35 is the downward offset the chip slides to when hidden.
		/// </summary>
		private const double StopRespondingHeight = 40;
		/// <summary>
		/// Width of the chip cell, which InitializeStopRespondingView splits into a 30-wide icon
		/// column and a 124-wide text column.
		/// </summary>
		private const double StopRespondingWidth = 164;
		/// <summary>
		/// Half of the 40 height, so the rounded shapes get fully round ends; also used as the
		/// scroll glyph's font size and the stop icon's box size.
		/// </summary>
		private const double StopRespondingCornerRadius = 20;
		#endregion

		#region Fields
		/// <summary>
		/// Backing field for InputView; the constructor's SetAutomationID call reads InputView, so
		/// this is filled in by the end of construction.
		/// </summary>
		private AssistInputView? inputView;
		/// <summary>
		/// Host for either the default chip or custom template content; it sits in column 0 of
		/// chatActionGrid.
		/// </summary>
		private ContentView? stopRespondingView = null;
		private SfLabel? stopRespondingIcon = null;
		private SfLabel? stopRespondingLabel = null;
		private SfGrid? stopRespondingGrid = null;
		/// <summary>
		/// Null while custom template content is shown; SetStyle checks it to decide whether to
		/// rebind the default chip's styling.
		/// </summary>
		private AssistViewChipGroup? stopRespondingChip= null;
		private SfGrid? chatActionGrid= null;

		#endregion

		#region Internal Field

		internal readonly SfAIAssistView AssistView;
		internal AssistStyle? AssistStyle;
		/// <summary>
		/// One-item source, so the chip group renders a single chip.
		/// </summary>
		internal ObservableCollection<string>? StopRespondingList = null;
		/// <summary>
		/// Height written to AssistStyle when the default chip is styled; template content instead
		/// reports its measured height through OnStopRespondingViewSizeChanged.
		/// </summary>
		internal double StopRespondingViewHeight = 64;
		internal SfBorder? AssistViewScrollToBottomBorder = null;
		internal SfLabel? AssistViewScrollToBottomIconLabel = null;
		/// <summary>
		/// Changes to DisplayItems are forwarded to the owner's handler, which the constructor
		/// subscribes.
		/// </summary>
		internal DataSource.DataSource DataSource;

		#endregion

		#region Constructor
		/// <summary>
		/// Turns off timestamps and message spacing and lets list rows size to their content. It
		/// installs the owner's item template selector and binds EmptyView, EmptyViewTemplate,
		/// ShowScrollToBottomButton and ScrollToBottomButtonTemplate to the same-named owner
		/// properties.
		/// </summary>
		public AssistViewChat(SfAIAssistView assistView)
		{
			AssistView = assistView;
			ShowOutgoingMessageTimestamp = false;
			ShowIncomingMessageTimestamp = false;
			AllowMultilineInput = true;
			MessageSpacing = 0;
			Background = Colors.Transparent;
			ChatListView.AutoFitMode = ListView.AutoFitMode.DynamicHeight;
			ChatListView.ItemTemplate = new AssistItemTemplateSelector(assistView);
			DataSource = new DataSource.DataSource();
			DataSource.DisplayItems.CollectionChanged += AssistView.OnDataSourceDisplayItemsCollectionChanged;
			Style = new Style(typeof(AssistViewChat));
			// At this point the chip and scroll border are still null, so only the input view gets
			// its ids, and the getter creates that view here.
			SetAutomationID();
			ChatListView.SetBinding(ListView.SfListView.EmptyViewProperty, BindingHelper.CreateBinding<SfAIAssistView, object>("EmptyView", (view) => view.EmptyView, null, BindingMode.Default, null, null, AssistView));
			ChatListView.SetBinding(ListView.SfListView.EmptyViewTemplateProperty, BindingHelper.CreateBinding<SfAIAssistView, DataTemplate?>("EmptyViewTemplate", (view) => view.EmptyViewTemplate, null, BindingMode.Default, null, null, AssistView));
			SetBinding(ShowScrollToBottomButtonProperty, BindingHelper.CreateBinding<SfAIAssistView, bool>
				(nameof(ShowScrollToBottomButton), (view) => view.ShowScrollToBottomButton, null, BindingMode.Default, null, null, AssistView));
			SetBinding(ScrollToBottomButtonTemplateProperty, BindingHelper.CreateBinding<SfAIAssistView, DataTemplate?>
				  (nameof(ScrollToBottomButtonTemplate), (view) => view.ScrollToBottomButtonTemplate, null, BindingMode.Default, null, null, AssistView));
		}
		/// <summary>
		/// Creates the single input view on first use; the same instance serves as the footer and
		/// as the default child that AddChildViews places in ChatInputView.
		/// </summary>
		internal AssistInputView InputView
		{
			get
			{
				if (inputView == null)
				{
					inputView = new AssistInputView(this);
				}
				return inputView;
			}
		}
		/// <summary>
		/// Loaded state follows the owner's visibility, so a hidden assist view counts as not
		/// loaded; the base result is used only when there is no owner.
		/// </summary>
		internal override bool IsViewLoaded
		{
			get
			{
				if (AssistView != null)
				{
					return AssistView.IsVisible;
				}
				return base.IsViewLoaded;
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Assigns the owner's collection itself rather than a copy of its items.
		/// </summary>
		internal void SetMessages()
		{
			Messages = AssistView.AssistItemsCollection;
		}
		internal void UpdateEditorText(string text)
		{
			Editor.Text = text;
		}
		internal void UpdateHeaderTemplate(DataTemplate? template = null)
		{
			ChatListView.HeaderTemplate = template;
		}
		/// <summary>
		/// The parameter is ignored. The label shows the owner's StopRespondingText when it is
		/// non-empty, otherwise the localized default. Nothing happens until the chip template has
		/// created the label.
		/// </summary>
		internal void UpdateStopRespondingText(string? text = null)
		{
			if (stopRespondingLabel != null)
			{
				var text2 = SfAIAssistViewResources.GetLocalizedString("StopRespondingButtonText");
				stopRespondingLabel.Text = AssistView != null && !string.IsNullOrEmpty(AssistView.StopRespondingText) ? AssistView.StopRespondingText : text2;
			}
		}
		internal void RefreshView()
		{
			ChatListView.RefreshView();
		}
		internal bool HasHeaderTemplate()
		{
			return ChatListView.HeaderTemplate != null;
		}
		internal override View CreateChatFooterView()
		{
			return InputView;
		}
		internal override void RaiseMessageTapped(object dataItem, Point position)
		{
			AssistView.RaiseItemTapped(dataItem, position);
		}
		internal override void RaiseMessageLongPressed(object dataItem, Point position)
		{
			AssistView.RaiseItemLongPressed(dataItem, position);
		}
		/// <summary>
		/// Passes the typed text to the owner only while the request button is enabled, which
		/// UpdateRequestButtonIconColor clears while stop-responding is shown; false is returned in
		/// both cases.
		/// </summary>
		internal override bool RaiseSendButtonCommand(string text, string? messageType = null)
		{
			if (inputView != null && inputView.EnableRequestButtonIcon)
			{
				AssistView.RaiseRequestCommand(text);
			}
			return false;
		}
		/// <summary>
		/// Clears the existing children first, so switching EditorViewTemplate replaces the editor
		/// instead of stacking a second one.
		/// </summary>
		internal void UpdateInputViewChildViews()
		{
			if (ChatInputView is Grid inputViewGrid && inputViewGrid.Children.Count > 0)
			{
				inputViewGrid.Children.Clear();
			}
			AddChildViews();
		}
		/// <summary>
		/// Empties the send view, then fills it from RequestButtonTemplate with content bound to
		/// the owner's BindingContext, or rebuilds and restyles the default send view when no
		/// template is set.
		/// </summary>
		internal void UpdateRequestButtonTemplate()
		{
			var sendView = InputView.sendView;
			if (sendView != null && sendView.Content != null)
			{
				sendView.Content = null;
			}
			if (sendView != null)
			{
				if (AssistView.RequestButtonTemplate != null)
				{
					if (AssistView.RequestButtonTemplate.CreateContent() is View templateContent)
					{
						templateContent.SetBinding(View.BindingContextProperty, BindingHelper.CreateBinding<SfAIAssistView, object>("BindingContext", (assistview) => assistview.BindingContext, null, BindingMode.Default, null, null, AssistView));
						sendView.Content = templateContent;
					}
				}
				else
				{
					InputView.CreateDefaultSendView();
					InputView.SendViewStyle();
				}
			}
		}
		/// <summary>
		/// Stores the style and pushes it to the input view; stop-responding bindings are refreshed
		/// only when the default chip exists, while the scroll button is restyled every time.
		/// </summary>
		internal void SetStyle(AssistStyle style)
		{
			AssistStyle = style;
			InputView.AssistStyle = style;
			if (stopRespondingChip != null)
			{
				SetStopRespondingStyle();
			}
			SetScrollTobottomButtonStyle();
		}
		/// <summary>
		/// The request button is toggled only when stop responding or the response loader is
		/// enabled. With visibility true and stop responding enabled, the chip is shown and slid to
		/// Y 0. Otherwise, a visible chip slides toward Y 35 and is hidden, and template content
		/// stops reporting its size.
		/// </summary>
		internal void ChangeStopRespondingViewVisibility(bool visibility)
		{
			if (AssistView.EnableStopResponding || AssistView.ShowResponseLoader)
			{
				UpdateRequestButtonIconColor(visibility);
			}
			if (stopRespondingView != null)
			{
				if (AssistView.EnableStopResponding && visibility)
				{
					stopRespondingView.IsVisible = true;
					stopRespondingView.TranslateToAsync(0, 0, 200, Easing.Linear).ConfigureAwait(false);
				}
				else if (stopRespondingView.IsVisible)
				{
					// IsVisible is set to false right after the slide starts, without waiting for
					// it to finish.
					stopRespondingView.TranslateToAsync(0, StopRespondingHeight - 5, 200, Easing.Linear).ConfigureAwait(true);
					stopRespondingView.IsVisible = false;
					if (AssistView.StopRespondingTemplate != null && stopRespondingView.Content is View content)
					{
						content.SizeChanged -= OnStopRespondingViewSizeChanged;
					}
				}
			}
		}
		/// <summary>
		/// Detaches the click handler from the old chip before replacing it. A given view clears
		/// the chip reference and reports its size changes into AssistStyle. Without one, the
		/// default chip is rebuilt and styled.
		/// </summary>
		internal void UpdateStopRespondingView(View? view = null)
		{
			if (stopRespondingView != null)
			{
				if (stopRespondingChip != null)
				{
					stopRespondingChip.ChipClicked -= OnStopRespondingClicked;
				}
				if (view != null)
				{
					stopRespondingChip = null;
					stopRespondingView.Content = view;
					view.SizeChanged += OnStopRespondingViewSizeChanged;
				}
				else
				{
					stopRespondingView.Content = InitializeStopRespondingView();
					SetStopRespondingStyle();
				}
			}
		}

		/// <summary>
		/// Resets the automation ids and semantic descriptions on the chip and the scroll button
		/// when they exist, then lets the input view set its own.
		/// </summary>
		internal void SetAutomationID()
		{
			if (AssistView != null)
			{
				if (stopRespondingChip != null)
				{
					stopRespondingChip.ClearValue(AutomationIdProperty);
					SemanticProperties.SetDescription(stopRespondingChip, "Stop responding");
					stopRespondingChip.AutomationId = "Stop responding";
				}
				if (AssistViewScrollToBottomBorder != null)
				{
					ScrollToBottomView.ClearValue(AutomationIdProperty);
					SemanticProperties.SetDescription(ScrollToBottomView, "ScrollToBottomButton");
					ScrollToBottomView.AutomationId = "ScrollToBottomButton";
				}
			}
			if (InputView != null)
			{
				InputView.SetAutomationID();
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Builds the base list layout and creates the hidden stop-responding host. When the layout
		/// is a Grid, it adds a centered, bottom-aligned row of two auto-width columns 12 apart:
		/// stop responding in column 0 and scroll-to-bottom in column 1.
		/// </summary>
		internal override View CreateMainContent()
		{
			var layout = SetupChatListView();
			var value = SfAIAssistViewResources.GetLocalizedString("StopRespondingButtonText");
			StopRespondingList = new ObservableCollection<string>() { value };
			stopRespondingView = new ContentView();

			stopRespondingView.VerticalOptions = LayoutOptions.End;
			UpdateStopRespondingView();
			// Starts at the same slid-down offset used when hiding, so the first show slides up
			// from there.
			stopRespondingView.TranslationY = 35;
			stopRespondingView.IsVisible = false;
			if (layout is Microsoft.Maui.Controls.Grid grid)
			{
				chatActionGrid = new SfGrid { HorizontalOptions = LayoutOptions.Center, VerticalOptions=LayoutOptions.End};
				chatActionGrid.ColumnSpacing = 12;
				chatActionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				chatActionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				
				chatActionGrid.SetColumn(stopRespondingView, 0);
				chatActionGrid.SetColumn(ScrollToBottomView, 1);
				chatActionGrid.Children.Add(stopRespondingView);
				chatActionGrid.Children.Add(ScrollToBottomView);
			
				grid.Children.Add(chatActionGrid);
			}
			return layout;
		}

		/// <summary>
		/// Empty override, so the base implementation does not run on top of the layout built by
		/// CreateMainContent.
		/// </summary>
		internal override void UpdateMainGrid()
		{
			//Do nothing
		}
		/// <summary>
		/// Returns the existing border on later calls, so the button is built only once; 40 by 40
		/// with a corner radius of 20 gives a circle.
		/// </summary>
		internal override View InitializeScrollToBottomButton()
		{
			if (AssistViewScrollToBottomBorder != null)
			{
				return AssistViewScrollToBottomBorder;
			}

			AssistViewScrollToBottomBorder = new SfBorder()
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				HeightRequest = StopRespondingHeight,
				WidthRequest = StopRespondingHeight,
				Stroke = Colors.Transparent,
				Margin = new Thickness(2,0,2,5)
			};

			AssistViewScrollToBottomBorder.StrokeShape = new RoundRectangle()
			{
				CornerRadius = StopRespondingCornerRadius,
			};

			AssistViewScrollToBottomBorder.Shadow = new Shadow()
			{
				Offset = new Point(0, 1),
				Radius = 2,
				Brush = new SolidColorBrush(Color.FromArgb("#4d000000"))
			};

			AssistViewScrollToBottomIconLabel = new SfLabel()
			{
				Text = "\uE792",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize=StopRespondingCornerRadius,
				FontFamily = "MauiMaterialAssets"
			};

			AssistViewScrollToBottomBorder.Content = AssistViewScrollToBottomIconLabel;

			return AssistViewScrollToBottomBorder;
		}

		/// <summary>
		/// Applies the normal background first, then the hovered or pressed one; hovered wins when
		/// both flags are true, and nothing changes before an AssistStyle is set.
		/// </summary>
		internal override void SetScrollToBottomButtonBackground(bool isHovered = false, bool isPressed = false)
		{
			if (AssistViewScrollToBottomBorder != null && AssistStyle != null)
			{
				AssistViewScrollToBottomBorder.Background = AssistStyle.ScrollToBottomButtonBackground;
				if (isHovered)
				{
					AssistViewScrollToBottomBorder.Background = AssistStyle.HoveredScrollToBottomButtonBackground;
				}
				else if (isPressed)
				{
					AssistViewScrollToBottomBorder.Background = AssistStyle.PressedScrollToBottomButtonBackground;
				}
			}
		}
		protected override Size ArrangeContent(Rect bounds)
		{
			return base.ArrangeContent(bounds);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Builds a chip group over StopRespondingList. Its item template creates the grid, icon
		/// and label, stores them in the fields, fills in the label text and subscribes the click
		/// handler each time it produces content.
		/// </summary>
		private View InitializeStopRespondingView()
		{
			stopRespondingChip = new AssistViewChipGroup()
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 0, 8),
				ChipCornerRadius = StopRespondingCornerRadius,
			};

			stopRespondingChip.ItemsSource = StopRespondingList;

			stopRespondingChip.ItemTemplate = new DataTemplate(() =>
			{
				stopRespondingGrid = new SfGrid()
				{
					HeightRequest = StopRespondingHeight,
					WidthRequest = StopRespondingWidth,
					Padding = new Thickness(10),
				};

				stopRespondingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });
				stopRespondingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 124 });

				stopRespondingIcon = new SfLabel()
				{
					Text = "\uE7A5",
					HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
					VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
					FontFamily = "MauiMaterialAssets.ttf#MauiMaterialAssets",
					FontSize = 16,
					HeightRequest = StopRespondingCornerRadius,
					WidthRequest = StopRespondingCornerRadius,
				};
				stopRespondingLabel = new SfLabel()
				{
					HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
					VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
					FontSize = 14,
					CharacterSpacing = 0.1,
					LineHeight = 1,
					HeightRequest = StopRespondingHeight,
					WidthRequest = 124
				};

				UpdateStopRespondingText();
				stopRespondingGrid.SetColumn(stopRespondingIcon, 0);
				stopRespondingGrid.SetColumn(stopRespondingLabel, 1);
				stopRespondingGrid.Children.Add(stopRespondingIcon);
				stopRespondingGrid.Children.Add(stopRespondingLabel);
				// Subscribed inside the template, so the handler attaches each time the template
				// creates an item.
				stopRespondingChip.ChipClicked += OnStopRespondingClicked;
				return stopRespondingGrid;
			});

			return stopRespondingChip;
		}

		/// <summary>
		/// Binds background, text, font and stroke to AssistStyle properties, so later changes on
		/// the same style object update the chip. The grid, label and icon must already have been
		/// created by the chip's item template.
		/// </summary>
		private void SetStopRespondingStyle()
		{
			stopRespondingGrid!.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>("AssistViewStopRespondingBackground", (style) => style.AssistViewStopRespondingBackground, null, BindingMode.Default, null, null, AssistStyle));
			stopRespondingLabel!.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewStopRespondingTextColor", (style) => style.AssistViewStopRespondingTextColor, null, BindingMode.Default, null, null, AssistStyle));
			stopRespondingLabel!.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<AssistStyle, FontAttributes>("AssistViewStopRespondingFontAttributes", (style) => style.AssistViewStopRespondingFontAttributes, null, BindingMode.Default, null, null, AssistStyle));
			stopRespondingLabel!.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<AssistStyle, double>("AssistViewStopRespondingFontSize", (style) => style.AssistViewStopRespondingFontSize, null, BindingMode.Default, null, null, AssistStyle));
			stopRespondingLabel!.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<AssistStyle, string>("AssistViewStopRespondingFontFamily", (style) => style.AssistViewStopRespondingFontFamily, null, BindingMode.Default, null, null, AssistStyle));
			stopRespondingIcon!.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewStopRespondingIconColor", (style) => style.AssistViewStopRespondingIconColor, null, BindingMode.Default, null, null, AssistStyle));
			stopRespondingChip!.SetBinding(SfChipGroup.ChipStrokeProperty, BindingHelper.CreateBinding<AssistStyle, Brush>("AssistViewStopRespondingStroke", (style) => style.AssistViewStopRespondingStroke, null, BindingMode.Default, null, null, AssistStyle));
			stopRespondingChip!.SetBinding(SfChipGroup.ChipStrokeThicknessProperty, BindingHelper.CreateBinding<AssistStyle, double>("AssistViewStopRespondingStrokeThickness", (style) => style.AssistViewStopRespondingStrokeThickness, null, BindingMode.Default, null, null, AssistStyle));
			if (AssistStyle != null)
			{
				// Reports the fixed 64 as the height of the default stop-responding area.
				AssistStyle.StopRespondingViewHeight = StopRespondingViewHeight;
			}
		}
		/// <summary>
		/// Sets the background and binds the icon color only once a style has been assigned.
		/// </summary>
		private void SetScrollTobottomButtonStyle()
		{
			if(AssistStyle != null)
			{
				SetScrollToBottomButtonBackground();
			AssistViewScrollToBottomIconLabel!.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>(nameof(AssistStyle.ScrollToBottomButtonIconColor), (style) => style.ScrollToBottomButtonIconColor, null, BindingMode.Default, null, null, AssistStyle));
			}
		}
		/// <summary>
		/// Tells the owner to stop responding and removes its shimmer item.
		/// </summary>
		private void OnStopRespondingClicked(object? sender, EventArgs e)
		{
			AssistView.RaiseStopResponding();
			AssistView.RemoveShimmerItem();
		}
		/// <summary>
		/// Template content reports its live height; for example, a resize to 80 sets
		/// AssistStyle.StopRespondingViewHeight to 80.
		/// </summary>
		private void OnStopRespondingViewSizeChanged(object? sender, EventArgs e)
		{
			if(sender is View view && AssistStyle != null)
			{
				AssistStyle.StopRespondingViewHeight = view.Height;
			}
		}
		/// <summary>
		/// Showing stop-responding disables the request button. Hiding it enables the button again
		/// and recolors the send button only if the typing area holds non-whitespace text.
		/// </summary>
		private void UpdateRequestButtonIconColor(bool visibility)
		{
			if (visibility)
			{
				this.InputView.EnableRequestButtonIcon = false;
			}
			else
			{
				this.InputView.EnableRequestButtonIcon = true;
				if (!string.IsNullOrWhiteSpace(this.FooterView.TypingArea.Text))
				{
					this.FooterView.SetSendButtonColor();
				}
			}
		}
		/// <summary>
		/// Adds the default input view, or the editor template content bound to the owner's
		/// BindingContext; template content that is not a View is not added.
		/// </summary>
		private void AddChildViews()
		{
			if (ChatInputView is Grid inputViewGrid)
			{
				if (AssistView.EditorViewTemplate == null)
				{
					inputViewGrid.Children.Add(InputView);
				}
				else
				{
					if (AssistView.EditorViewTemplate.CreateContent() is View templateContent)
					{
						templateContent.SetBinding(View.BindingContextProperty, BindingHelper.CreateBinding<SfAIAssistView, object>("BindingContext", (assistView) => assistView.BindingContext, null, BindingMode.Default, null, null, AssistView));
						inputViewGrid.Children.Add(templateContent);
					}
				}
			}
		}
		#endregion
	}
	/// <summary>
	/// Concrete subclass that only passes the owner to the base constructor.
	/// </summary>
	internal class CustomAssistViewChat : AssistViewChat { public CustomAssistViewChat(SfAIAssistView assistView) : base(assistView) { } }
}
