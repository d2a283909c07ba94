/*
 * Writes text typed into item-template entries back to the Material3dUsage bound to each entry:
 * the material's color code, its name, its manufacturer's name, and the usage's percentage. Each
 * Focused handler subscribes a write-back handler to the entry's Completed and Unfocused events,
 * and the matching Unfocused handler removes both. A value is therefore stored when the user
 * confirms the entry or leaves it. Entries whose binding context isn't a Material3dUsage, or whose
 * target object is null, are left untouched.
 */
using TelmeNia.Print3d.SQLite;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Storage;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates
{
	public CollectionViewItemTemplates()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Handlers are added on every focus and only the matching Unfocused handler removes them; if
    /// it were not raised, the next focus would add a second copy and the write-back would run
    /// twice per event.
    /// </summary>
    private void Entry_Color_Focused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Completed += Entry_Color_Completed;
            entry.Unfocused += Entry_Color_Completed;
        }
    }

    private void Entry_Color_Unfocused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Unfocused -= Entry_Color_Completed;
            entry.Completed -= Entry_Color_Completed;
        }
    }

    private void Entry_Name_Focused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Completed += Entry_Name_Completed;
            entry.Unfocused += Entry_Name_Completed;
        }
    }

    private void Entry_Name_Unfocused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Unfocused -= Entry_Name_Completed;
            entry.Completed -= Entry_Name_Completed;
        }
    }

    private void Entry_Manufacturer_Focused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Completed += Entry_Manufacturer_Completed;
            entry.Unfocused += Entry_Manufacturer_Completed;
        }
    }

    private void Entry_Manufacturer_Unfocused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Unfocused -= Entry_Manufacturer_Completed;
            entry.Completed -= Entry_Manufacturer_Completed;
        }
    }

    private void Entry_Percentage_Focused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Completed += Entry_Percentage_Completed;
            entry.Unfocused += Entry_Percentage_Changed;
        }
    }

    private void Entry_Percentage_Unfocused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.Unfocused -= Entry_Percentage_Changed;
            entry.Completed -= Entry_Percentage_Completed;
        }
    }

    /// <summary>
    /// Copies the text as entered, with no parsing; a null Material means nothing is written.
    /// </summary>
    private void Entry_Color_Completed(object sender, EventArgs e)
    {
        if (sender is Entry entry                
            && entry.BindingContext is Material3dUsage usage
            && usage.Material is not null
            )
        {
            usage.Material.ColorCode = entry.Text;
        }
    }

    private void Entry_Name_Completed(object sender, EventArgs e)
    {
        if (sender is Entry entry
            && entry.BindingContext is Material3dUsage usage
            && usage.Material is not null
            )
        {
            usage.Material.Name= entry.Text;
        }
    }

    /// <summary>
    /// The null-conditional check skips both a missing Material and a missing Manufacturer, so the
    /// assignment below can't dereference null.
    /// </summary>
    private void Entry_Manufacturer_Completed(object sender, EventArgs e)
    {
        if (sender is Entry entry
            && entry.BindingContext is Material3dUsage usage
            && usage.Material?.Manufacturer is not null
            )
        {
            usage.Material.Manufacturer.Name = entry.Text;
        }
    }

    /// <summary>
    /// Text that doesn't parse as a double, such as an empty entry, leaves PercentageValue
    /// unchanged; "12.5" stores 12.5 under a culture whose decimal separator is a dot.
    /// </summary>
    private void Entry_Percentage_Completed(object sender, EventArgs e)
    {
        if (sender is Entry entry
            && entry.BindingContext is Material3dUsage usage
            && double.TryParse(entry.Text, out double val)
            && usage is not null
            )
        {
            usage.PercentageValue = val;
        }
    }

    /// <summary>
    /// Performs the same write-back as Entry_Percentage_Completed, but is attached to Unfocused,
    /// while the other handles Completed.
    /// </summary>
    private void Entry_Percentage_Changed(object sender, EventArgs e)
    {
        if (sender is Entry entry
            && entry.BindingContext is Material3dUsage usage
            && double.TryParse(entry.Text, out double val)
            && usage is not null
            )
        {
            usage.PercentageValue = val;
        }
    }
}
