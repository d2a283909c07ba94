/*
 * Displays one assist response as a grid: the assigned message view inside a content host, plus
 * author, action icon, error, suggestion header and suggestion chip subviews. Whenever the
 * AssistView property changes, every subview is restyled from it. A tapped suggestion chip is
 * reported back to that AssistView along with this item's binding context.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.ComponentModel;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.AIAssistView.Helpers;
using System;
namespace Syncfusion.Maui.AIAssistView.Internals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssistResponseTemplate : SfGrid
	{
		private ContentView actualMessageView;
		private Shadow shadow;

		public AssistResponseTemplate()
		{
			InitializeComponent();
			// A slight downward shadow is applied to the chip layout.
			shadow = new Shadow();
			shadow.Offset = new Point(0.5, 1.5);
			shadow.Radius = 1.5f;
			shadow.Brush = new SolidColorBrush(Color.FromArgb("#4d000000"));
			chipLayout.Shadow = shadow;
			suggestionChipGroup.ChipClicked += OnSuggestionViewItemTapped;
			PropertyChanged += OnRequestTemplatePropertyChanged;
		}

		public ContentView ActualMessageView
		{
			get
			{
				return actualMessageView;
			}
			set
			{
				actualMessageView = value;
				// Hosting the view here is what makes it visible in the response area.
				responseContentView.Content = value;
				OnPropertyChanged(nameof(ActualMessageView));
			}
		}

		protected virtual void SetStyle()
		{
			// Styling waits until AssistViewChat exists and reruns on each AssistView change.
			if (AssistView.AssistViewChat != null)
			{
				responseSuggestionView.DefineSuggestionTemplateAndSetStyle(AssistView, suggestionChipGroup, chipLayout);
				responseAuthorView.SetStyle(AssistView, responseAuthorNameLabel);
				responseActionIconView.SetStyle(AssistView);
				errorMessageView.SetStyle(AssistView);
				suggestionHeader.SetStyle(AssistView);
			}
		}

		private void OnRequestTemplatePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "AssistView")
			{
				SetStyle();
			}
		}

		private void OnSuggestionViewItemTapped(object sender, EventArgs e)
		{
			if (AssistView != null)
			{
				// The selected suggestion is the first child's BindingContext; the item is null
				// when BindingContext is not an AssistItem.
				if (sender is SfChip chip && chip.Children[0] is View chipContent)
				{
					AssistView.RaiseSuggestionItemSelected(chipContent.BindingContext, BindingContext as AssistItem);
				}
			}
		}
	}
}
