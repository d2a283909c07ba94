/*
 * Builds a read-only SecureString from plain text, and declares an abstract base for model classes
 * that inherits property change notification.
 */
using System.Security;

namespace TelmeNia.Shared.Core.Utilities
{
    public static class SecureStringHelper
    {
        public static SecureString ConvertToSecureString(string text)
        {
            SecureString secure = new();
            // A null text yields an empty SecureString instead of throwing.
            foreach (char c in text ?? string.Empty)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }
}

namespace TelmeNia.Core.Utilities
{
    /// <summary>
    /// Base of the maker's model classes (property change notification).
    /// </summary>
    public abstract class BaseModel : ObservableObject { }
}
