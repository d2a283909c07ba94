using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using TelmeNia.Maui.Attributes;
using TelmeNia.Shared.Core.Utilities;

namespace TelmeNia.Maui
{
    /// <summary>
    /// Base of a settings class <typeparamref name="T"/> whose properties carry
    /// <see cref="MauiSettingAttribute"/>. Values are kept in the MAUI <see cref="Preferences"/>,
    /// or in <see cref="SecureStorage"/> for <see cref="MauiSettingAttribute.Secure"/> ones. When a
    /// call gets a pass phrase, <see cref="MauiSettingAttribute.Encrypt"/> values are stored
    /// encrypted (marked with <see cref="EncryptedPrefix"/>); a value that the pass phrase can't
    /// decrypt is not loaded and the property keeps its value. Missing values take the attribute's
    /// default.
    /// </summary>
    public abstract class MauiSettings<T> where T : new()
    {
        #region Properties
        /// <summary>
        /// Marks a stored value as encrypted (Base64 never contains ':').
        /// </summary>
        public const string EncryptedPrefix = "aes:";

        /// <summary>
        /// The UI dispatcher; the asynchronous calls reach the secure storage through it.
        /// </summary>
        public static IDispatcher? Dispatcher { get; set; }

        /// <summary>
        /// The instance passed along with settings-changed notifications.
        /// </summary>
        public static T SettingsObject => settingsObject ??= new T();
        static T? settingsObject;

        static readonly (PropertyInfo Property, MauiSettingAttribute Attribute)[] settings = typeof(T)
            .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
            .Select(p => (p, p.GetCustomAttribute<MauiSettingAttribute>()!))
            .Where(s => s.Item2 is not null && s.p.CanRead && s.p.CanWrite)
            .ToArray();
        #endregion

        #region Load
        public static void LoadSettings(JsonSerializerContext? sourceGenerationContext = null, string? password = null)
            => RunSync(() => LoadSettingsAsync(sourceGenerationContext, password));

        public static async Task LoadSettingsAsync(JsonSerializerContext? sourceGenerationContext = null, string? password = null)
        {
            foreach (var setting in settings.Where(s => s.Property.GetMethod!.IsStatic))
                await LoadAsync(setting, null, sourceGenerationContext, password, false);
        }

        /// <summary>
        /// Fills the instance settings of this object from the store; the static ones stay as they are.
        /// </summary>
        public void LoadObjectSettings(JsonSerializerContext? sourceGenerationContext = null, string? password = null)
            => RunSync(async () =>
            {
                foreach (var setting in settings.Where(s => !s.Property.GetMethod!.IsStatic))
                    await LoadAsync(setting, this, sourceGenerationContext, password, false);
            });

        public static async Task LoadSecureSettingAsync<TValue>(Expression<Func<T, TValue>> value, JsonSerializerContext? sourceGenerationContext = null, string? password = null)
            => await LoadAsync(Find(value), null, sourceGenerationContext, password, true);

        /// <summary>
        /// Applies settings given as name → (value, type), e.g. a cloud copy; with <paramref name="save"/>
        /// they are also stored on this device.
        /// </summary>
        public static async Task LoadSettingsAsync(Dictionary<string, Tuple<object?, Type>> dictionary, JsonSerializerContext? sourceGenerationContext = null, bool save = true, string? password = null)
        {
            foreach (var item in dictionary)
                await LoadSettingsAsync(item.Key, item.Value, sourceGenerationContext, save, password);
        }

        public static async Task LoadSettingsAsync(string settingKey, Tuple<object?, Type> value, JsonSerializerContext? sourceGenerationContext = null, bool save = true, string? password = null)
        {
            var setting = settings.FirstOrDefault(s => s.Attribute.Name == settingKey && s.Property.GetMethod!.IsStatic);
            if (setting.Property is null || !TryConvert(value?.Item1, setting, sourceGenerationContext, password, out object? converted))
                return;
            setting.Property.SetValue(null, converted);
            if (save)
                await SaveAsync(setting, null, sourceGenerationContext, password, null);
        }

