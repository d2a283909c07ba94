/*
 * Builds the export modal's view tree in code: a busy indicator wraps a refresh view around a
 * four-row grid holding the header, scrolling export options, the selected calculations and the
 * export footer. Controls bind by property name to the binding context, and styles come from
 * FindStaticResource.
 */
using System.Collections.Generic;
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class ExportCalculationModalPage : ContentPage
{
	private void InitializeComponent()
	{
		Title = Strings.HeadlineExportCalculations;
		Style = (Style)FindStaticResource("Style.Core.ContentPage.Modal");
		this.SetAppTheme(VisualElement.BackgroundProperty, FindStaticResource("Gray100"), FindStaticResource("Gray900"));

		var busyIndicator = new Syncfusion.Maui.Core.SfBusyIndicator();
		busyIndicator.SetBinding(Syncfusion.Maui.Core.SfBusyIndicator.IsRunningProperty, new Binding(nameof(ExportCalculationModalPageViewModel.IsRefreshing)));
		busyIndicator.Style = (Style)FindStaticResource("Style.Syncfusion.SfBusyIndicator.Loading");

		var refreshView = new RefreshView();
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(ExportCalculationModalPageViewModel.IsRefreshing)));
		refreshView.SetBinding(RefreshView.CommandProperty, new Binding(nameof(ExportCalculationModalPageViewModel.RefreshCommand)));

		var rootGrid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(new GridLength(48))),
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)),
		};

		// Header
		var headerLayout = new VerticalStackLayout
		{
			Padding = new Thickness(16, 8),
			Spacing = 0,
		};
		var headlineLabel = new Label
		{
			Margin = new Thickness(16, 8),
		};
		headlineLabel.SetValue(Label.FontFamilyProperty, FindStaticResource("MontserratSemiBold"));
		headlineLabel.Text = Strings.HeadlineExportCalculations;
		headlineLabel.SetAppTheme(Label.TextColorProperty, FindStaticResource("Gray900"), FindStaticResource("Gray100"));
		headlineLabel.HorizontalTextAlignment = TextAlignment.Start;
		headlineLabel.Style = (Style)FindStaticResource("Style.Core.Label.Headline");
		headerLayout.Children.Add(headlineLabel);
		headerLayout.Children.Add(new BoxView
		{
			Style = (Style)FindStaticResource("Style.Core.BoxView.Separator"),
		});
		rootGrid.Children.Add(headerLayout);

		var backButton = new Button();
		Grid.SetColumn(backButton, 1);
		backButton.SetBinding(Button.CommandProperty, new Binding(nameof(ExportCalculationModalPageViewModel.BackCommand)));
		backButton.Text = SyncfusionIcons.Close;
		backButton.Style = (Style)FindStaticResource("Style.Core.Button.Icon");
		rootGrid.Children.Add(backButton);

		// Export options
		var scrollView = new ScrollView();
		Grid.SetRow(scrollView, 1);
		Grid.SetColumnSpan(scrollView, 2);

		var modalLayout = new VerticalStackLayout
		{
			Style = (Style)FindStaticResource("Style.Core.VerticalStackLayout.Modal"),
		};
		var settingsBorder = new Border
		{
			Style = (Style)FindStaticResource("Style.Core.Border.Settings"),
		};
		var settingsLayout = new VerticalStackLayout
		{
			Spacing = 0,
		};

		settingsLayout.Children.Add(CreateSwitchRow(
			MaterialIcons.Factory,
			Strings.SettingsTabCalculatorExportAddCompanyInfo,
			nameof(ExportCalculationModalPageViewModel.AddCompanyInfo)));
		settingsLayout.Children.Add(new BoxView());

		settingsLayout.Children.Add(CreateSwitchRow(
			MaterialIcons.ArrowSplitVertical,
			Strings.AddSingleCalculationReport,
			nameof(ExportCalculationModalPageViewModel.AddExtendedCalcReportPage)));
		settingsLayout.Children.Add(new BoxView());

		settingsLayout.Children.Add(CreateSwitchRow(
			MaterialIcons.AccountOutline,
			Strings.AddCustomer,
			nameof(ExportCalculationModalPageViewModel.AddCustomer)));

		// Customer selection
		var customerLeadingLabel = new Label
		{
			Style = (Style)FindStaticResource("Style.Core.Label.Icon.MaterialDesign.TextInputLayout"),
			Text = MaterialIcons.FormSelect,
		};
		var customerComboBox = new Syncfusion.Maui.Inputs.SfComboBox
		{
			Style = (Style)FindStaticResource("Style.Syncfusion.SfComboBox.SfTextInputLayout"),
		};
		customerComboBox.SetBinding(Syncfusion.Maui.Inputs.SfComboBox.SelectedItemProperty, new Binding(nameof(ExportCalculationModalPageViewModel.SelectedCustomer)));
		customerComboBox.SetBinding(Syncfusion.Maui.Inputs.SfComboBox.ItemsSourceProperty, new Binding(nameof(ExportCalculationModalPageViewModel.Customers)));

		var customerInputLayout = new Syncfusion.Maui.Core.SfTextInputLayout();
		customerInputLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ExportCalculationModalPageViewModel.AddCustomer)));
		customerInputLayout.Hint = Strings.Customer;
		customerInputLayout.ErrorText = "";
		customerInputLayout.LeadingView = customerLeadingLabel;
		customerInputLayout.SetValue(Syncfusion.Maui.Core.SfContentView.ContentProperty, customerComboBox);
		settingsLayout.Children.Add(customerInputLayout);
		settingsLayout.Children.Add(new BoxView());

		settingsLayout.Children.Add(CreateSwitchRow(
			MaterialIcons.CalendarBadgeOutline,
			Strings.AddDate,
			nameof(ExportCalculationModalPageViewModel.AddDate)));

		// Date selection
		var dateGrid = new TelmeNia.Shared.Controls.TapAnimationGrid
		{
			Style = (Style)FindStaticResource("Style.Core.TapAnimationGrid.Default"),
		};
		dateGrid.SetBinding(VisualElement.IsEnabledProperty, new Binding(
			nameof(ExportCalculationModalPageViewModel.IsLightVersion),
			converter: (IValueConverter)FindStaticResource("BooleanReverseVisibilityConverter")));
		dateGrid.SetBinding(TelmeNia.Shared.Controls.TapAnimationGrid.TappedProperty, new Binding(nameof(ExportCalculationModalPageViewModel.ShowDatePicker)));
		dateGrid.ColumnDefinitions = new ColumnDefinitionCollection(
			new ColumnDefinition(GridLength.Auto),
			new ColumnDefinition(GridLength.Star),
			new ColumnDefinition(GridLength.Star));

		var dateIconLabel = new Label
		{
			Margin = new Thickness(16, 0, 0, 0),
			Style = (Style)FindStaticResource("Style.Core.Label.IconSettings.MaterialDesign"),
			Text = MaterialIcons.CalendarSearchOutline,
		};
		dateGrid.Children.Add(dateIconLabel);

		var dateTextLabel = new Label
		{
			HorizontalTextAlignment = TextAlignment.Start,
			Text = Strings.Date,
			Style = (Style)FindStaticResource("Style.Core.Label.Settings"),
		};
		Grid.SetColumn(dateTextLabel, 1);
		dateGrid.Children.Add(dateTextLabel);

		var dateValueLabel = new Label();
		Grid.SetColumn(dateValueLabel, 2);
		dateValueLabel.SetBinding(Label.TextProperty, new Binding(
			nameof(ExportCalculationModalPageViewModel.Date),
			BindingMode.TwoWay,
			stringFormat: "{0:MMMM dd, yyyy}"));

		var dateValueStyle = new Style(typeof(Label))
		{
			BasedOn = (Style)FindStaticResource("Style.Core.Label.Medium"),
		};
		var datePickerOpenTrigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding(nameof(ExportCalculationModalPageViewModel.ShowDatePicker)),
			Value = "True",
		};
		datePickerOpenTrigger.Setters.Add(new Setter
		{
			Property = Label.TextColorProperty,
			Value = FindStaticResource("Red"),
		});
		dateValueStyle.Triggers.Add(datePickerOpenTrigger);
		dateValueLabel.Style = dateValueStyle;
		dateGrid.Children.Add(dateValueLabel);
		settingsLayout.Children.Add(dateGrid);

		var datePicker = new Syncfusion.Maui.Picker.SfDatePicker();
		datePicker.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ExportCalculationModalPageViewModel.ShowDatePicker)));
		datePicker.SetBinding(Syncfusion.Maui.Picker.SfDatePicker.SelectedDateProperty, new Binding(nameof(ExportCalculationModalPageViewModel.Date)));
		settingsLayout.Children.Add(datePicker);
		settingsLayout.Children.Add(new BoxView());

		settingsBorder.Content = settingsLayout;
		modalLayout.Children.Add(settingsBorder);
		scrollView.Content = modalLayout;
		rootGrid.Children.Add(scrollView);

		// Selected calculations
		var calculationsListView = new PrintCostCalculator3d.Controls.SearchableListView();
		Grid.SetColumnSpan(calculationsListView, 2);
		Grid.SetRow(calculationsListView, 2);
		calculationsListView.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, new Binding(nameof(ExportCalculationModalPageViewModel.SelectedCalculations)));
		calculationsListView.SetValue(Syncfusion.Maui.ListView.SfListView.ItemTemplateProperty, FindStaticResource("DataTemplate.Custom.Calculation3dEnhanced.Default"));
		rootGrid.Children.Add(calculationsListView);

		// Footer
		var footerLayout = new VerticalStackLayout();
		Grid.SetColumnSpan(footerLayout, 2);
		Grid.SetRow(footerLayout, 3);
		footerLayout.SetAppTheme(VisualElement.BackgroundProperty, FindStaticResource("Gray50"), FindStaticResource("Gray800"));
		footerLayout.Children.Add(new BoxView());

		var exportButton = new Button
		{
			Margin = new Thickness(20, 6, 20, 20),
		};
		exportButton.SetBinding(Button.CommandProperty, new Binding(nameof(ExportCalculationModalPageViewModel.SaveCommand)));
		exportButton.Text = Strings.ButtonExport;
		exportButton.Style = (Style)FindStaticResource("Style.Core.Button.RoundedLong");
		footerLayout.Children.Add(exportButton);
		rootGrid.Children.Add(footerLayout);

		refreshView.Content = rootGrid;
		busyIndicator.SetValue(Syncfusion.Maui.Core.SfContentView.ContentProperty, refreshView);
		Content = busyIndicator;
	}

	/// <summary>
	/// Lays out icon, text and switch in Auto, Star and Auto columns; togglePath names the property
	/// the switch binds to.
	/// </summary>
	private Grid CreateSwitchRow(string icon, string text, string togglePath)
	{
		var rowGrid = new Grid
		{
			Style = (Style)FindStaticResource("Style.Core.Grid.Default"),
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)),
		};

		var iconLabel = new Label
		{
			Margin = new Thickness(16, 0, 0, 0),
			Style = (Style)FindStaticResource("Style.Core.Label.IconSettings.MaterialDesign"),
			Text = icon,
		};
		rowGrid.Children.Add(iconLabel);

		var textLabel = new Label
		{
			HorizontalTextAlignment = TextAlignment.Start,
			Style = (Style)FindStaticResource("Style.Core.Label.Settings"),
			Text = text,
		};
		Grid.SetColumn(textLabel, 1);
		rowGrid.Children.Add(textLabel);

		var toggleSwitch = new Switch();
		Grid.SetColumn(toggleSwitch, 2);
		toggleSwitch.SetBinding(Switch.IsToggledProperty, new Binding(togglePath));
		rowGrid.Children.Add(toggleSwitch);

		return rowGrid;
	}

	/// <summary>
	/// Page resources win over application resources with the same key, and a key missing from both
	/// throws instead of returning null.
	/// </summary>
	private object FindStaticResource(string key)
	{
		if (Resources.TryGetValue(key, out object value))
			return value;
		if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}
