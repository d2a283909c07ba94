using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d;

/// <summary>
/// The base window of the app. 
/// </summary>
public partial class MainWindow : Window {
    #region Constructor
    /// <summary>
    /// The standard constructor of th class
    /// </summary>
    /// <param name="viewModel">The <see cref="MainWindowViewModel"/> used within this object</param>
    public MainWindow(MainWindowViewModel viewModel) {
        // InitializeComponent creates titleBar, so it must run before the title bar is used below.
        InitializeComponent();
        BindingContext = viewModel;
        // The title bar binds EnableTitleBar, so it is given the same view model directly.
        titleBar.BindingContext = viewModel;
    }
    #endregion
}
