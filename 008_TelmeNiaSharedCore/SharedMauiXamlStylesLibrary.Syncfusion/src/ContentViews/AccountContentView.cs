/*
 * Builds the title-bar account strip as a control template rather than as Content, so whatever the
 * page puts in Content appears through the template's ContentPresenter between the avatar and the
 * sync status. Every template part binds to this view's own bindable properties through the
 * templated parent, so changing a property later updates the parts already shown. The avatar shows
 * the user's picture or initials, and the sync label and indicator appear together only while
 * IsSyncing is true.
 */
using Syncfusion.Maui.Core;

namespace TelmeNia.Shared.Syncfusion.ContentViews
{
    /// <summary>
    /// The signed-in user in a page's title bar: the user's picture (or initials), the page's own content (a greeting
    /// or a sign-in link) and, while the cloud sync runs, a running indicator with <see cref="IsSyncingText"/>.
    /// </summary>
    public class AccountContentView : ContentView
    {
        #region Bindable properties
        /// <summary>
        /// Coercion runs before the value is stored: a FileImageSource whose File is null or ""
        /// reads back as null, while any other source passes through unchanged.
        /// </summary>
        public static readonly BindableProperty UserImageProperty = BindableProperty.Create(nameof(UserImage), typeof(ImageSource), typeof(AccountContentView),
            coerceValue: (b, v) => v is FileImageSource { File: null or "" } ? null : v);
        /// <summary>
        /// The empty-string defaults mean the avatar name and the sync label never start out with
        /// null.
        /// </summary>
        public static readonly BindableProperty UsernameTextProperty = BindableProperty.Create(nameof(UsernameText), typeof(string), typeof(AccountContentView), string.Empty);
        public static readonly BindableProperty IsSyncingProperty = BindableProperty.Create(nameof(IsSyncing), typeof(bool), typeof(AccountContentView), false);
        public static readonly BindableProperty IsSyncingTextProperty = BindableProperty.Create(nameof(IsSyncingText), typeof(string), typeof(AccountContentView), string.Empty);

        /// <summary>The user's picture; an empty path counts as none, so the initials of <see cref="UsernameText"/> show.</summary>
        public ImageSource? UserImage { get => (ImageSource?)GetValue(UserImageProperty); set => SetValue(UserImageProperty, value); }
        public string UsernameText { get => (string)GetValue(UsernameTextProperty); set => SetValue(UsernameTextProperty, value); }
        public bool IsSyncing { get => (bool)GetValue(IsSyncingProperty); set => SetValue(IsSyncingProperty, value); }
        public string IsSyncingText { get => (string)GetValue(IsSyncingTextProperty); set => SetValue(IsSyncingTextProperty, value); }
        #endregion

        #region Constructor
        public AccountContentView()
        {
            // The factory lambda runs each time the template is applied, so each application gets
            // its own avatar, label and indicator.
            ControlTemplate = new ControlTemplate(() =>
            {
                // The bindings resolve to the view that applies the template, not to its
                // BindingContext.
                var owner = RelativeBindingSource.TemplatedParent;
                // A 36 by 36 avatar with corner radius 18 is drawn as a circle, and
                // DoubleCharacter takes two initials from AvatarName.
                SfAvatarView avatar = new() { WidthRequest = 36, HeightRequest = 36, CornerRadius = 18, InitialsType = InitialsType.DoubleCharacter, Margin = new Thickness(0, 0, 8, 0) };
                avatar.SetBinding(SfAvatarView.ImageSourceProperty, new Binding(nameof(UserImage), source: owner));
                avatar.SetBinding(SfAvatarView.AvatarNameProperty, new Binding(nameof(UsernameText), source: owner));
                Label syncing = new() { FontSize = 10 };
                syncing.SetBinding(Label.TextProperty, new Binding(nameof(IsSyncingText), source: owner));
                syncing.SetBinding(IsVisibleProperty, new Binding(nameof(IsSyncing), source: owner));
                ActivityIndicator running = new() { WidthRequest = 20, HeightRequest = 20 };
                // IsSyncing drives both IsRunning and IsVisible, so the indicator never stays
                // visible while stopped.
                running.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsSyncing), source: owner));
                running.SetBinding(IsVisibleProperty, new Binding(nameof(IsSyncing), source: owner));
                // The ContentPresenter shows the page's content, and the sync label stacks beneath
                // it.
                VerticalStackLayout middle = new() { VerticalOptions = LayoutOptions.Center, Children = { new ContentPresenter(), syncing } };
                // Column 1 is the Star column and takes the width left over, while the avatar
                // stays in column 0 by default and the indicator sits in Auto column 2.
                Grid.SetColumn(middle, 1);
                Grid.SetColumn(running, 2);
                return new Grid
                {
                    ColumnDefinitions = { new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto) },
                    Children = { avatar, middle, running },
                };
            });
        }
        #endregion
    }
}
