/*
 * Wraps a MAUI Label so that, once its handler supplies a WinUI TextBlock, the text can be made
 * selectable and the selection highlight recolored. The native view is cached when the handler
 * changes and reused by the color callback, which does nothing until a TextBlock is attached.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
namespace Syncfusion.Maui.AIAssistView.Helpers
{
	internal class SelectableLabel : Label
	{
		/// <summary>
		/// Cached WinUI view; null while no handler is attached or the platform view is not a
		/// TextBlock.
		/// </summary>
		Microsoft.UI.Xaml.Controls.TextBlock nativeView = null;

		public SelectableLabel()
		{
			Style = new Style(typeof(SelectableLabel));
		}

		public static readonly BindableProperty EnableTextSelectionProperty = BindableProperty.Create(nameof(EnableTextSelection), typeof(bool), typeof(SelectableLabel), false);

		public bool EnableTextSelection
		{
			get { return (bool)GetValue(EnableTextSelectionProperty); }
			set { SetValue(EnableTextSelectionProperty, value); }
		}

		public static readonly BindableProperty HighLightTextColorProperty = BindableProperty.Create(nameof(HighLightTextColor), typeof(Color), typeof(SelectableLabel), Colors.Transparent, propertyChanged: OnHighLightTextColorProperty);

		public Color HighLightTextColor
		{
			get { return (Color)GetValue(HighLightTextColorProperty); }
			set { SetValue(HighLightTextColorProperty, value); }
		}

		private static void OnHighLightTextColorProperty(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as SelectableLabel)?.UpdateHighlightTextColor();
		}

		protected override void OnHandlerChanged()
		{
			if (this.Handler != null)
			{
				this.nativeView = this.Handler.PlatformView as Microsoft.UI.Xaml.Controls.TextBlock;
				if (this.nativeView != null)
				{
					// Selection is applied only here, when a handler attaches.
					this.nativeView.IsTextSelectionEnabled = EnableTextSelection;
					UpdateHighlightTextColor();
				}
			}
			else
			{
				this.nativeView = null;
			}

			base.OnHandlerChanged();
		}

		private void UpdateHighlightTextColor()
		{
			// Color changes made before a handler attaches are skipped here; OnHandlerChanged
			// applies the color later.
			if (this.nativeView != null)
				this.nativeView.SelectionHighlightColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.Maui.Platform.ColorExtensions.ToWindowsColor(HighLightTextColor));
		}
	}
}
