namespace PrintCostCalculator3d
{
    public partial class AppShell
    {
        private sealed partial class FlyoutFooterTemplateLoader
        {
            /// <summary>
            /// The shell whose resources the flyout footer looks up first (see GetStaticResource in AppShell.FlyoutFooter.cs).
            /// </summary>
            readonly AppShell root;

            internal FlyoutFooterTemplateLoader(AppShell root) => this.root = root;
        }
    }
}
