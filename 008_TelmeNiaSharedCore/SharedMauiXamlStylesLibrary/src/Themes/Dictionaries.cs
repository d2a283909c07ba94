namespace TelmeNia.Shared
{
    // The code halves of the shared dictionaries: each loads its XAML.
    public partial class Colors : ResourceDictionary { public Colors() => InitializeComponent(); }
    public partial class Fonts : ResourceDictionary { public Fonts() => InitializeComponent(); }
    public partial class Styles : ResourceDictionary { public Styles() => InitializeComponent(); }
    public partial class DefaultTheme : ResourceDictionary { public DefaultTheme() => InitializeComponent(); }
}
