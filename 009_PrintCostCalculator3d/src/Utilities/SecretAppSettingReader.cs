/*
 * Reads a named user-secrets section and deserializes its JSON text into T using source-generated
 * serializer metadata. The first call, while Assembly is null, sets it to the app assembly and
 * builds UserSecretsManager.Settings.
 */
using TelmeNia.Shared.Core.Utilities;
using PrintCostCalculator3d.SourceGeneration;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.Utilities
{
    public class SecretAppSettingReader
    {
        #region Properties
        /// <summary>
        /// Setting this before the first read skips that setup. Unless Settings was built
        /// elsewhere, every read then returns default.
        /// </summary>
        public static Assembly? Assembly { get; set; }
        #endregion

        #region Methods
        public static T? ReadSection<T>(string sectionName, JsonSerializerContext? context = null)
        {
            if (Assembly is null)
            {
                Assembly = typeof(MauiProgram).GetTypeInfo().Assembly;
                UserSecretsManager.Settings = new UserSecretsManager.UserSecretsManagerBuilder()
                    .WithAppNamespace("PrintCostCalculator3d")
                    .WithCustomAssambly(Assembly)
                    .Build();
            }
            string obj = UserSecretsManager.Settings?[sectionName]?.ToString() ?? string.Empty;
            // A missing or empty section returns default instead of throwing, while malformed JSON
            // is not caught.
            if (string.IsNullOrEmpty(obj))
                return default;
            context ??= AppSourceGenerationContext.Default;
            T? appSettings = (T?)JsonSerializer.Deserialize(
                    obj,
                    typeof(T),
                    context
                    );
            return appSettings;
        }
        #endregion
    }
}