        /// <summary>
        /// Tells whether <paramref name="password"/> decrypts every encrypted value in
        /// <paramref name="dictionary"/>; nothing is applied.
        /// </summary>
        public static Task<bool> TryLoadSettingsAsync(Dictionary<string, Tuple<object?, Type>> dictionary, JsonSerializerContext? sourceGenerationContext = null, string? password = null)
            => Task.FromResult(dictionary.All(item =>
                settings.FirstOrDefault(s => s.Attribute.Name == item.Key) is not { Property: not null } setting
                || TryConvert(item.Value?.Item1, setting, sourceGenerationContext, password, out _)));

        public static void LoadDefaultSettings(JsonSerializerContext? sourceGenerationContext = null, string? password = null)
        {
            foreach (var setting in settings.Where(s => s.Property.GetMethod!.IsStatic))
                setting.Property.SetValue(null, DefaultOf(setting, sourceGenerationContext));
        }

        static async Task LoadAsync((PropertyInfo Property, MauiSettingAttribute Attribute) setting, object? target, JsonSerializerContext? context, string? password, bool secure)
        {
            object? stored;
            string key = setting.Attribute.Name;
            if (setting.Attribute.Secure || secure)
                stored = await OnDispatcher(() => SecureStorage.Default.GetAsync(key));
            else if (!Preferences.Default.ContainsKey(key))
                stored = null;
            else
                stored = ReadPreference(key, setting.Property.PropertyType);
            if (stored is null)
                setting.Property.SetValue(target, DefaultOf(setting, context));
            else if (TryConvert(stored, setting, context, password, out object? value))
                setting.Property.SetValue(target, value);
        }

        static object? ReadPreference(string key, Type type) => (Nullable.GetUnderlyingType(type) ?? type) switch
        {
            Type t when t == typeof(bool) => Preferences.Default.Get(key, false),
            Type t when t == typeof(int) => Preferences.Default.Get(key, 0),
            Type t when t == typeof(long) => Preferences.Default.Get(key, 0L),
            Type t when t == typeof(double) => Preferences.Default.Get(key, 0d),
            Type t when t == typeof(float) => Preferences.Default.Get(key, 0f),
            Type t when t == typeof(DateTime) => Preferences.Default.Get(key, DateTime.MinValue),
            _ => Preferences.Default.Get<string?>(key, null),
        };
        #endregion

        #region Save
        public static void SaveSetting<TValue>(Expression<Func<T, TValue>> value, JsonSerializerContext? sourceGenerationContext = null, string? password = null)
            => RunSync(() => SaveAsync(Find(value), null, sourceGenerationContext, password, null));

        /// <param name="key">The storage key; <see langword="null"/> = the attribute's name.</param>
        public static Task SaveSettingAsync<TValue>(Expression<Func<T, TValue>> value, JsonSerializerContext? sourceGenerationContext = null, string? password = null, string? key = null)
            => SaveAsync(Find(value), null, sourceGenerationContext, password, key);

        public static void SaveSettings(JsonSerializerContext? sourceGenerationContext = null, string? password = null)
            => RunSync(() => SaveSettingsAsync(sourceGenerationContext, password));

        public static async Task SaveSettingsAsync(JsonSerializerContext? sourceGenerationContext = null, string? password = null)
        {
            foreach (var setting in settings.Where(s => s.Property.GetMethod!.IsStatic))
                await SaveAsync(setting, null, sourceGenerationContext, password, null);
        }

        /// <summary>
        /// Saves with the pass phrase that <paramref name="passphrase"/> holds encrypted with the
        /// key bytes of <paramref name="hashedPassword"/> (hex); without a hash the pass phrase is
        /// used as it is.
        /// </summary>
        public static Task SaveSettingsAsync(JsonSerializerContext? sourceGenerationContext, string? passphrase, string? hashedPassword)
            => SaveSettingsAsync(sourceGenerationContext, string.IsNullOrEmpty(passphrase) || string.IsNullOrEmpty(hashedPassword)
                ? passphrase
                : EncryptionManager.DecryptStringFromBase64String(passphrase, EncryptionManager.GetSaltFromHexString(hashedPassword)));

        public static async Task SaveSecureSettingsAsync(string? password = null, JsonSerializerContext? sourceGenerationContext = null)
        {
            foreach (var setting in settings.Where(s => s.Attribute.Secure && s.Property.GetMethod!.IsStatic))
                await SaveAsync(setting, null, sourceGenerationContext, password, null);
        }

