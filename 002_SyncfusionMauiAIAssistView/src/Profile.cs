namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Represents a user profile with customizable name and avatar properties.
    /// <para>
    /// The Profile class is considered as a free open data type because its name and avatar properties can be customized.
    /// This flexibility allows the view to be effectively utilized as a profile view by adapting these key attributes
    /// to suit user preferences or application requirements.
    /// </para>
    /// </summary>
    public class Profile : BindableObject
    {
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/Profile/NameProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/Profile/NameProperty/Example[@Id="Default"]/*' />
        public static readonly BindableProperty NameProperty =
            BindableProperty.Create(nameof(Name), typeof(string), typeof(Profile), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/Profile/AvatarProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/Profile/AvatarProperty/Example[@Id="Default"]/*' />
        public static readonly BindableProperty AvatarProperty =
            BindableProperty.Create(nameof(Avatar), typeof(ImageSource), typeof(Profile), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/Profile/Name[@BindableProperty="Name"]/*'/>
        public string Name
        {
            // Name defaults to null and binds TwoWay. The class puts no rule on its contents.
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/Profile/Avatar[@BindableProperty="Avatar"]/*'/>
        public ImageSource Avatar
        {
            // Avatar defaults to null, so a profile with no avatar set has no image. The control
            // decides what it shows in that case.
            get { return (ImageSource)GetValue(AvatarProperty);}
            set { SetValue(AvatarProperty, value); }
        }
    }
}
