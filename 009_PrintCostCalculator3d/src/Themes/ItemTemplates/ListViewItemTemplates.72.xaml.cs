/*
 * Builds, in code, a list item template for a 3D print server client that shows its heated bed set
 * temperature, the active print job and a refresh spinner. Each control binds through a typed
 * static lambda on IPrint3dServerClient, so paths are checked at compile time. The job block only
 * shows while the client reports it is printing.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using CommunityToolkit.Maui.Converters;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        /// <summary>
        /// The factory lambda runs once per displayed item, so every item gets its own set of
        /// controls and bindings.
        /// </summary>
        DataTemplate CreatePrint3dServerClientItemTemplate() => new(() =>
        {
            Label heatedBedTempSetLabel = new();
            // The null-conditional leaves the label empty when the client has no active heated bed
            // instead of failing the binding.
            heatedBedTempSetLabel.SetBinding(Label.TextProperty, static (IPrint3dServerClient client) => client.ActiveHeatedBed?.TempSet);

            Grid printingLayout = new() { Padding = 5, RowSpacing = 5 };
            printingLayout.SetBinding(VisualElement.IsVisibleProperty, static (IPrint3dServerClient client) => client.IsPrinting);

            Image printImage = new() { HeightRequest = 64, WidthRequest = 64 };
            // The converter turns the client's raw image bytes into an ImageSource the Image can
            // draw.
            printImage.SetBinding(Image.SourceProperty, static (IPrint3dServerClient client) => client.CurrentPrintImage, converter: new ByteArrayToImageSourceConverter());

            Label jobNameLabel = new();
            // All job fields go through ActiveJob?, so they show nothing while there is no active
            // job.
            jobNameLabel.SetBinding(Label.TextProperty, static (IPrint3dServerClient client) => client.ActiveJob?.FileName);

            Label jobIdLabel = new();
            jobIdLabel.SetBinding(Label.TextProperty, static (IPrint3dServerClient client) => client.ActiveJob?.JobId);

            Label printDurationLabel = new();
            printDurationLabel.SetBinding(Label.TextProperty, static (IPrint3dServerClient client) => client.ActiveJob?.PrintDuration);

            Label totalPrintDurationLabel = new();
            totalPrintDurationLabel.SetBinding(Label.TextProperty, static (IPrint3dServerClient client) => client.ActiveJob?.TotalPrintDuration);

            Label endTimeLabel = new();
            endTimeLabel.SetBinding(Label.TextProperty, static (IPrint3dServerClient client) => client.ActiveJob?.EndTime);

            Label doneLabel = new();
            doneLabel.SetBinding(Label.TextProperty, static (IPrint3dServerClient client) => client.ActiveJob?.Done);

            ProgressBar donePercentageProgressBar = new();
            donePercentageProgressBar.SetBinding(ProgressBar.ProgressProperty, static (IPrint3dServerClient client) => client.ActiveJob?.DonePercentage);

            VerticalStackLayout progressLayout = new() { Spacing = 5 };
            // The progress block sits inside printingLayout but also binds to IsPrinting itself.
            progressLayout.SetBinding(VisualElement.IsVisibleProperty, static (IPrint3dServerClient client) => client.IsPrinting);
            progressLayout.Add(doneLabel);
            progressLayout.Add(donePercentageProgressBar);

            ActivityIndicator refreshIndicator = new();
            // The spinner is both animated and visible only while IsRefreshing is true, so it
            // takes no space when idle.
            refreshIndicator.SetBinding(ActivityIndicator.IsRunningProperty, static (IPrint3dServerClient client) => client.IsRefreshing);
            refreshIndicator.SetBinding(VisualElement.IsVisibleProperty, static (IPrint3dServerClient client) => client.IsRefreshing);

            VerticalStackLayout jobLayout = new() { Spacing = 2 };
            jobLayout.Add(jobNameLabel);
            jobLayout.Add(jobIdLabel);
            jobLayout.Add(printDurationLabel);
            jobLayout.Add(totalPrintDurationLabel);
            jobLayout.Add(endTimeLabel);

            // A 2x2 grid: column 0 sizes to the 64-pixel image, column 1 takes the remaining
            // width.
            printingLayout.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto));
            printingLayout.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star));
            printingLayout.Add(printImage, 0, 0);
            printingLayout.Add(jobLayout, 1, 0);
            // Row 1 holds the progress block, spanning both columns so the bar uses the full item
            // width.
            printingLayout.Add(progressLayout, 0, 1);
            printingLayout.SetColumnSpan(progressLayout, 2);

            VerticalStackLayout root = new() { Padding = 5, Spacing = 5 };
            root.Add(heatedBedTempSetLabel);
            root.Add(printingLayout);
            root.Add(refreshIndicator);
            // Binds the root's context to the item itself; the child bindings resolve against that
            // client object.
            root.SetBinding(BindableObject.BindingContextProperty, static (IPrint3dServerClient client) => client);
            return root;
        });
    }
}
