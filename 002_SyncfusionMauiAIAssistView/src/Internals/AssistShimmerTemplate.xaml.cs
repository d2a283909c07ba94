/*
 * Sets up a loading placeholder grid from XAML and ties it to the assist view once one is
 * assigned. The shimmer's visibility follows ShowResponseLoader, and the stop-responding row's
 * visibility follows EnableStopResponding. That row's height follows the style's
 * StopRespondingViewHeight.
 */
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.AIAssistView.Internals
{
	/// <summary>
	/// Represents an AssistShimmerTemplate class that shows an animation
	/// while the response is being loaded.
	/// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssistShimmerTemplate : SfGrid
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AssistShimmerTemplate"/> class.
		/// </summary>
		public AssistShimmerTemplate()
		{
			InitializeComponent();
			// Bindings can't be built here because AssistView may not be set yet, so they wait for
			// its change notification.
			this.PropertyChanged += OnShimmerTemplatePropertyChanged;
		}
		void OnShimmerTemplatePropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			// Each reassignment rebinds against the new view, replacing earlier bindings on these
			// properties.
			if (e.PropertyName == nameof(this.AssistView))
			{
				Shimmerview.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding<SfAIAssistView, bool>(nameof(SfAIAssistView.ShowResponseLoader), view => view.ShowResponseLoader, null, BindingMode.Default, null, null, AssistView));
				StopRespondingGrid.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding<SfAIAssistView, bool>(nameof(SfAIAssistView.EnableStopResponding), view => view.EnableStopResponding, null, BindingMode.Default, null, null, AssistView));
				// AssistStyle is read once here, so this binding keeps that style object as its
				// source.
				StopRespondingGrid.SetBinding(HeightRequestProperty, BindingHelper.CreateBinding<AssistStyle, double>(nameof(AssistStyle.StopRespondingViewHeight), style => style.StopRespondingViewHeight, null, BindingMode.Default, null, null, AssistView.AssistStyle));
			}
		}
	}
}
