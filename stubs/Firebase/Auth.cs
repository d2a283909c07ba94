// Stands in for the Firebase authentication client (namespaces Firebase.Auth, .Providers, .Repository): a plain local
// sign-in service. Accounts (e-mail, display name, salted password hash) are kept in firebase/accounts.json in the app's data folder.
using System.Security.Cryptography;
using System.Text;
using Firebase.Auth.Providers;
using Firebase.Auth.Repository;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace Firebase.Auth
{
    public enum OperationType { SignIn }

    public enum AuthErrorReason { UnknownEmailAddress, WrongPassword, EmailExists }

    public class FirebaseAuthHttpException(AuthErrorReason reason) : Exception($"Sign-in refused: {reason}.")
    {
        public AuthErrorReason Reason { get; } = reason;
    }

    public class FirebaseAuthConfig
    {
        /// <summary>
        /// Never read here; the Firebase client sends the API key with each request to the service.
        /// </summary>
        public string ApiKey { get; set; } = string.Empty;
        public string AuthDomain { get; set; } = string.Empty;
        public FirebaseAuthProvider[] Providers { get; set; } = [];
        public IUserRepository? UserRepository { get; set; }
    }

    public class UserInfo
    {
        public string Uid { get; set; } = string.Empty;
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? DisplayName { get; set; }
        public string? Email { get; set; }
        public string? PhotoUrl { get; set; }
    }

    /// <summary>An ID token, valid for an hour.</summary>
    public class FirebaseCredential
    {
        /// <summary>
        /// The token is random hex made on this machine and can be checked by no one, unlike
        /// Firebase's ID token, which is a signed token issued by the service.
        /// </summary>
        public string IdToken { get; } = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        public DateTime Created { get; } = DateTime.UtcNow;
        public TimeSpan ExpiresIn { get; } = TimeSpan.FromHours(1);
        public bool IsExpired() => DateTime.UtcNow >= Created + ExpiresIn;
    }

    public class User(UserInfo info, bool isAnonymous)
    {
        public string Uid => Info.Uid;
        public bool IsAnonymous { get; } = isAnonymous;
        public UserInfo Info { get; } = info;
        public FirebaseCredential Credential { get; private set; } = new();

        public Task<string> GetIdTokenAsync(bool forceRefresh = false)
        {
            // A new token is made locally, whereas the library trades the refresh token with the
            // token service for a fresh one.
            if (forceRefresh || Credential.IsExpired()) Credential = new();
            return Task.FromResult(Credential.IdToken);
        }

        /// <summary>Removes the user's account (an anonymous user has none).</summary>
        public Task DeleteAsync() => FirebaseAuthClient.ChangeAccount(Uid, _ => null);

        public Task ChangePasswordAsync(string password) => FirebaseAuthClient.ChangeAccount(Uid, a => a with { Hash = FirebaseAuthClient.Hash(a.Salt, password) });

        public Task ChangeDisplayNameAsync(string displayName)
        {
            Info.DisplayName = displayName;
            return FirebaseAuthClient.ChangeAccount(Uid, a => a with { DisplayName = displayName });
        }
    }

    public class UserCredential(User user, OperationType operationType)
    {
        public User User { get; } = user;
        public OperationType OperationType { get; } = operationType;
    }

    public class FirebaseAuthClient(FirebaseAuthConfig config)
    {
        internal sealed record Account(string Uid, string Email, string? DisplayName, string Salt, string Hash);

        static readonly object gate = new();
        static string AccountsFile => Path.Combine(FileSystem.Current.AppDataDirectory, "firebase", "accounts.json");

        static List<Account> Load() => File.Exists(AccountsFile) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(AccountsFile)) ?? [] : [];
        internal static string Hash(string salt, string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));
        static string NewId() => Convert.ToHexString(RandomNumberGenerator.GetBytes(14)).ToLowerInvariant();

        /// <summary>Replaces the stored account of <paramref name="uid"/> by what <paramref name="change"/> gives (removes it on null).</summary>
        internal static Task ChangeAccount(string uid, Func<Account, Account?> change)
        {
            lock (gate)
            {
                List<Account> accounts = Load();
                int index = accounts.FindIndex(a => a.Uid == uid);
                if (index < 0) return Task.CompletedTask;
                if (change(accounts[index]) is Account changed) accounts[index] = changed; else accounts.RemoveAt(index);
                File.WriteAllText(AccountsFile, JsonConvert.SerializeObject(accounts));
            }
            return Task.CompletedTask;
        }

        UserCredential SignedIn(UserInfo info, bool anonymous)
        {
            UserCredential credential = new(new User(info, anonymous), OperationType.SignIn);
            config.UserRepository?.SaveUser(credential.User);
            return credential;
        }

        public Task<UserCredential> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            Account account;
            // A refusal is thrown at the call itself, before any task is returned, whereas the
            // library's async method carries it in the returned task.
            lock (gate)
                account = Load().FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase))
                    ?? throw new FirebaseAuthHttpException(AuthErrorReason.UnknownEmailAddress);
            if (Hash(account.Salt, password) != account.Hash)
                throw new FirebaseAuthHttpException(AuthErrorReason.WrongPassword);
            return Task.FromResult(SignedIn(new UserInfo { Uid = account.Uid, Email = account.Email, DisplayName = account.DisplayName }, false));
        }

        /// <summary>
        /// Any e-mail and password are accepted here, even empty ones, while the Firebase service
        /// refuses a malformed e-mail or a password shorter than six characters.
        /// </summary>
        public Task<UserCredential> CreateUserWithEmailAndPasswordAsync(string email, string password, string? displayName = null)
        {
            Account account;
            lock (gate)
            {
                List<Account> accounts = Load();
                if (accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
                    throw new FirebaseAuthHttpException(AuthErrorReason.EmailExists);
                string salt = NewId();
                accounts.Add(account = new Account(NewId(), email, displayName, salt, Hash(salt, password)));
                Directory.CreateDirectory(Path.GetDirectoryName(AccountsFile)!);
                File.WriteAllText(AccountsFile, JsonConvert.SerializeObject(accounts));
            }
            return Task.FromResult(SignedIn(new UserInfo { Uid = account.Uid, Email = email, DisplayName = displayName }, false));
        }

        /// <summary>A new anonymous user each time; it has no account to return to.</summary>
        public Task<UserCredential> SignInAnonymouslyAsync() => Task.FromResult(SignedIn(new UserInfo { Uid = NewId() }, true));

        public void SignOut() => config.UserRepository?.SaveUser(null);
    }
}

namespace Firebase.Auth.Providers
{
    public abstract class FirebaseAuthProvider;

    public class EmailProvider : FirebaseAuthProvider;

    /// <summary>Google sign-in needs Google; here it only keeps the scopes asked for.</summary>
    public class GoogleProvider : FirebaseAuthProvider
    {
        public List<string> Scopes { get; } = [];
        public GoogleProvider AddScopes(params string[] scopes)
        {
            Scopes.AddRange(scopes);
            return this;
        }
    }
}

namespace Firebase.Auth.Repository
{
    /// <summary>Keeps the signed-in user between launches.</summary>
    public interface IUserRepository
    {
        void SaveUser(User? user);
    }

    /// <summary>The signed-in user in &lt;app data&gt;/&lt;appName&gt;/firebase-user.json (deleted on sign-out).</summary>
    public class FileUserRepository(string appName) : IUserRepository
    {
        string FilePath => Path.Combine(FileSystem.Current.AppDataDirectory, appName, "firebase-user.json");

        public void SaveUser(User? user)
        {
            if (user is null) { File.Delete(FilePath); return; }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(new { user.Info, user.IsAnonymous }));
        }
    }
}
