using System;
using System.Diagnostics.CodeAnalysis;

namespace CommunityToolkit.Maui;

/// <summary>
/// An attribute used to automatically generate a C# <see cref="AttachedBindablePropertyDescriptor{T}"/> (Make sure this is wrapped over a class or constructor attribute)
/// </summary>
/// <param name="propertyName">Name of the field which would contain the underlying <see cref="Microsoft.Maui.Controls.BindableProperty"/>, along with <see langword="get" /> and
/// <see langword="set" /> methods. Typically, these names should be the same as the property on the binding context that is being gotten and set.</param>
[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor, AllowMultiple = true, Inherited = false)]
[Experimental("MCTEXP001")]
public sealed class AttachedBindablePropertyAttribute<T>(string propertyName) : Attribute
{
	/// <summary>
	/// Name of the field which would contain the underlying <see cref="Microsoft.Maui.Controls.BindableProperty"/>, along with <see langword="get" /> and
	/// <see langword="set" /> methods. Typically, these names should be the same as the property on the binding context that is being gotten and set.
	/// </summary>
	public string PropertyName { get; } = propertyName;

	/// <summary>
	/// Denotes the default binding mode. This is an optional named parameter. Default: <see cref="Microsoft.Maui.Controls.BindingMode.OneWay"/>
	/// </summary>
	public Microsoft.Maui.Controls.BindingMode DefaultBindingMode { get; init; }

	/// <summary>
	/// Name of the method to call for value validation (whenever the bindable property is changed). This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.validatevaluedelegate" /> for more information.
	/// A partial method (as well as its definition) with the exact name, along with returntype, and parameter types must be defined in the containing type of the field attributed with this attribute.
	/// Example: <code>
	/// <![CDATA[
	/// [AutoBindable(nameof(Count))]
	/// public partial class AutoBindableClass
	/// {
	///     private partial bool ValidateCount(int value);
	///
	///     private partial bool ValidateCount(int value) => value >= 0;
	/// }
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public partial class AutoBindableClass
	/// {
	///     public partial static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, validateValue: static (bindable, value) => ((AutoBindableClass)bindable).ValidateCount((int)value));
	///     private partial bool ValidateCount(int value);
	///     private partial bool ValidateClass(int value) => value >= 0;
	/// }
	/// ]]>
	/// </code>
	/// </summary>
	public string ValidateValueMethodName { get; init; }

	/// <summary>
	/// Name of the method to call when the bindable property has changed. This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.propertychanged" /> for more information.
	/// A partial method (as well as its definition) with the exact name, along with returntype, and parameter types must be defined in the containing type of the field attributed with this attribute.
	/// Example: <code>
	/// <![CDATA[
	/// [AutoBindable(nameof(Count))]
	/// public partial class AutoBindableClass
	/// {
	///     partial void OnCountChanged(int oldValue,int newValue);
	///
	///     partial void OnCountChanged(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// }
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public partial class AutoBindableClass
	/// {
	///     public partial static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, propertyChanged: static (bindable, oldvalue,newvalue)=> ((AutoBindableClass)bindable).OnCountChanged((int)oldValue,(int)newValue));
	///     partial void OnCountChanged(int oldValue,int newValue);
	///     partial void OnCountChanged(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// }
	/// ]]>
	/// </code>
	/// </summary>
	public string PropertyChangedMethodName { get; init; }

	/// <summary>
	/// Name of the method to call before the bindable property has changed. This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.propertychanging" /> for more information.
	/// A partial method (as well as its definition) with the exact name, along with returntype, and parameter types must be defined in the containing type of the field attributed with this attribute.
	/// Example: <code>
	/// <![CDATA[
	/// [AutoBindable(nameof(Count))]
	/// public partial class AutoBindableClass
	/// {
	///     partial void OnCountChanging(int oldValue,int newValue);
	///
	///     partial void OnCountChanging(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// }
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public partial class AutoBindableClass
	/// {
	///     public partial static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, propertyChanging: static (bindable, oldvalue,newvalue)=> ((AutoBindableClass)bindable).OnCountChanging((int)oldValue,(int)newValue));
	///     partial void OnCountChanging(int oldValue,int newValue);
	///     partial void OnCountChanging(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// }
	/// ]]>
	/// </code>
	/// </summary>
	public string PropertyChangingMethodName { get; init; }