        /// <summary>
        /// Removes every stored setting and puts the defaults back.
        /// </summary>
        public static void DeleteSettings()
        {
            foreach (var (_, attribute) in settings)
            {
                Preferences.Default.Remove(attribute.Name);
                SecureStorage.Default.Remove(attribute.Name);
            }
            LoadDefaultSettings();
        }

        static async Task SaveAsync((PropertyInfo Property, MauiSettingAttribute Attribute) setting, object? target, JsonSerializerContext? context, string? password, string? key)
        {
            key ??= setting.Attribute.Name;
            object? value = setting.Property.GetValue(target);
            object? stored = ToStored(value, setting, context, password);
            if (setting.Attribute.Secure)
            {
                if (stored is null)
                    SecureStorage.Default.Remove(key);
                else
                    await OnDispatcher(() => SecureStorage.Default.SetAsync(key, (string)stored).ContinueWith(_ => (string?)null));
                return;
            }
            switch (stored)
            {
                case null: Preferences.Default.Remove(key); break;
                case bool v: Preferences.Default.Set(key, v); break;
                case int v: Preferences.Default.Set(key, v); break;
                case long v: Preferences.Default.Set(key, v); break;
                case double v: Preferences.Default.Set(key, v); break;
                case float v: Preferences.Default.Set(key, v); break;
                case DateTime v: Preferences.Default.Set(key, v); break;
                default: Preferences.Default.Set(key, (string)stored); break;
            }
        }
        #endregion

        #region Export
        /// <summary>
        /// The setting as (name, (stored value, type)), encrypted with <paramref name="password"/> when it has to be.
        /// </summary>
        public static Task<Tuple<string, Tuple<object, Type>>> ToSettingsTupleAsync<TValue>(Expression<Func<T, TValue>> value, JsonSerializerContext? sourceGenerationContext = null, string? password = null)
        {
            var setting = Find(value);
            object? stored = ToStored(setting.Property.GetValue(null), setting, sourceGenerationContext, password);
            return Task.FromResult(Tuple.Create(setting.Attribute.Name, Tuple.Create(stored!, setting.Property.PropertyType)));
        }

        /// <summary>
        /// All static settings except <see cref="MauiSettingAttribute.SkipForExport"/> ones, as name → (stored value, type).
        /// </summary>
        public static Task<Dictionary<string, Tuple<object?, Type>>> ToDictionaryAsync(JsonSerializerContext? sourceGenerationContext = null, string? password = null)
            => Task.FromResult(settings
                .Where(s => !s.Attribute.SkipForExport && s.Property.GetMethod!.IsStatic)
                .ToDictionary(s => s.Attribute.Name, s => Tuple.Create(ToStored(s.Property.GetValue(null), s, sourceGenerationContext, password), s.Property.PropertyType)));
        #endregion

        #region Conversion
        static (PropertyInfo Property, MauiSettingAttribute Attribute) Find(LambdaExpression selector)
        {
            Expression body = selector.Body is UnaryExpression { NodeType: ExpressionType.Convert } convert ? convert.Operand : selector.Body;
            if (body is MemberExpression { Member: PropertyInfo property } && settings.FirstOrDefault(s => s.Property == property) is { Property: not null } setting)
                return setting;
            throw new ArgumentException($"'{selector}' does not select a setting of {typeof(T).Name}.", nameof(selector));
        }

        static object? DefaultOf((PropertyInfo Property, MauiSettingAttribute Attribute) setting, JsonSerializerContext? context)
        {
            Type type = setting.Property.PropertyType;
            return setting.Attribute.DefaultValue is object value && TryConvert(value, setting, context, null, out object? converted)
                ? converted
                : type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// What goes into the store: the plain value for types the preferences hold (unless it has
        /// to be encrypted or kept secure), else a string.
        /// </summary>
        static object? ToStored(object? value, (PropertyInfo Property, MauiSettingAttribute Attribute) setting, JsonSerializerContext? context, string? password)
        {
            if (value is null) return null;
            bool encrypt = setting.Attribute.Encrypt && !string.IsNullOrEmpty(password);
            if (!encrypt && !setting.Attribute.Secure && value is bool or int or long or double or float or DateTime)
                return value;
            string text = ToText(value, context);
            return encrypt ? EncryptedPrefix + EncryptionManager.EncryptStringToBase64String(text, password!) : text;
        }

