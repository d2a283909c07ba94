using Syncfusion.Maui.TabView;

namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// WelcomeModalPage.xaml is absent; its only description is the sections layout in WelcomeModalPage.3. This lays it
/// out in the tab view the view model steps through (<c>tabView</c>, handed over in the constructor).
/// </summary>
public partial class WelcomeModalPage
{
    SfTabView tabView = null!;

    void InitializeComponent()
    {
        tabView = new SfTabView();
        tabView.Items.Add(new SfTabItem { Content = new ScrollView { Content = CreateSectionsLayout() } });
        Content = tabView;
    }
}
