/*
 * Holds the data for a custom button as four bindable properties: a caption, an icon, a command
 * and a parameter for that command. Each CLR property is a thin wrapper over GetValue and SetValue
 * on its registered BindableProperty. Values set in code, in XAML or through a binding therefore
 * land in the same store and raise property-change notifications. The class has no logic of its
 * own: it neither runs Command nor reads CommandParameter.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using Syncfusion.Maui.Chat;
using Microsoft.Maui.Graphics;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Container for custom button.
    /// </summary>
    public class ActionButton : BindableObject
    {
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/Text[@BindableProperty="Text"]/*'/>
        public string Text
        {
            // Text and Icon are registered TwoWay, so a binding on either writes changes made on
            // this object back to its source. Both default to null, so the getter's cast returns
            // null until a value is set.
            get { return (string)GetValue(TextProperty); }
            // The registration names are string literals rather than nameof, so renaming a CLR
            // property means changing its literal as well, or XAML and bindings will no longer
            // find it.
            set { SetValue(TextProperty, value); }
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/Icon[@BindableProperty="Icon"]/*'/>
        public ImageSource Icon
        {
            // Consumers should expect a null icon until one is assigned, since the registered
            // default is null.
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/Command[@BindableProperty="Command"]/*'/>
        public ICommand Command
        {
            // Command and CommandParameter are registered with BindingMode.Default, which MAUI
            // resolves to OneWay: values flow from the source into this object and never back.
            // Both default to null.
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/CommandParameter[@BindableProperty="CommandParameter"]/*'/>
        public object CommandParameter
        {
            // The parameter is returned as object, so it can be of any type, including null. It is
            // stored apart from Command, so setting one never changes the other.
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/TextProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/TextProperty/Example[@Id="Count"]/*' />
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(ActionButton),defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/IconProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/IconProperty/Example[@Id="IconPath"]/*' />
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create("Icon", typeof(ImageSource), typeof(ActionButton), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/CommandProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/CommandProperty/Example[@Id="Command"]/*' />
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(ActionButton), defaultValue: null, defaultBindingMode: BindingMode.Default);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/CommandParameterProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/ActionButtonProperties/CommandParameterProperty/Example[@Id="CommandParameter"]/*' />
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create("CommandParameter", typeof(object), typeof(ActionButton), defaultValue: null, defaultBindingMode: BindingMode.Default);
    }
}
