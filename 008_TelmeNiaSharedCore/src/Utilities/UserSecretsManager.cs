using System.Reflection;
using System.Text.Json.Nodes;

namespace TelmeNia.Shared.Core.Utilities
{
    /// <summary>
    /// Reads the app's secrets: the JSON resource <c>{AppNamespace}.appsettings.json</c> embedded
    /// in the app's assembly, one section per key. Without that resource every section is
    /// <see langword="null"/>.
    /// </summary>
    public class UserSecretsManager
    {
        #region Properties
        /// <summary>
        /// The secrets the app reads from.
        /// </summary>
        public static UserSecretsManager? Settings { get; set; }

        readonly JsonObject? root;
        /// <summary>
        /// The section as JSON text, or <see langword="null"/>.
        /// </summary>
        public object? this[string section] => root?[section]?.ToJsonString();
        #endregion

        #region Constructor
        UserSecretsManager(JsonObject? root) => this.root = root;
        #endregion

        #region Builder
        public class UserSecretsManagerBuilder
        {
            string appNamespace = string.Empty;
            Assembly? assembly;

            public UserSecretsManagerBuilder WithAppNamespace(string name)
            {
                appNamespace = name;
                return this;
            }

            public UserSecretsManagerBuilder WithCustomAssambly(Assembly customAssembly)
            {
                assembly = customAssembly;
                return this;
            }

            public UserSecretsManager Build()
            {
                Assembly source = assembly ?? Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                using Stream? stream = source.GetManifestResourceStream($"{appNamespace}.appsettings.json");
                return new UserSecretsManager(stream is null ? null : JsonNode.Parse(stream) as JsonObject);
            }
        }
        #endregion
    }
}
