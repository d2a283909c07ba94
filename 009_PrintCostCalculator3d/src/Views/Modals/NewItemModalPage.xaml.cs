namespace PrintCostCalculator3d.Views.Modals
{
	/// <summary>
	/// The modal page for store the manufacturer data.
	/// </summary>
	public partial class NewItemModalPage : ContentPage
	{
		/// <summary>
		/// Constructor with the <see cref="ViewModels.Modals.NewItemModalPageViewModel"/> as <see cref="BindableObject.BindingContext"/>.
		/// </summary>
		/// <param name="viewModel">The available <see cref="ViewModels"/>.</param>
		public NewItemModalPage(ViewModels.Modals.NewItemModalPageViewModel viewModel)
		{
			InitializeComponent();
			BindingContext = viewModel;
            // The handler is taken from the view model instance just assigned, so this line must
            // stay after the BindingContext assignment.
            this.Loaded += ((ViewModels.Modals.NewItemModalPageViewModel)this.BindingContext).Pages_Loaded;
		}

		~NewItemModalPage()
		{
            this.Loaded -= ((ViewModels.Modals.NewItemModalPageViewModel)this.BindingContext).Pages_Loaded;
        }

        /// <inheritdoc/>
        protected override void OnAppearing()
		{
			base.OnAppearing();
			// Exceptions from the view model are swallowed so a failure there cannot crash page
			// navigation.
			try
			{
                ((ViewModels.Modals.NewItemModalPageViewModel)this.BindingContext).OnAppearing();
            }
			catch (Exception)
			{

			}
		}

        /// <inheritdoc/>
        protected override void OnDisappearing()
		{
			base.OnDisappearing();
			try
			{
                ((ViewModels.Modals.NewItemModalPageViewModel)this.BindingContext).OnDisappearing();
            }
			catch (Exception)
			{

			}
		}

		/// <inheritdoc/>
		protected override bool OnBackButtonPressed()
		{
			// Returning false leaves the hardware back key to the default navigation, so it can
			// dismiss the modal without going through GoBackCommand.
			return false;
		}
	}
}