	/// <summary>
	/// Name of the method to call when the bindable property needs coercion. This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.coercevalue" /> for more information.
	/// A partial method (as well as its definition) with the exact name, along with returntype, and parameter types must be defined in the containing type of the field attributed with this attribute.
	/// Example: <code>
	/// <![CDATA[
	/// [AutoBindable(nameof(Count))]
	/// public partial class AutoBindableClass
	/// {
	///     private partial object CoerceCount(object value);
	///
	///     private partial object CoerceCount(int value) => value >= 0 ? value : default(int);
	/// }
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public partial class AutoBindableClass
	/// {
	///     public partial static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, coerceValue: static (bindable, value) => ((AutoBindableClass)bindable).CoerceCount((int)value));
	///     private partial object CoerceCount(object value);
	///     private partial object CoerceCount(int value) => value >= 0 ? value : default(int);
	/// }
	/// ]]>
	/// </code>
	/// </summary>
	public string CoerceValueMethodName { get; init; }

	/// <summary>
	/// Specifies if the generated Backing field type is nullable.
	/// In C#8 or above this makes the Backing Field be an actual nullable type.
	/// In C# 6-7.3 this makes it so that nullable validation won't occur in the setter. It's assumed you will use a custom initializer.
	/// </summary>
	public bool IsNullable { get; init; }

	/// <summary>
	/// The Default value used in the Backing BindableProperty
	/// </summary>
	public T DefaultValue { get; init; }

	/// <summary>
	/// Name of the Method used to create the default value used in the Backing BindableProperty. This is an optional named parameter
	/// A partial method (as well as its definition) with the exact name, along with returntype, and parameter types must be defined in the containing type of the field attributed with this attribute.
	/// Example: <code>
	/// <![CDATA[
	/// [AutoBindable(nameof(Count))]
	/// public partial class AutoBindableClass
	/// {
	///     private partial object DefValueCreatorCount(object value);
	///
	///     private partial object DefValueCreatorCount(int value) => value >= 0 ? value : default(int);
	/// }
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public partial class AutoBindableClass
	/// {
	///     public partial static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),((AutoBindableClass)DefValueCreatorCount()), Microsoft.Maui.Controls.BindingMode.Default, coerceValue: static (bindable, value) => ((AutoBindableClass)bindable).CoerceCount((int)value));
	///     private partial object DefValueCreatorCount(object value);
	///     private partial object DefValueCreatorCount(int value) => value >= 0 ? value : default(int);
	/// }
	/// ]]>
	/// </code>
	/// </summary>
	public string DefaultValueCreatorMethodName { get; init; }

	/// <summary>
	/// Documentation to be placed on the <see cref="Microsoft.Maui.Controls.BindableProperty"/>
	/// </summary>
	public string BindablePropertyXmlDocumentation { get; init; }

	/// <summary>
	/// Documentation to be placed on the (XMaui)BindableProperty Get Method
	/// </summary>
	public string GetterMethodXmlDocumentation { get; init; }

	/// <summary>
	/// Documentation to be placed on the (XMaui)BindableProperty Set Method
	/// </summary>
	public string SetterMethodXmlDocumentation { get; init; }

	/// <summary>
	/// Accessibility Modifier for the Backing BindableProperty.
	/// </summary>
	public AccessModifier BindablePropertyAccessibility { get; init; }

	/// <summary>
	/// Accessibility Modifier for the getter.
	/// </summary>
	public AccessModifier GetterAccessibility { get; init; }

	/// <summary>
	/// Accessibility Modifier for the setter.
	/// </summary>
	public AccessModifier SetterAccessibility { get; init; }
}
