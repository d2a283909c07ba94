namespace TelmeNia.Shared.Syncfusion
{
    // The code halves of the shared vendor-control dictionaries: each loads its XAML.
    public partial class Fonts : ResourceDictionary { public Fonts() => InitializeComponent(); }
    public partial class Styles : ResourceDictionary { public Styles() => InitializeComponent(); }
    public partial class Templates : ResourceDictionary { public Templates() => InitializeComponent(); }
}

namespace TelmeNia.Shared.Syncfusion.Themes.ItemTemplates
{
    public partial class ListViewSwipeTemplates : ResourceDictionary { public ListViewSwipeTemplates() => InitializeComponent(); }
}
