using TelmeNia.Core.Utilities;
using TelmeNia.Print3d.SQLite;
using Microsoft.Maui.Controls;
using System;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
}

#region Custom Converters
/// <summary>
/// Converter class which is used to convert the DateTime to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorListDateTimeToString : IValueConverter
{
}
/// <summary>
/// Converter class which is used to convert the DateTime to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorDateTimeToString : IValueConverter
{
}
/// <summary>
/// Converter class which is used to convert the Weight(g) to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorListWeightToString : IValueConverter
{
}
/// <summary>
/// Converter class which is used to convert the Weight(g) to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorWeightToString : IValueConverter
{
}

/// <summary>
/// Converter class which is used to convert the print time to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorListPrintTimeToString : IValueConverter
{
}
/// <summary>
/// Converter class which is used to convert the print time to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorPrintTimeToString : IValueConverter
{
}
/// <summary>
/// Converter class which is used to convert the volume to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorListVolumeToString : IValueConverter
{
}
/// <summary>
/// Converter class which is used to convert the volume to readable format.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ConvertorVolumeToString : IValueConverter
{
}

#endregion
