using System;
using System.Diagnostics.CodeAnalysis;

namespace CommunityToolkit.Maui;

/// <summary>
/// An attribute used to automatically generate a C# <see cref="Microsoft.Maui.Controls.BindableProperty"/> from simple field
/// </summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
[Experimental("MCTEXP001")]
public sealed class BindablePropertyAttribute : Attribute
{
	/// <summary>
	/// Name of the property which contains the underlying <see cref="Microsoft.Maui.Controls.BindableProperty"/>
	/// </summary>
	public string PropertyName { get; }

	/// <summary>
	/// Denotes the default binding mode. This is an optional named parameter. Default: <see cref="Microsoft.Maui.Controls.BindingMode.OneWay"/>
	/// </summary>
	public Microsoft.Maui.Controls.BindingMode DefaultBindingMode { get; init; }

	/// <summary>
	/// Name of the method to call for value validation (whenever the bindable property is changed). This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.validatevaluedelegate" /> for more information.
	/// A method with the exact name, along with returntype, and parameter types must be defined in the containing type that the property is defined.
	/// Example: <code>
	/// <![CDATA[
	/// [BindableProperty]
	/// public int Count {get;set;}
	///
	/// static bool ValidateCount(int value) => value >= 0;
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, validateValue: static (bindable, value) => ((AutoBindableClass)bindable).ValidateCount((int)value));
	/// public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
	/// static bool ValidateCount(int value) => value >= 0;
	/// ]]>
	/// </code>
	/// </summary>
	public string ValidateValueMethodName { get; init; } = string.Empty;

	/// <summary>
	/// Name of the method to call when the bindable property has changed. This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.propertychanged" /> for more information.
	/// A method with the exact name, along with returntype, and parameter types must be defined in the containing type that the property is defined.
	/// Example: <code>
	/// <![CDATA[
	/// [BindableProperty]
	/// public int Count {get;set;}
	///
	/// void OnCountChanged(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, propertyChanged: static (bindable, oldvalue,newvalue)=> ((AutoBindableClass)bindable).OnCountChanged((int)oldValue,(int)newValue));
	/// public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
	/// void OnCountChanged(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// ]]>
	/// </code>
	/// </summary>
	public string PropertyChangedMethodName { get; init; } = string.Empty;

	/// <summary>
	/// Name of the method to call before the bindable property has changed. This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.propertychanging" /> for more information.
	/// A method with the exact name, along with returntype, and parameter types must be defined in the containing type that the property is defined.
	/// Example: <code>
	/// <![CDATA[
	/// [BindableProperty]
	/// public int Count {get;set;}
	///
	/// void OnCountChanging(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, propertyChanging: static (bindable, oldvalue,newvalue)=> ((AutoBindableClass)bindable).OnCountChanging((int)oldValue,(int)newValue));
	/// public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
	/// void OnCountChanging(int oldValue,int newValue) => System.Console.WriteLine($"oldValue = {oldValue}, newValue = {newValue}");
	/// ]]>
	/// </code>
	/// </summary>
	public string PropertyChangingMethodName { get; init; } = string.Empty;

	/// <summary>
	/// Name of the method to call when the bindable property needs coercion. This is an optional named parameter. See <see href="https://docs.microsoft.com/dotnet/api/xamarin.forms.bindableproperty.coercevalue" /> for more information.
	/// A method with the exact name, along with returntype, and parameter types must be defined in the containing type that the property is defined.
	/// Example: <code>
	/// <![CDATA[
	/// [BindableProperty]
	/// public int Count {get;set;}
	///
	/// object CoerceCount(int value) => value >= 0 ? value : default(int);
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),default(int), Microsoft.Maui.Controls.BindingMode.Default, coerceValue: static (bindable, value) => ((AutoBindableClass)bindable).CoerceCount((int)value));
	/// public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
	/// object CoerceCount(int value) => value >= 0 ? value : default(int);
	/// ]]>
	/// </code>
	/// </summary>
	public string CoerceValueMethodName { get; init; } = string.Empty;

	/// <summary>
	/// Name of the Method used to create the default value used in the BindableProperty.
	/// A partial method (as well as its definition) with the exact name, along with returntype, and parameter types must be defined in the containing type of the field attributed with this attribute.
	/// Example: <code>
	/// <![CDATA[
	/// [AutoBindable]
	/// public int Count {get;set;} = 42;
	///
	/// private object DefValueCreatorCount(int value=42) => value >= 0 ? value : default(int);
	/// ]]>
	/// </code>
	/// becomes
	/// <code>
	/// <![CDATA[
	/// public partial static readonly Microsoft.Maui.Controls.BindableProperty CountProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(Count), typeof(int), typeof(AutoBindablePartialClass),((AutoBindableClass)DefValueCreatorCount()), Microsoft.Maui.Controls.BindingMode.Default, coerceValue: static (bindable, value) => ((AutoBindableClass)bindable).CoerceCount((int)value));
	/// public int Count {get;set;} = 42;
	/// private object DefValueCreatorCount(int value=42) => value >= 0 ? value : default(int);
	/// ]]>
	/// </code>
	/// </summary>
	public string DefaultValueCreatorMethodName { get; init; } = string.Empty;
}
