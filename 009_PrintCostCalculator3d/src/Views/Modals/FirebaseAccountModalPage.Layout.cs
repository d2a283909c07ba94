/*
 * Builds the account modal in code: a busy indicator wraps a three-row grid holding a header with
 * a close button, a footer, and a middle row where the account details, a logged-out prompt and a
 * biometric gate overlap. Which one shows is decided by bindings to the view model, mostly through
 * a reversing converter looked up from application resources.
 */
using TelmeNia.Shared.ContentViews;
using TelmeNia.Shared.Syncfusion.FontIcons;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;
using Syncfusion.Maui.Core;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FirebaseAccountModalPage : ContentPage
{
    /// <summary>
    /// A nested binding path shared by the anonymous marker, which shows when it is true, and the
    /// hidden detail rows and actions, which hide when it is true.
    /// </summary>
    const string AnonymousPath = "CurrentUser.User.IsAnonymous";

    void InitializeComponent()
    {
        Title = Strings.Account;
        Style = GetResource("Style.Core.ContentPage.Modal") as Style;
        SetThemeBackground(this, "Gray100", "Gray900");

        bool isDesktop = DeviceInfo.Idiom == DeviceIdiom.Desktop;

        SfBusyIndicator busyIndicator = new();
        busyIndicator.SetBinding(SfBusyIndicator.IsRunningProperty, nameof(FirebaseAccountModalPageViewModel.IsBusy));
        busyIndicator.Style = GetResource("Style.Syncfusion.SfBusyIndicator.Loading") as Style;

        Grid rootGrid = new()
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(48)) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto) },
        };

        // Header
        VerticalStackLayout headerLayout = new()
        {
            Padding = new Thickness(16, 8),
            Spacing = 0,
        };
        Label headerLabel = new()
        {
            Margin = new Thickness(16, 8),
            Text = Strings.Account,
            HorizontalTextAlignment = TextAlignment.Start,
        };
        headerLabel.SetValue(Label.FontFamilyProperty, GetResource("MontserratSemiBold"));
        headerLabel.SetAppThemeColor(Label.TextColorProperty, GetResource("Gray900") as Color, GetResource("Gray100") as Color);
        headerLabel.Style = GetResource("Style.Core.Label.Headline") as Style;
        headerLayout.Children.Add(headerLabel);
        headerLayout.Children.Add(new BoxView { Style = GetResource("Style.Core.BoxView.Separator") as Style });
        rootGrid.Children.Add(headerLayout);

        Button closeButton = new()
        {
            AutomationId = "btnCloseAdjustPrivacyModalPage",
            Text = SyncfusionIcons.Close,
            Style = GetResource("Style.Core.Button.Icon") as Style,
        };
        Grid.SetColumn(closeButton, 1);
        closeButton.SetBinding(Button.CommandProperty, nameof(FirebaseAccountModalPageViewModel.CloseCommand));
        rootGrid.Children.Add(closeButton);

        // Account details
        Border accountBorder = new()
        {
            Margin = new Thickness(8),
            Style = GetResource("Style.Core.Border.MinimalPanelCardView") as Style,
        };
        Grid.SetRow(accountBorder, 1);
        Grid.SetColumnSpan(accountBorder, 2);

        ScrollView accountScrollView = new() { Padding = new Thickness(20, 0, 0, 0) };
        VerticalStackLayout accountLayout = new() { Style = GetResource("Style.Core.VerticalStackLayout.Modal") as Style };

        SfAvatarView avatarView = new();
        avatarView.SetBinding(SfAvatarView.AvatarNameProperty, nameof(FirebaseAccountModalPageViewModel.UserDisplayName));
        avatarView.SetBinding(SfAvatarView.ImageSourceProperty, nameof(FirebaseAccountModalPageViewModel.UserPhoto));
        avatarView.Style = GetResource("Style.Syncfusion.SfAvatarView.Initials") as Style;
        avatarView.WidthRequest = 96;
        avatarView.HeightRequest = 96;
        avatarView.CornerRadius = new CornerRadius(48);
        accountLayout.Children.Add(avatarView);

        accountLayout.Children.Add(new Label
        {
            Margin = new Thickness(8, 20),
            Style = GetResource("Style.Core.Label.HeadlinePrimary") as Style,
            Text = Strings.Account,
        });

        accountLayout.Children.Add(CreateDetailLabel(Strings.Id, nameof(FirebaseAccountModalPageViewModel.UserId), false));

        Label anonymousLabel = new() { Margin = new Thickness(8, 4) };
        anonymousLabel.SetBinding(VisualElement.IsVisibleProperty, AnonymousPath);
        anonymousLabel.Style = GetResource("Style.Core.Label.Small") as Style;
        anonymousLabel.HorizontalTextAlignment = TextAlignment.Center;
        anonymousLabel.SetAppThemeColor(Label.TextColorProperty, GetResource("Light_Error") as Color, GetResource("Dark_Error") as Color);
        anonymousLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                new Span { Text = "(" },
                new Span { Text = Strings.Anonymous },
                new Span { Text = ")" },
            },
        };
        accountLayout.Children.Add(anonymousLabel);

        accountLayout.Children.Add(CreateDetailLabel(Strings.DisplayName, nameof(FirebaseAccountModalPageViewModel.UserDisplayName), true));
        accountLayout.Children.Add(CreateDetailLabel(Strings.Name, nameof(FirebaseAccountModalPageViewModel.UserFirstName), true));
        accountLayout.Children.Add(CreateDetailLabel(Strings.LastName, nameof(FirebaseAccountModalPageViewModel.UserLastName), true));
        accountLayout.Children.Add(CreateDetailLabel(Strings.Email, nameof(FirebaseAccountModalPageViewModel.UserEmail), true));

        StackLayout actionsLayout = new();
        actionsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(AnonymousPath, converter: ReverseVisibilityConverter));
        actionsLayout.Orientation = isDesktop ? StackOrientation.Horizontal : StackOrientation.Vertical;
        actionsLayout.HorizontalOptions = LayoutOptions.Center;

        Button changeDisplayNameButton = new() { Margin = new Thickness(isDesktop ? 20 : 10) };
        changeDisplayNameButton.SetBinding(Button.CommandProperty, nameof(FirebaseAccountModalPageViewModel.ChangeDisplayNameFirebaseCommand));
        changeDisplayNameButton.Text = Strings.ButtonChangeDisplayName;
        changeDisplayNameButton.Style = GetResource("Style.Core.Button.RoundedLong") as Style;
        SemanticProperties.SetDescription(changeDisplayNameButton, SemanticStrings.ButtonChangePassword);
        actionsLayout.Children.Add(changeDisplayNameButton);

        Button changePasswordButton = new() { Margin = new Thickness(isDesktop ? 20 : 10) };
        changePasswordButton.SetBinding(Button.CommandProperty, nameof(FirebaseAccountModalPageViewModel.ChangePasswordFirebaseCommand));
        changePasswordButton.Text = Strings.ButtonChangePassword;
        changePasswordButton.Style = GetResource("Style.Core.Button.RoundedLong") as Style;
        SemanticProperties.SetDescription(changePasswordButton, SemanticStrings.ButtonChangePassword);
        actionsLayout.Children.Add(changePasswordButton);

        Button deleteAccountButton = new() { Margin = new Thickness(isDesktop ? 20 : 10) };
        deleteAccountButton.SetBinding(Button.CommandProperty, nameof(FirebaseAccountModalPageViewModel.DeleteAccountFirebaseCommand));
        deleteAccountButton.Text = Strings.ButtoneDeleteAccount;
        deleteAccountButton.Style = GetResource("Style.Core.Button.RoundedLong.Critical") as Style;
        SemanticProperties.SetDescription(deleteAccountButton, SemanticStrings.ButtoneDeleteAccount);
        actionsLayout.Children.Add(deleteAccountButton);

        accountLayout.Children.Add(actionsLayout);
        accountScrollView.Content = accountLayout;
        accountBorder.Content = accountScrollView;
        rootGrid.Children.Add(accountBorder);

        // Not logged in
        Grid notLoggedInGrid = new()
        {
            RowDefinitions = { new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
        };
        Grid.SetRow(notLoggedInGrid, 1);
        Grid.SetColumnSpan(notLoggedInGrid, 2);
        notLoggedInGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(FirebaseAccountModalPageViewModel.IsLoggedIn), converter: ReverseVisibilityConverter));
        SetThemeBackground(notLoggedInGrid, "Gray100", "Gray900");

        VerticalStackLayout notLoggedInLayout = new();
        Grid.SetRow(notLoggedInLayout, 1);
        notLoggedInLayout.Children.Add(new Label
        {
            Text = Strings.LoginFirstToSeeAccountDetailsDots,
            Style = GetResource("Style.Core.Label.Default") as Style,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
        });

        Button registerButton = new() { Margin = new Thickness(20) };
        registerButton.SetBinding(Button.CommandProperty, nameof(FirebaseAccountModalPageViewModel.RegisterFirebaseCommand));
        registerButton.Text = Strings.ButtonRegister;
        registerButton.Style = GetResource("Style.Core.Button.RoundedLong") as Style;
        SemanticProperties.SetDescription(registerButton, SemanticStrings.ButtonRegister);
        notLoggedInLayout.Children.Add(registerButton);

        notLoggedInGrid.Children.Add(notLoggedInLayout);
        rootGrid.Children.Add(notLoggedInGrid);

        // Biometric authentication
        BiometricAuthContentView biometricAuthView = new();
        Grid.SetRow(biometricAuthView, 1);
        Grid.SetColumnSpan(biometricAuthView, 2);
        SetThemeBackground(biometricAuthView, "White", "OffBlack");
        biometricAuthView.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(FirebaseAccountModalPageViewModel.BiometricAuthed), converter: ReverseVisibilityConverter));
        biometricAuthView.SetBinding(BiometricAuthContentView.AuthButtonCommandProperty, nameof(FirebaseAccountModalPageViewModel.BiometricAuthCommand));
        biometricAuthView.SetValue(BiometricAuthContentView.TitleLabelTextProperty, Strings.NoteSecuredAreaAuthNeeded);
        biometricAuthView.SetValue(BiometricAuthContentView.AuthButtonTextProperty, Strings.Authenticate);

        Style biometricAuthStyle = new(typeof(BiometricAuthContentView));
        DataTrigger notSupportedTrigger = new(typeof(BiometricAuthContentView))
        {
            Binding = new Binding(nameof(FirebaseAccountModalPageViewModel.BiometricAuthSupported)),
            Value = false,
        };
        notSupportedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        biometricAuthStyle.Triggers.Add(notSupportedTrigger);
        DataTrigger authedTrigger = new(typeof(BiometricAuthContentView))
        {
            Binding = new Binding(nameof(FirebaseAccountModalPageViewModel.BiometricAuthed)),
            Value = true,
        };
        authedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        biometricAuthStyle.Triggers.Add(authedTrigger);
        biometricAuthStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        biometricAuthView.Style = biometricAuthStyle;
        rootGrid.Children.Add(biometricAuthView);

        // Footer
        VerticalStackLayout footerLayout = new();
        Grid.SetColumnSpan(footerLayout, 2);
        Grid.SetRow(footerLayout, 2);
        SetThemeBackground(footerLayout, "Gray50", "Gray800");
        footerLayout.Children.Add(new BoxView());

        Grid footerGrid = new()
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
        };

        Button loginButton = new() { Margin = new Thickness(20, 6, 20, 20) };
        SemanticProperties.SetDescription(loginButton, SemanticStrings.ButtonLogin);

        Style loginButtonStyle = new(typeof(Button))
        {
            BasedOn = GetResource("Style.Core.Button.RoundedLong") as Style,
        };
        DataTrigger loggedOutTrigger = new(typeof(Button))
        {
            Binding = new Binding(nameof(FirebaseAccountModalPageViewModel.IsLoggedIn)),
            Value = false,
        };
        loggedOutTrigger.Setters.Add(new Setter { Property = Button.CommandProperty, Value = new Binding(nameof(FirebaseAccountModalPageViewModel.LoginFirebaseCommand)) });
        loggedOutTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.ButtonLogin });
        loggedOutTrigger.Setters.Add(new Setter { Property = SemanticProperties.DescriptionProperty, Value = SemanticStrings.ButtonLogin });
        loginButtonStyle.Triggers.Add(loggedOutTrigger);
        loginButtonStyle.Setters.Add(new Setter { Property = Button.CommandProperty, Value = new Binding(nameof(FirebaseAccountModalPageViewModel.LogoutCommand)) });
        loginButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.ButtonLogout });
        loginButtonStyle.Setters.Add(new Setter { Property = SemanticProperties.DescriptionProperty, Value = SemanticStrings.ButtonLogout });
        loginButton.Style = loginButtonStyle;
        footerGrid.Children.Add(loginButton);

        Button settingsButton = new()
        {
            Style = GetResource("Style.Core.Button.Icon") as Style,
        };
        Grid.SetColumn(settingsButton, 1);
        settingsButton.SetBinding(Button.CommandProperty, nameof(FirebaseAccountModalPageViewModel.ShowFirebaseSettingsCommand));
        settingsButton.Text = SyncfusionIcons.Setting;
        settingsButton.Margin = new Thickness(0);
        settingsButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
        footerGrid.Children.Add(settingsButton);

        footerLayout.Children.Add(footerGrid);
        rootGrid.Children.Add(footerLayout);

        busyIndicator.Content = rootGrid;
        Content = busyIndicator;
    }

    static Label CreateDetailLabel(string caption, string path, bool hideWhenAnonymous)
    {
        Label label = new() { Margin = new Thickness(8, 4) };
        // With true, the row hides for anonymous users, so they see only the Id row.
        if (hideWhenAnonymous)
        {
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(AnonymousPath, converter: ReverseVisibilityConverter));
        }
        label.Style = GetResource("Style.Core.Label.Default") as Style;
        label.VerticalTextAlignment = TextAlignment.Center;
        label.HorizontalTextAlignment = TextAlignment.Center;

        Span valueSpan = new();
        valueSpan.SetBinding(Span.TextProperty, path);
        label.FormattedText = new FormattedString
        {
            Spans =
            {
                new Span { Text = caption, FontAttributes = FontAttributes.Bold },
                new Span { Text = ": " },
                valueSpan,
            },
        };
        return label;
    }

    static IValueConverter ReverseVisibilityConverter => GetResource("BooleanReverseVisibilityConverter") as IValueConverter;

    static void SetThemeBackground(VisualElement element, string lightKey, string darkKey) =>
        element.SetAppTheme<Brush>(VisualElement.BackgroundProperty,
            new SolidColorBrush(GetResource(lightKey) as Color),
            new SolidColorBrush(GetResource(darkKey) as Color));

    /// <summary>
    /// A missing application or key yields null, so styles, colors and the converter stay unset
    /// instead of throwing.
    /// </summary>
    static object GetResource(string key) =>
        Application.Current?.Resources.TryGetValue(key, out object value) == true ? value : null;
}
