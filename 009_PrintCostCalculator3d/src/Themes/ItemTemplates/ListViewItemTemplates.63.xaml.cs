/*
 * Builds in code the item template for a Syncfusion SfListView that shows either a file entry or a
 * folder entry for the bound item. LoadDataTemplate creates an outer grid holding two sibling
 * grids whose visibility depends on the item's IsFolder value. The file grid binds it through
 * BooleanReverseVisibilityConverter and the folder grid binds it directly. Both grids share the
 * row and column layouts from the two static helpers. Every style, converter and color is looked
 * up through GetResource, which searches root and then the application resources. The folder's
 * button runs a command on the list view's own binding context, passing the item.
 */
using System;
using System.Collections.Generic;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
	public ListViewItemTemplates()
	{
		InitializeComponent();
	}

	private sealed partial class OctoPrintFileTemplate
	{
		/// <summary>
		/// Each call builds and returns a fresh control tree typed as object. Static resources are
		/// read once here, so later changes to those keys are not picked up by an existing row.
		/// </summary>
		internal object LoadDataTemplate()
		{
			Grid grid = new()
			{
				StyleId = "grid",
				Padding = new Thickness(16, 12),
				ColumnSpacing = 16,
				RowSpacing = 2,
			};

			// File entry
			Grid fileGrid = new()
			{
				RowSpacing = 0,
				Padding = new Thickness(0, 4, 0, 0),
				RowDefinitions = CreateIdiomRowDefinitions(),
				ColumnDefinitions = CreateColumnDefinitions(),
			};
			// GetResource throws KeyNotFoundException when the converter key is missing, which
			// aborts the whole template build rather than leaving the grid always visible.
			fileGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFolder", converter: (IValueConverter)GetResource("BooleanReverseVisibilityConverter")));

			Label fileIcon = new()
			{
				Margin = new Thickness(3.5, 1.5, 0, 0),
				Text = MaterialIcons.FileOutline,
				Style = (Style)GetResource("Style.Core.Label.Icon.MaterialDesign"),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
			};
			// A dynamic resource keeps the icon color following later changes to PrimaryColor,
			// unlike the values fetched once through GetResource.
			fileIcon.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
			fileGrid.Children.Add(fileIcon);

			Grid fileDetails = new()
			{
				RowSpacing = 1,
				Padding = new Thickness(2, 5, 0, 0),
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Star),
					new RowDefinition(GridLength.Star),
					new RowDefinition(GridLength.Star)),
			};
			// Column 1 is the star column between the 36-unit icon column and the two auto
			// columns.
			Grid.SetColumn(fileDetails, 1);

			// The name never wraps, so a long name sits in a sideways scroll with hidden bars
			// instead of stretching the row.
			ScrollView nameScroll = new()
			{
				Orientation = ScrollOrientation.Horizontal,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
			};
			Label fileName = new()
			{
				LineBreakMode = LineBreakMode.NoWrap,
				Style = (Style)GetResource("Style.Core.Label.Default"),
			};
			fileName.SetBinding(Label.TextProperty, new Binding("Name"));
			nameScroll.Content = fileName;
			fileDetails.Children.Add(nameScroll);

			HorizontalStackLayout printTimeLayout = new();
			Grid.SetRow(printTimeLayout, 1);
			Label printTimeIcon = new()
			{
				Style = (Style)GetResource("Style.Core.Label.Icon.MaterialDesign"),
				Text = MaterialIcons.AvTimer,
				FontSize = 16,
				VerticalTextAlignment = TextAlignment.Center,
			};
			// Gray900 is used in the light theme and Gray100 in the dark theme. Both values are
			// resolved now, so a missing key throws before the label is added.
			printTimeIcon.SetAppTheme<object>(Label.TextColorProperty, GetResource("Gray900"), GetResource("Gray100"));
			printTimeLayout.Children.Add(printTimeIcon);

			Label printTime = new()
			{
				Style = (Style)GetResource("Style.Core.Label.Small"),
				LineBreakMode = LineBreakMode.NoWrap,
			};
			// The nested path is File.GcodeAnalysis.EstimatedPrintTime, and IntToDateTimeConverter
			// turns it into display text.
			printTime.SetBinding(Label.TextProperty, new Binding("File.GcodeAnalysis.EstimatedPrintTime", converter: (IValueConverter)GetResource("IntToDateTimeConverter")));
			printTimeLayout.Children.Add(printTime);
			fileDetails.Children.Add(printTimeLayout);

			HorizontalStackLayout dimensionsLayout = new();
			Grid.SetRow(dimensionsLayout, 2);
			Label dimensionsIcon = new()
			{
				Style = (Style)GetResource("Style.Core.Label.Icon.MaterialDesign"),
				Text = MaterialIcons.LayersOutline,
				FontSize = 16,
				VerticalTextAlignment = TextAlignment.Center,
			};
			dimensionsIcon.SetAppTheme<object>(Label.TextColorProperty, GetResource("Gray900"), GetResource("Gray100"));
			dimensionsLayout.Children.Add(dimensionsIcon);

			Label dimensions = new()
			{
				Style = (Style)GetResource("Style.Core.Label.Small"),
				LineBreakMode = LineBreakMode.NoWrap,
			};
			// Three bound spans joined by literal " x " spans, so width 20, height 30 and depth 5
			// show as "20 x 30 x 5".
			FormattedString dimensionsText = new();
			Span widthSpan = new();
			widthSpan.SetBinding(Span.TextProperty, new Binding("File.GcodeAnalysis.Dimensions.Width"));
			dimensionsText.Spans.Add(widthSpan);
			dimensionsText.Spans.Add(new Span { Text = " x " });
			Span heightSpan = new();
			heightSpan.SetBinding(Span.TextProperty, new Binding("File.GcodeAnalysis.Dimensions.Height"));
			dimensionsText.Spans.Add(heightSpan);
			dimensionsText.Spans.Add(new Span { Text = " x " });
			Span depthSpan = new();
			depthSpan.SetBinding(Span.TextProperty, new Binding("File.GcodeAnalysis.Dimensions.Depth"));
			dimensionsText.Spans.Add(depthSpan);
			dimensions.FormattedText = dimensionsText;
			dimensionsLayout.Children.Add(dimensions);
			fileDetails.Children.Add(dimensionsLayout);

			fileGrid.Children.Add(fileDetails);
			grid.Children.Add(fileGrid);

			// Folder entry
			Grid folderGrid = new()
			{
				Padding = new Thickness(0, 4, 0, 0),
				RowDefinitions = CreateIdiomRowDefinitions(),
				ColumnDefinitions = CreateColumnDefinitions(),
			};
			// Bound directly to IsFolder, the opposite of the file grid's converter-based binding.
			folderGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFolder"));

			Grid folderContent = new()
			{
				ColumnDefinitions = CreateColumnDefinitions(),
			};
			// Spanning all four columns lets this inner grid repeat the same four-column layout,
			// keeping the icon, text and button aligned.
			Grid.SetColumnSpan(folderContent, 4);

			Label folderIcon = new()
			{
				Margin = new Thickness(3.5, 1.5, 0, 0),
				Text = MaterialIcons.FolderOutline,
				Style = (Style)GetResource("Style.Core.Label.Icon.MaterialDesign"),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
			};
			folderIcon.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
			folderContent.Children.Add(folderIcon);

			Grid folderDetails = new()
			{
				RowSpacing = 1,
				Padding = new Thickness(2, 5, 0, 0),
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Star),
					new RowDefinition(GridLength.Star)),
			};
			Grid.SetColumn(folderDetails, 1);

			Label folderName = new()
			{
				LineBreakMode = LineBreakMode.NoWrap,
			};
			folderName.SetBinding(Label.TextProperty, new Binding("Name"));
			folderName.Style = (Style)GetResource("Style.Core.Label.Default");
			folderDetails.Children.Add(folderName);

			Label folderPath = new()
			{
				LineBreakMode = LineBreakMode.NoWrap,
				Style = (Style)GetResource("Style.Core.Label.Small"),
			};
			Grid.SetRow(folderPath, 1);
			folderPath.SetBinding(Label.TextProperty, new Binding("Path"));
			folderDetails.Children.Add(folderPath);
			folderContent.Children.Add(folderDetails);

			Button openFolderButton = new()
			{
				CornerRadius = 4,
				Margin = new Thickness(4, 2),
			};
			Grid.SetColumn(openFolderButton, 2);
			// The row's binding context is the item, so the command is taken from the binding
			// context of the nearest SfListView ancestor (level 1).
			openFolderButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.EnterOctoPrintFolderCommand",
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SfListView), 1)));
			// "." passes the bound folder item itself as the command parameter.
			openFolderButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
			openFolderButton.Style = (Style)GetResource("Style.Core.Button.Icon.MaterialDesign");
			openFolderButton.Text = MaterialIcons.FolderOpenOutline;
			openFolderButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
			folderContent.Children.Add(openFolderButton);

			folderGrid.Children.Add(folderContent);
			grid.Children.Add(folderGrid);

			return grid;
		}

		/// <summary>
		/// One fixed-height row: 60 on phones, 80 on any other idiom such as tablet or desktop.
		/// </summary>
		private static RowDefinitionCollection CreateIdiomRowDefinitions() =>
			new(new RowDefinition(new GridLength(DeviceInfo.Idiom == DeviceIdiom.Phone ? 60 : 80)));

		/// <summary>
		/// 36-unit icon column, a star column for text, then two auto columns, with the folder
		/// button placed in column 2.
		/// </summary>
		private static ColumnDefinitionCollection CreateColumnDefinitions() =>
			new(
				new ColumnDefinition(new GridLength(36)),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto));

		private object GetResource(string key)
		{
			// Looks in root first when it is a ResourceDictionary, then falls back to the
			// application-wide resources.
			if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value))
				return value;
			if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
				return value;
			// A missing key fails loudly instead of returning null, which would otherwise end up
			// as a null style or converter.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