        static string ToText(object value, JsonSerializerContext? context) => value switch
        {
            string s => s,
            DateTime d => d.ToString("O", CultureInfo.InvariantCulture),
            Enum or Version => value.ToString()!,
            IConvertible c => c.ToString(CultureInfo.InvariantCulture),
            _ => value.ToSettingsString(null, null, context) ?? string.Empty,
        };

        /// <summary>
        /// Turns a stored or given value into the property's type, decrypting it when it is marked
        /// encrypted. <see langword="false"/> when that fails (e.g. a wrong or missing pass phrase).
        /// </summary>
        static bool TryConvert(object? raw, (PropertyInfo Property, MauiSettingAttribute Attribute) setting, JsonSerializerContext? context, string? password, out object? value)
        {
            Type type = Nullable.GetUnderlyingType(setting.Property.PropertyType) ?? setting.Property.PropertyType;
            value = null;
            try
            {
                if (raw is JsonElement element)
                    raw = element.ValueKind switch { JsonValueKind.String => element.GetString(), JsonValueKind.Null => null, _ => element.GetRawText() };
                if (raw is string text && text.StartsWith(EncryptedPrefix, StringComparison.Ordinal))
                {
                    if (string.IsNullOrEmpty(password)) return false;
                    raw = EncryptionManager.DecryptStringFromBase64String(text[EncryptedPrefix.Length..], password);
                }
                value = raw switch
                {
                    null => null,
                    _ when type.IsInstanceOfType(raw) => raw,
                    string s when type.IsEnum => Enum.Parse(type, s),
                    string s when type == typeof(Version) => Version.Parse(s),
                    string s when type == typeof(DateTime) => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    string s when typeof(IConvertible).IsAssignableFrom(type) => Convert.ChangeType(s, type, CultureInfo.InvariantCulture),
                    string s => context?.GetTypeInfo(type) is JsonTypeInfo info ? JsonSerializer.Deserialize(s, info) : JsonSerializer.Deserialize(s, type),
                    _ when type.IsEnum => Enum.ToObject(type, raw),
                    _ => Convert.ChangeType(raw, type, CultureInfo.InvariantCulture),
                };
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Threading
        static readonly AsyncLocal<bool> synchronous = new();

        static Task<TResult> OnDispatcher<TResult>(Func<Task<TResult>> func)
            => !synchronous.Value && Dispatcher is { IsDispatchRequired: true } dispatcher ? dispatcher.DispatchAsync(func) : func();

        /// <summary>
        /// The synchronous calls run the asynchronous ones on the thread pool without the
        /// dispatcher hop, so a UI thread that waits here can't block them.
        /// </summary>
        static void RunSync(Func<Task> func) => Task.Run(() => { synchronous.Value = true; return func(); }).GetAwaiter().GetResult();

        internal static void SaveSettingByExpression(LambdaExpression value, JsonSerializerContext? sourceGenerationContext, string? password)
            => RunSync(() => SaveAsync(Find(value), null, sourceGenerationContext, password, null));
        #endregion
    }

    /// <summary>
    /// The settings API of <typeparamref name="T"/> under the name the app also uses for it
    /// (<c>MauiSettingsGeneric&lt;SettingsApp&gt;.SaveSetting(...)</c>).
    /// </summary>
    public abstract class MauiSettingsGeneric<T> : MauiSettings<T> where T : new() { }

    /// <summary>
    /// Saves a setting picked by a lambda over the settings class's static property
    /// (<c>MauiSettings.SaveSetting(s => SettingsApp.X)</c>); the class is taken from the property.
    /// </summary>
    public static class MauiSettings
    {
        public static void SaveSetting<TValue>(Expression<Func<object, TValue>> value, JsonSerializerContext? sourceGenerationContext = null, string? password = null)
        {
            Expression body = value.Body is UnaryExpression { NodeType: ExpressionType.Convert } convert ? convert.Operand : value.Body;
            Type owner = (body as MemberExpression)?.Member.DeclaringType ?? throw new ArgumentException($"'{value}' does not select a setting.", nameof(value));
            Type settings = typeof(MauiSettings<>).MakeGenericType(owner);
            settings.GetMethod("SaveSettingByExpression", BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, [value, sourceGenerationContext, password]);
        }
    }
}
