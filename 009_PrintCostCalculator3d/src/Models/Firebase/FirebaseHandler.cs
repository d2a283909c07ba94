/*
 * Signs users in to Firebase Authentication (anonymously, by email and password, or by
 * registering) and reads and writes Firebase Realtime Database data, per user under
 * "users/{uid}/{child}" and shared at top-level nodes. Sign-in methods fetch the ID token and the
 * user's cloud settings first, then assign CurrentUser, Token and CloudSettings through
 * DispatchManager; those assignments drive the generated hooks, where a token change drops the
 * cached database client and a user change disposes the settings stream before and raises
 * CurrentUserChanged after. Database methods create the client lazily from the current Token, log
 * and swallow exceptions, and return empty or default values. Settings travel both ways:
 * SyncSettings pushes one setting plus the last-change time, while a streaming subscription merges
 * remote changes into CloudSettings and raises UserDataChanged. One shared handler is exposed
 * through Instance, and every constructor registers itself there.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Theme;
using TelmeNia.Shared.Core.Utilities;
using Firebase.Auth;
using Firebase.Auth.Providers;
using Firebase.Auth.Repository;
using Firebase.Database;
using Firebase.Database.Query;
using Firebase.Database.Streaming;

using CommunityToolkit.Mvvm.ComponentModel;

using Microsoft.Maui.Dispatching;

using Newtonsoft.Json.Linq;

using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.SourceGeneration;

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.Models.Firebase
{
    public partial class FirebaseHandler : ObservableObject
    {
        #region ObservableProperties
        /// <summary>
        /// Auth configuration. Assigning a non-null value rebuilds authClient through
        /// OnConfigChanged; assigning null leaves the existing auth client in place.
        /// </summary>
        [ObservableProperty]
        FirebaseAuthConfig config;

        /// <summary>
        /// Credential of the signed-in user; null means signed out. The generated setter calls
        /// OnCurrentUserChanging before the store and OnCurrentUserChanged after it, so every
        /// assignment disposes the settings stream and raises CurrentUserChanged.
        /// </summary>
        [ObservableProperty]
        UserCredential currentUser;

        /// <summary>
        /// Firebase ID token used by ConnectWithToken. Every change, including a change to empty,
        /// clears the cached client through OnTokenChanged, so the next database call builds a
        /// client that carries the new token.
        /// </summary>
        [ObservableProperty]
        string token = string.Empty;

        /// <summary>
        /// Local copy of "users/{uid}/settings": setting key mapped to a value and its type. It is
        /// replaced at login and registration, replaced after each AddOrUpdateAppSettingsAsync, and
        /// merged entry by entry by the settings subscription.
        /// </summary>
        [ObservableProperty]
        ConcurrentDictionary<string, Tuple<object, Type>> cloudSettings = new();

        /// <summary>
        /// Only SyncSettings uses this, to save local settings. It is set only by the parameterless
        /// constructor and the constructors that take a dispatcher; when it is null, SyncSettings
        /// skips the local save.
        /// </summary>
        [ObservableProperty]
        IDispatcher dispatcher;

        /// <summary>
        /// Live database streams keyed by the subscription's type argument, so there is at most one
        /// entry for each T. The settings stream is stored under typeof(object).
        /// </summary>
        [ObservableProperty]
        ConcurrentDictionary<Type, IDisposable> subscriptions = new();

        /// <summary>
        /// When true and a key is passed, AddOrUpdateUserDataAsync stores an encrypted Base64
        /// string and GetUserDataAsync decrypts it before deserialising. Without a key, data is
        /// stored as plain JSON whatever this value is.
        /// </summary>
        [ObservableProperty]
        bool enableEncryption = true;
        #endregion

        #region Properties
        /// <summary>
        /// Created by UseDefaultConfig or whenever Config is set. The sign-in methods return null
        /// or an empty string while it is null, which is the case after the constructors that
        /// neither call UseDefaultConfig nor take a config.
        /// </summary>
        protected FirebaseAuthClient authClient;
        /// <summary>
        /// Cached database client. OnTokenChanged resets it to null, Subscribe replaces it with a
        /// login-backed client, and the data methods otherwise recreate it on demand from Token.
        /// </summary>
        protected FirebaseClient client;

        /// <summary>
        /// Backing store for Instance; holds whichever handler was constructed or assigned last.
        /// </summary>
        static FirebaseHandler _instance = null;
        /// <summary>
        /// Readonly fields can still be reassigned inside constructors, so the constructors
        /// overwrite these field-initialiser values with their arguments or with fresh
        /// FirebaseSetup values.
        /// </summary>
        readonly string apiKey = FirebaseSetup.ApiKey();

        readonly string authDomain = FirebaseSetup.AuthDomain();

        readonly string baseUri = FirebaseSetup.BaseUri();

        public static FirebaseHandler Instance
        {
            get
            {
                // When no instance exists, the parameterless constructor runs and already stores
                // itself through the setter; the ??= then assigns that same object a second time.
                _instance ??= new FirebaseHandler();
                return _instance;
            }
            set
            {
                // A same-reference assignment is ignored; any other value, including null,
                // replaces the shared handler.
                if (_instance == value)
                    return;
                _instance = value;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised through the dispatcher after every CurrentUser change. The arguments carry the
        /// new credential and whether it counts as logged in.
        /// </summary>
        public event EventHandler CurrentUserChanged;
        protected virtual void OnCurrentUserChangedEvent(CurrentUserChangedEventArgs e)
        {
            CurrentUserChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raised by the settings subscription only when an incoming setting is new or differs from
        /// the value held in CloudSettings.
        /// </summary>
        public event EventHandler UserDataChanged;

        protected virtual void OnUserDataChangedEvent(UserDataChangedEventArgs e)
        {
            UserDataChanged?.Invoke(this, e);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The only constructor that builds a default auth configuration and auth client itself. It
        /// also takes the dispatcher of the thread it runs on, which SyncSettings later uses for
        /// the local save.
        /// </summary>
        public FirebaseHandler()
        {
            Dispatcher = DispatcherProvider.Current.GetForCurrentThread();
            baseUri = FirebaseSetup.BaseUri();
            apiKey = FirebaseSetup.ApiKey();
            authDomain = FirebaseSetup.AuthDomain();
            // UseDefaultConfig assigns Config, and that assignment dispatches a second
            // FirebaseAuthClient creation through OnConfigChanged in addition to the one
            // UseDefaultConfig creates directly.
            UseDefaultConfig();
            // Every constructor ends like this, so the most recently constructed handler becomes
            // the shared Instance.
            Instance = this;
        }

        /// <summary>
        /// This and the next three constructors set neither Config nor authClient; sign-in calls
        /// return null until UseDefaultConfig is called or Config is assigned. The overloads
        /// without a dispatcher also leave Dispatcher null.
        /// </summary>
        public FirebaseHandler(string uri)
        {
            baseUri = uri;
            Instance = this;
        }

        public FirebaseHandler(IDispatcher dispatcher)
        {
            Dispatcher = dispatcher;
            Instance = this;
        }

        public FirebaseHandler(IDispatcher dispatcher, string uri)
        {
            Dispatcher = dispatcher;
            baseUri = uri;
            Instance = this;
        }

        public FirebaseHandler(string uri, string api)
        {

            apiKey = api; baseUri = uri;
            Instance = this;
        }

        /// <summary>
        /// Assigning Config here fires OnConfigChanged, which dispatches creation of an auth client
        /// from that config. The auth client reads the API key from the config object, not from the
        /// api argument, which only sets the field.
        /// </summary>
        public FirebaseHandler(string uri, string api, FirebaseAuthConfig config)
        {
            Config = config;
            apiKey = api;
            baseUri = uri;
            Instance = this;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds the configuration from the current apiKey and authDomain fields and creates an
        /// auth client from it right away.
        /// </summary>
        public void UseDefaultConfig()
        {
            Config = GetDefaultAuthConfig();
            authClient = new FirebaseAuthClient(Config);
        }

        /// <summary>
        /// The configuration enables email/password and Google sign-in, with Google requesting the
        /// "email" scope. Signed-in users are kept through a FileUserRepository named after the
        /// app.
        /// </summary>
        public FirebaseAuthConfig GetDefaultAuthConfig()
        {
            return new()
            {
                ApiKey = apiKey,
                AuthDomain = authDomain,
                Providers = new FirebaseAuthProvider[]
                {
                    new EmailProvider(),
                    new GoogleProvider().AddScopes("email"),
                },
                UserRepository = new FileUserRepository("PrintCostCalculator3d")
            };
        }

        /// <summary>
        /// Builds a database client whose token factory calls the supplied login delegate whenever
        /// the client asks for a token. Subscribe uses this with LoginSubscribeAndGetTokenAsync so
        /// a long-running stream can obtain fresh tokens.
        /// </summary>
        public FirebaseClient ConnectWithLogin(Func<Task<string>> login)
        {
            return new FirebaseClient(baseUri, new FirebaseOptions
            {
                // if one is logged in, retrieve the token and use it for all following database calls
                AuthTokenAsyncFactory = async () =>
                {
                    return await login();
                }
            });
        }

        /// <summary>
        /// The token is captured when the client is built, so this client keeps sending that value
        /// until it is replaced. This is why OnTokenChanged clears the cached client.
        /// </summary>
        public FirebaseClient ConnectWithToken(string token)
        {
            return new FirebaseClient(baseUri, new FirebaseOptions
            {
                // if one is logged in, retrieve the token and use it for all following database calls
                AuthTokenAsyncFactory = async () =>
                {
                    return await Task.FromResult(token);
                }
            });
        }

        /// <summary>
        /// Sign a user to the firebase server without the need of an username or password
        /// </summary>
        /// <returns></returns>
        public async Task<UserCredential> LoginAnonymouslyAsync()
        {
            // Returns null instead of throwing when no auth client has been configured.
            if (authClient == null)
                return null;
            UserCredential user = await authClient.SignInAnonymouslyAsync();
            UserCredential currentUser = user;
            // The token is fetched before dispatching, so the GUI thread only performs the
            // property assignments.
            string token = await GetUserTokenAsync(currentUser);
            // Write to property on GUI thread
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                CurrentUser = currentUser;
                Token = token;
            });
            return user;
        }

        /// <summary>
        /// Token factory for the subscription client. It needs an existing signed-in user. For the
        /// same email with an unexpired credential it returns the cached IdToken without a network
        /// call; otherwise it signs in again and refreshes CurrentUser and Token.
        /// </summary>
        public async Task<string> LoginSubscribeAndGetTokenAsync(string username, string password)
        {
            if (authClient is null || CurrentUser is null)
                return string.Empty;
            // IsExpired() returns a bool, so the pattern "is not null and false" matches only a
            // false result. With the same email and IsExpired() false, the cached token is
            // returned; with true, execution falls through to a new sign-in.
            if (CurrentUser?.User?.Info?.Email == username && CurrentUser?.User?.Credential.IsExpired() is not null and false)
                return CurrentUser?.User?.Credential?.IdToken ?? string.Empty;
            UserCredential user = await authClient.SignInWithEmailAndPasswordAsync(username, password);
            UserCredential currentUser = user;
            string token = await currentUser.User.GetIdTokenAsync() ?? string.Empty;
            // Write to property on GUI thread
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                // The same user signs in again here, so the credential is refreshed without the
                // changing hook, which would dispose the settings stream.
                this.currentUser = currentUser;
                // The backing field is assigned directly, so the change notification has to be
                // raised by hand for bindings to see the refreshed credential.
                OnPropertyChanged(nameof(CurrentUser));
                // Token still goes through its property, so the token change also clears the
                // cached client field.
                Token = token;
            });
            return token;
        }


        /// <summary>
        /// Signs in with the settings subscription enabled and returns the ID token. It returns an
        /// empty string when no auth client is configured.
        /// </summary>
        public async Task<string> LoginAndGetTokenAsync(string username, string password, Func<Tuple<string, Tuple<object, Type>>, Task> onDataChanged)
        {
            UserCredential user = await LoginWithEmailAndPasswordAsync(username, password, onDataChanged);
            if (user is null)
                return string.Empty;
            // Requests the ID token from the returned credential again rather than reusing the
            // token that the sign-in already stored in Token.
            return await user.User.GetIdTokenAsync() ?? string.Empty;
        }

        /// <summary>
        /// Signs in, then fetches the token and the settings dictionary before any property is
        /// assigned. The GUI-thread block then sets CurrentUser, Token and CloudSettings and, when
        /// requested, starts the settings stream. The stream must start after CurrentUser is set,
        /// because Subscribe returns early while CurrentUser is null or anonymous.
        /// </summary>
        public async Task<UserCredential> LoginWithEmailAndPasswordAsync(string username, string password, Func<Tuple<string, Tuple<object, Type>>, Task> onDataChanged = null, bool subscribeSettingsChanges = true)
        {
            if (authClient == null)
                return null;
            UserCredential user = await authClient.SignInWithEmailAndPasswordAsync(username, password);
            UserCredential currentUser = user;
            string token = await GetUserTokenAsync(currentUser);
            // Runs before CurrentUser is assigned, so it reads with whatever CurrentUser and
            // client are current at this point.
            ConcurrentDictionary<string, Tuple<object, Type>> cloudSettings = await GetAppSettingsConcurrentDictionaryAsync();

            // Write to property on GUI thread
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                // Assigning CurrentUser runs OnCurrentUserChanging first, which dispatches
                // disposal of the existing settings stream before a new one is subscribed below.
                CurrentUser = currentUser;
                Token = token;
                CloudSettings = cloudSettings;
                // Passing false skips the live stream, so CloudSettings holds only this snapshot
                // until it is refreshed elsewhere.
                if (subscribeSettingsChanges)
                    SubscribeUserSettings(username, password, onDataChanged);
            });
            return user;
        }

        /// <summary>
        /// Same flow as LoginWithEmailAndPasswordAsync, except that the account is first created
        /// with the given display name. The new user's settings node is read right after creation.
        /// </summary>
        public async Task<UserCredential> RegisterWithEmailAndPasswordAsync(string username, string password, string displayName, Func<Tuple<string, Tuple<object, Type>>, Task> onDataChanged = null, bool subscribeSettingsChanges = true)
        {
            if (authClient == null)
                return null;
            UserCredential user = await authClient.CreateUserWithEmailAndPasswordAsync(username, password, displayName);
            UserCredential currentUser = user;
            string token = await GetUserTokenAsync(currentUser);
            ConcurrentDictionary<string, Tuple<object, Type>> cloudSettings = await GetAppSettingsConcurrentDictionaryAsync();

            // Write to property on GUI thread
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                CurrentUser = currentUser;
                Token = token;
                CloudSettings = cloudSettings;
                if (subscribeSettingsChanges)
                    SubscribeUserSettings(username, password, onDataChanged);
            });
            return user;
        }
        /// <summary>
        /// Static helper; the user argument must not be null, because its User member is
        /// dereferenced directly.
        /// </summary>
        public static Task<string> GetUserTokenAsync(UserCredential user)
        {
            return user.User.GetIdTokenAsync();
        }

        /// <summary>
        /// Does nothing when nobody is signed in. Otherwise it signs out on the GUI thread and
        /// clears CurrentUser, which disposes the settings stream, raises CurrentUserChanged with
        /// LoggedIn false, and clears Token and with it the cached client.
        /// </summary>
        public void Logout()
        {

            if (CurrentUser == null)
                return;
            // Write to property on GUI thread
            DispatchManager.Instance.Dispatch(() =>
            {
                authClient?.SignOut();
                CurrentUser = null;
            });

        }
        #endregion

        #region EventsHandling
        /// <summary>
        /// Rebuilds the auth client on the dispatcher whenever a non-null configuration is
        /// assigned; a null value leaves the old client in use.
        /// </summary>
        partial void OnConfigChanged(FirebaseAuthConfig value)
        {
            if (value != null)
            {
                DispatchManager.Instance.Dispatch(() => authClient = new FirebaseAuthClient(value));
            }
        }



        /// <summary>
        /// Any token change, including a change to empty, forces the data methods to create a new
        /// client with the current token on their next call.
        /// </summary>
        partial void OnTokenChanged(string value)
        {
            DispatchManager.Instance.Dispatch(() => client = null);
        }

        /// <summary>
        /// Disposes the object-typed stream, which is the one SyncUserSettings-style subscriptions
        /// create through SubscribeUserSettings. Unsubscribe does nothing if the client or
        /// CurrentUser is null at the moment it runs.
        /// </summary>
        partial void OnCurrentUserChanging(UserCredential value)
        {
            DispatchManager.Instance.Dispatch(() => Unsubscribe<object>());
        }

        /// <summary>
        /// Raises CurrentUserChanged on the GUI thread and clears the token when the user becomes
        /// null.
        /// </summary>
        partial void OnCurrentUserChanged(UserCredential value)
        {
            // Write to property on GUI thread
            DispatchManager.Instance.Dispatch(() =>
            {
                // LoggedIn is true only when the credential's operation type is SignIn and it
                // carries a user. For example, the null assignment made by Logout yields User null
                // and LoggedIn false.
                OnCurrentUserChangedEvent(new CurrentUserChangedEventArgs()
                {
                    User = value,
                    LoggedIn = value?.OperationType == OperationType.SignIn && value?.User != null
                });
                // Only a sign-out clears the token here; sign-in paths assign the new token
                // themselves.
                if (value == null)
                    Token = string.Empty;
            });

        }
        #endregion

        #region Subscriptions
        /// <summary>
        /// Streams every child of "users/{uid}/{child}" as key/value pairs into the action. It
        /// needs a signed-in, non-anonymous user and non-empty credentials, because the stream's
        /// client signs in again with them to get tokens. Errors while setting up are logged and no
        /// subscription is stored.
        /// </summary>
        public void Subscribe<T>(Action<Tuple<string, T>> action, string username, string password, string child = "settings")
        {
            try
            {
                if (CurrentUser?.User == null || CurrentUser.User.IsAnonymous)
                    return;
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                    return;
                // Replaces the cached client; later data calls reuse this login-backed client
                // until a token change clears it.
                client = ConnectWithLogin(async () => await LoginSubscribeAndGetTokenAsync(username, password));
                IDisposable subscribe = client
                    .Child("users")
                    .Child(CurrentUser.User.Uid)
                    .Child(child)
                    .AsObservable<T>()
                        .Subscribe(data =>
                        {
                            try
                            {
                                // Key is the child's name under the node and Object is its value
                                // deserialised as T.
                                action?.Invoke(new Tuple<string, T>(data.Key, data.Object));
                            }
                            catch (Exception exc)
                            {
                                EventManager.Instance.LogError(exc);
                                // An exception thrown by the action ends the whole stream for T,
                                // not just the current event.
                                Unsubscribe<T>();
                            }
                        });
                // Stored under typeof(T). If an entry for T already exists, TryAdd keeps that
                // entry and the new stream is not recorded.
                Subscriptions.TryAdd(typeof(T), subscribe);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Disposes and removes the stream stored for T. It does nothing when there is no client or
        /// no user, or when nothing is stored for T.
        /// </summary>
        public void Unsubscribe<T>(string child = "settings")
        {
            try
            {
                if (client == null || CurrentUser == null)
                    return;
                if (Subscriptions.TryRemove(typeof(T), out IDisposable subscribe))
                    subscribe.Dispose();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Subscribes to the settings node with T as object and merges each incoming entry into
        /// CloudSettings. For each new or changed entry it first awaits onDataChanged, then raises
        /// UserDataChanged. Failures inside the handler are logged per event.
        /// </summary>
        public void SubscribeUserSettings(string username, string password, Func<Tuple<string, Tuple<object, Type>>, Task> onDataChanged = null)
        {
            try
            {
                Subscribe<object>(async p =>
                {
                    try
                    {
                    // Only object payloads are handled; primitive or array values arriving under
                    // the settings node are ignored.
                    if (p.Item2 is JObject)
                    {
                        bool update = false;
                        // The JObject is turned back into JSON text and parsed into a value/type
                        // pair, the same shape that AddOrUpdateAppSettingsAsync writes.
                        Tuple<object, Type> type = (p.Item2 as JObject)?.ToString().ToObject<Tuple<object, Type>>();
                        if (type != null)
                        {
                            // Recreates the dictionary if it was set to null, so the merge below
                            // has a target.
                            CloudSettings ??= new();
                            // An existing key with a different value is updated and a missing key
                            // is added; an equal value raises nothing. Stored {"A": v1} and
                            // incoming ("A", v2) updates A and notifies; incoming ("A", v1) does
                            // nothing.
                            if (CloudSettings.TryGetValue(p.Item1, out Tuple<object, Type> oldVal))
                            {
                                if (!oldVal.Equals(type))
                                {
                                    // TryUpdate replaces the entry only while it still equals
                                    // oldVal; the update flag is set regardless of the outcome.
                                    CloudSettings?.TryUpdate(p.Item1, type, oldVal);
                                    update = true;
                                }
                            }
                            else
                            {
                                CloudSettings?.TryAdd(p.Item1, type);
                                update = true;
                            }
                            // The callback is awaited before the event fires, so listeners of
                            // UserDataChanged run after the caller's own handling.
                            if (update)
                            {
                                if (onDataChanged != null)
                                    await onDataChanged?.Invoke(new Tuple<string, Tuple<object, Type>>(p.Item1, type));
                                OnUserDataChangedEvent(new UserDataChangedEventArgs()
                                {
                                    User = CurrentUser,
                                    SettingsKey = p.Item1,
                                    ChangedSetting = type
                                });
                            }
                        }
                    }
                    }
                    catch (Exception exc)
                    {
                        EventManager.Instance.LogError(exc);
                    }
                }, username, password);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Reads any path relative to the database root, not under "users", and deserialises it. It
        /// returns default(T) when nobody is signed in or the read fails.
        /// </summary>
        public async Task<T> GetDataAsync<T>(string child)
        {
            T retVal = default;
            try
            {
                if (CurrentUser == null)
                    return retVal;
                // Every database method shares this lazy pattern: reuse the cached client, or
                // build one from the current Token after a token change has cleared it.
                client ??= ConnectWithToken(Token);
                string json = await client
                    .Child(child)
                    .OnceAsJsonAsync();
                retVal = json.ToObject<T>();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }
        #endregion

        #region Settings
        /// <summary>
        /// Pushes one setting, chosen by the expression, to the cloud, followed by
        /// App_LastSettingsChange. It runs on the thread pool and returns before the upload
        /// finishes. Nothing happens for signed-out or anonymous users.
        /// </summary>
        public void SyncSettings<T>(
            System.Linq.Expressions.Expression<Func<SettingsApp, T>> value,
            bool saveBeforeSync = true)
        {
            Task.Run(async () =>
            {
                if (CurrentUser == null || CurrentUser?.User?.IsAnonymous == true)
                    return;
                // The passphrase is decrypted from the stored settings with the encryption
                // password and is used both for the local save and for building the settings
                // tuples.
                string passphrase = SettingsApp.TryDecryptPassphrase(
                    SettingsApp.Firebase_PassPhrase,
                    SettingsApp.Encryption_Password);
                // The local save runs on the handler's dispatcher and first stamps the change
                // time, so the timestamp uploaded afterwards matches the saved settings.
                if (saveBeforeSync && Dispatcher is not null)
                {
                    await Dispatcher.DispatchAsync(async () =>
                    {
                        SettingsApp.App_LastSettingsChange = DateTime.Now;
                        await TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.SaveSettingsAsync(
                            AppSourceGenerationContext.Default,
                            passphrase);
                    });
                }
                // Converts the selected setting into a key plus value/type pair in the same shape
                // that CloudSettings holds.
                Tuple<string, Tuple<object, Type>> settingsItem = await TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.ToSettingsTupleAsync(
                    value,
                    AppSourceGenerationContext.Default,
                    passphrase);
                // Each call reads the whole settings node, merges the one key, and writes the node
                // back only if it changed, so this sync costs two read/merge/write rounds.
                await AddOrUpdateAppSettingsAsync(settingsItem);
                // Just sync the last changetime
                settingsItem = await TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.ToSettingsTupleAsync(
                    settings => SettingsApp.App_LastSettingsChange,
                    AppSourceGenerationContext.Default,
                    passphrase);
                // The second round uploads only the change time, which was stamped during the
                // local save.
                await AddOrUpdateAppSettingsAsync(settingsItem);
            });
        }

        /// <summary>
        /// Replaces the whole settings node with the given dictionary and leaves CloudSettings
        /// untouched. It returns true after a successful write, and false for a missing or
        /// anonymous user or when the write throws.
        /// </summary>
        public async Task<bool> AddOrUpdateAppSettingsDictionaryAsync(
            Dictionary<string, Tuple<object, Type>> settings,
            string child = "settings")
        {
            try
            {
                if (CurrentUser == null || CurrentUser?.User?.IsAnonymous == true)
                    return false;
                client ??= ConnectWithToken(Token);
                await client
                    .Child("users")
                    .Child(CurrentUser?.User.Uid)
                    .Child(child)
                    .PutAsync(settings);
                return true;
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return false;
        }

        /// <summary>
        /// Splits the key/value tuple produced by the settings helpers and forwards it to the keyed
        /// overload.
        /// </summary>
        public async Task AddOrUpdateAppSettingsAsync(Tuple<string, Tuple<object, Type>> settings, string child = "settings") => await AddOrUpdateAppSettingsAsync(settings.Item1, settings.Item2, child);

        /// <summary>
        /// Read, merge, write: it loads the stored settings node, adds or updates one key, writes
        /// the whole dictionary back only when something changed, and then replaces CloudSettings
        /// with the merged result. Stored {"A": x} with key "B" writes {"A": x, "B": y}; key "A"
        /// with an equal value writes nothing but still refreshes CloudSettings.
        /// </summary>
        public async Task AddOrUpdateAppSettingsAsync(string settingsKey, Tuple<object, Type> settings, string child = "settings")
        {
            try
            {
                if (settings is null || CurrentUser == null || CurrentUser.User?.IsAnonymous == true)
                    return;
                bool update = false;
                // Retrieve the currently stored settings. A failed read or parse stops here, since
                // the Put below replaces the whole node.
                client ??= ConnectWithToken(Token);
                string json = await client
                    .Child("users")
                    .Child(CurrentUser?.User.Uid)
                    .Child(child)
                    .OnceAsJsonAsync();
                // An empty node comes back as the JSON text "null", which starts a new, empty
                // dictionary instead of going to deserialisation.
                ConcurrentDictionary<string, Tuple<object, Type>> cloudSettings = json is null || json == "null"
                    ? new()
                    : json.ToObject<ConcurrentDictionary<string, Tuple<object, Type>>>();
                if (cloudSettings is null)
                    return;
                // Check if they do not match. If not, add or update them
                if (
                    cloudSettings.TryGetValue(settingsKey, out Tuple<object, Type> oldVal)
                    )
                {
                    // Tuple equality compares both the value and the type, so the same value with
                    // a different type also counts as a change.
                    if (!oldVal.Equals(settings))
                        if (cloudSettings != null)
                        {
                            cloudSettings?.TryUpdate(settingsKey, settings, oldVal);
                            update = true;
                        }
                }
                else
                {
                    cloudSettings?.TryAdd(settingsKey, settings);
                    update = true;
                }
                if (update && cloudSettings != null)
                {
                    // Writes the complete merged dictionary, not just the changed key, because Put
                    // replaces the node.
                    await AddOrUpdateAppSettingsConcurrentDictionaryAsync(cloudSettings, child);
                }
                // Write to property on GUI thread
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // CloudSettings is replaced even when nothing was written, so it reflects the
                    // node as just read.
                    CloudSettings = cloudSettings;
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Writes the given dictionary over "users/{uid}/{child}" as a whole; it skips missing or
        /// anonymous users and logs failures.
        /// </summary>
        public async Task AddOrUpdateAppSettingsConcurrentDictionaryAsync(ConcurrentDictionary<string, Tuple<object, Type>> settings, string child = "settings")
        {
            try
            {
                if (CurrentUser == null || CurrentUser?.User?.IsAnonymous == true)
                    return;
                client ??= ConnectWithToken(Token);
                await client
                    .Child("users")
                    .Child(CurrentUser?.User.Uid)
                    .Child(child)
                    .PutAsync(settings);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Writes data to "users/{uid}/{child}", or to "users/{uid}" itself when child is null.
        /// With appendData and list data, it first reads the stored list using the same key and
        /// merges it. With encryption enabled and a key given, the value is serialised, encrypted
        /// and stored as a Base64 string; otherwise it is stored as is.
        /// </summary>
        public async Task AddOrUpdateUserDataAsync<T>(T data, string child = null, bool appendData = false, string key = null)
        {
            try
            {
                if (CurrentUser == null || CurrentUser?.User?.IsAnonymous == true)
                    return;
                client ??= ConnectWithToken(Token);
                // The merge appends stored items that the new list does not already contain,
                // judged by Contains, into the caller's own list object. Stored [a, b] and data
                // [b, c] become [b, c, a], and that whole list is written.
                if (appendData && data is IList collection)
                {
                    // Reads with the same key, so an encrypted stored list is decrypted before it
                    // is merged.
                    T previousData = await GetUserDataAsync<T>(child, key: key);
                    if (previousData is not null && previousData is IList previousDataCollection)
                    {
                        foreach (object item in previousDataCollection)
                        {
                            if (!collection.Contains(item))
                                collection.Add(item);
                        }
                    }
                }
                string encryptedString = string.Empty;

                // When serialisation returns null, nothing is written in the encrypted branch.
                if (EnableEncryption && key is not null)
                {
                    string? json = data.ToSettingsString();
                    if (json != null)
                    {
                        encryptedString = EncryptionManager.EncryptStringToBase64String(json, key);
                        if (child != null)
                            await client
                                .Child("users")
                                .Child(CurrentUser?.User.Uid)
                                .Child(child)
                                .PutAsync(encryptedString);
                        else
                            await client
                                .Child("users")
                                .Child(CurrentUser?.User.Uid)
                                .PutAsync(encryptedString);
                    }
                }
                else
                {
                    // The unencrypted branch writes the object itself, letting the database client
                    // serialise it.
                    if (child != null)
                        await client
                            .Child("users")
                            .Child(CurrentUser?.User.Uid)
                            .Child(child)
                            .PutAsync(data);
                    else
                        await client
                            .Child("users")
                            .Child(CurrentUser?.User.Uid)
                            .PutAsync(data);


                }

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Reads "users/{uid}/{child}" into a plain dictionary. It returns an empty dictionary for
        /// a missing or anonymous user, an empty node, or a failed read or parse.
        /// </summary>
        public async Task<Dictionary<string, Tuple<object, Type>>> GetAppSettingsDictionaryAsync(string child = "settings")
        {
            Dictionary<string, Tuple<object, Type>> retVal = new();
            try
            {
                if (CurrentUser == null || CurrentUser?.User?.IsAnonymous == true)
                    return retVal;
                client ??= ConnectWithToken(Token);
                string json = await client
                    .Child("users")
                    .Child(CurrentUser?.User.Uid)
                    .Child(child)
                    .OnceAsJsonAsync();

                // A null parse result, as from an empty node, falls back to an empty dictionary.
                retVal = (json.ToObject<Dictionary<string, Tuple<object, Type>>>() ?? new());

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Same read as GetAppSettingsDictionaryAsync, but it returns a ConcurrentDictionary, the
        /// type CloudSettings holds; the sign-in and registration methods use it to fill
        /// CloudSettings.
        /// </summary>
        public async Task<ConcurrentDictionary<string, Tuple<object, Type>>> GetAppSettingsConcurrentDictionaryAsync(string child = "settings")
        {
            ConcurrentDictionary<string, Tuple<object, Type>> retVal = new();
            try
            {
                if (CurrentUser == null || CurrentUser?.User?.IsAnonymous == true)
                    return retVal;
                client ??= ConnectWithToken(Token);

                string json = await client
                    .Child("users")
                    .Child(CurrentUser?.User.Uid)
                    .Child(child)
                    .OnceAsJsonAsync();

                retVal = (json.ToObject<ConcurrentDictionary<string, Tuple<object, Type>>>() ?? new());

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }
        #endregion

        #region UserData
        /// <summary>
        /// Reads "{userPath}/{uid}/{child}", or "{userPath}/{uid}" when child is null, optionally
        /// decrypts it, and deserialises it as T. It returns default(T) for a missing or anonymous
        /// user or on any failure.
        /// </summary>
        public async Task<T> GetUserDataAsync<T>(string child = null, string userPath = "users", string key = null)
        {
            T retVal = default;
            try
            {
                if (CurrentUser == null || CurrentUser?.User?.IsAnonymous == true)
                    return retVal;
                client ??= ConnectWithToken(Token);
                string json = null;
                if (child != null)
                {
                    json = await client
                    .Child(userPath)
                    .Child(CurrentUser?.User.Uid)
                    .Child(child)
                    .OnceAsJsonAsync();
                }
                else
                {
                    json = await client
                    .Child(userPath)
                    .Child(CurrentUser?.User.Uid)
                    .OnceAsJsonAsync();
                }
                // An empty node, returned as the JSON text "null", is turned into an empty string
                // before decryption and deserialisation.
                if (json == "null" || json == null)
                    json = string.Empty;
                // Must use the same key that AddOrUpdateUserDataAsync used when writing; plain
                // stored data is not decrypted.
                if (EnableEncryption && key is not null)
                {
                    json = EncryptionManager.DecryptStringFromBase64String(json, key);
                }

                retVal = json.ToObject<T>();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// These typed writers pass neither a key nor appendData, so each one stores its list as
        /// plain JSON and replaces the whole node under its default child name.
        /// </summary>
        public Task AddOrUpdatePrintersAsync(List<Printer3d> printers, string child = "printers") => AddOrUpdateUserDataAsync(printers, child);
        public Task AddOrUpdateMaterialsAsync(List<Material3d> materials, string child = "materials") => AddOrUpdateUserDataAsync(materials, child);
        public Task AddOrUpdateMaterialTypesAsync(List<Material3dType> materialTypes, string child = "materials_types") => AddOrUpdateUserDataAsync(materialTypes, child);
        public Task AddOrUpdateManufacturersAsync(List<Manufacturer> manufacturers, string child = "manufacturers") => AddOrUpdateUserDataAsync(manufacturers, child);
        public Task AddOrUpdateCustomersAsync(List<Customer3d> customers, string child = "customers") => AddOrUpdateUserDataAsync(customers, child);

        public Task AddOrUpdateCalculationsAsync(List<Calculation3dEnhanced> calculations, string child = "calculations-enhanced") => AddOrUpdateUserDataAsync(calculations, child);
        public Task AddOrUpdateFilesAsync(List<File3d> files, string child = "files") => AddOrUpdateUserDataAsync(files, child);
        public Task AddOrUpdatePrintInfosAsync(List<Print3dInfo> printInfos, string child = "printjobinfos") => AddOrUpdateUserDataAsync(printInfos, child);
        public Task AddOrUpdateWorkstepsAsync(List<Workstep> worksteps, string child = "worksteps") => AddOrUpdateUserDataAsync(worksteps, child);
        public Task AddOrUpdateWorkstepCategoriesAsync(List<WorkstepCategory> categories, string child = "workstep_categories") => AddOrUpdateUserDataAsync(categories, child);
        public Task AddOrUpdateHourlyMachineRatesAsync(List<HourlyMachineRate> hourlyMachineRates, string child = "hourlymachinerates") => AddOrUpdateUserDataAsync(hourlyMachineRates, child);
        public Task AddOrUpdateCalculationProfilesAsync(List<Calculation3dProfile> profiles, string child = "calculation_profiles") => AddOrUpdateUserDataAsync(profiles, child);
        public Task AddOrUpdateItemsAsync(List<Item3d> items, string child = "items") => AddOrUpdateUserDataAsync(items, child);
        public Task AddOrUpdateStoragesAsync(List<Storage3d> items, string child = "storages") => AddOrUpdateUserDataAsync(items, child);
        public Task AddOrUpdateProcedureAdditionsAsync(List<ProcedureAddition> procedureAdditions, string child = "procedure_additions") => AddOrUpdateUserDataAsync(procedureAdditions, child);
        public Task AddOrUpdateProcedureCalculationParametersAsync(List<ProcedureCalculationParameter> calculationParameters, string child = "procedure_calculation_parameters") => AddOrUpdateUserDataAsync(calculationParameters, child);

        /// <summary>
        /// The typed readers pass no key, matching the plain writes above, and return null when
        /// nobody is signed in or the read fails.
        /// </summary>
        public Task<List<Printer3d>> GetPrintersAsync(string child = "printers") => GetUserDataAsync<List<Printer3d>>(child);
        public Task<List<Material3d>> GetMaterialsAsync(string child = "materials") => GetUserDataAsync<List<Material3d>>(child);
        public Task<List<Material3dType>> GetMaterialTypesAsync(string child = "materials_types") => GetUserDataAsync<List<Material3dType>>(child);
        public Task<List<Manufacturer>> GetManufacturersAsync(string child = "manufacturers") => GetUserDataAsync<List<Manufacturer>>(child);
        public Task<List<Customer3d>> GetCustomersAsync(string child = "customers") => GetUserDataAsync<List<Customer3d>>(child);

        public Task<List<Calculation3dEnhanced>> GetCalculationsAsync(string child = "calculations-enhanced") => GetUserDataAsync<List<Calculation3dEnhanced>>(child);
        public Task<List<File3d>> GetFilesAsync(string child = "files") => GetUserDataAsync<List<File3d>>(child);
        public Task<List<Print3dInfo>> GetPrintInfosAsync(string child = "printjobinfos") => GetUserDataAsync<List<Print3dInfo>>(child);
        public Task<List<Workstep>> GetWorkstepsAsync(string child = "worksteps") => GetUserDataAsync<List<Workstep>>(child);
        public Task<List<WorkstepCategory>> GetWorkstepCategoriesAsync(string child = "workstep_categories") => GetUserDataAsync<List<WorkstepCategory>>(child);
        public Task<List<HourlyMachineRate>> GetHourlyMachineRatesAsync(string child = "hourlymachinerates") => GetUserDataAsync<List<HourlyMachineRate>>(child);
        public Task<List<Calculation3dProfile>> GetCalculationProfilesAsync(string child = "calculation_profiles") => GetUserDataAsync<List<Calculation3dProfile>>(child);
        public Task<List<Item3d>> GetItemsAsync(string child = "items") => GetUserDataAsync<List<Item3d>>(child);
        public Task<List<Storage3d>> GetStoragesAsync(string child = "storages") => GetUserDataAsync<List<Storage3d>>(child);
        public Task<List<ProcedureAddition>> GetProcedureAdditionsAsync(string child = "procedure_additions") => GetUserDataAsync<List<ProcedureAddition>>(child);
        public Task<List<ProcedureCalculationParameter>> GetProcedureCalculationParametersAsync(string child = "procedure_calculation_parameters") => GetUserDataAsync<List<ProcedureCalculationParameter>>(child);
        #endregion

        #region DefaultData
        /// <summary>
        /// Writes shared data to a top-level node, not under "users". Any signed-in user, including
        /// an anonymous one, can do this. appendData merges the stored list into the given one, in
        /// the same way AddOrUpdateUserDataAsync does.
        /// </summary>
        public async Task AddOrUpdateDefaultDataAsync<T>(T data, string child, bool appendData = false)
        {
            try
            {
                if (CurrentUser == null)
                    return;
                client ??= ConnectWithToken(Token);
                if (appendData && data is IList collection)
                {
                    T previousData = await GetDefaultDataAsync<T>(child);
                    if (previousData is not null && previousData is IList previousDataCollection)
                    {
                        foreach (object item in previousDataCollection)
                        {
                            if (!collection.Contains(item))
                                collection.Add(item);
                        }
                    }
                }
                await client
                    .Child(child)
                    .PutAsync(data);

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Reads a top-level shared node as T; it returns default(T) when nobody is signed in or
        /// the read fails.
        /// </summary>
        public async Task<T> GetDefaultDataAsync<T>(string child)
        {
            T retVal = default;
            try
            {
                if (CurrentUser == null)
                    return retVal;
                client ??= ConnectWithToken(Token);
                string json = await client
                    .Child(child)
                    .OnceAsJsonAsync();
                retVal = json.ToObject<T>();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the node's children as keyed entries and keeps only their objects, so it works
        /// both for the map that the single-item AddDefaultMaterialTypesAsync builds and for a
        /// stored list. It returns an empty list when nobody is signed in or the read fails.
        /// </summary>
        public async Task<List<Material3dType>> GetDefaultMaterialTypesAsync(string child = "MaterialTypes")
        {
            List<Material3dType> retVal = new();
            try
            {
                if (CurrentUser == null)
                    return retVal;
                client ??= ConnectWithToken(Token);
                IReadOnlyCollection<FirebaseObject<Material3dType>> data = await client
                    .Child(child)
                    .OnceAsListAsync<Material3dType>();
                if (data is not null)
                    retVal = data.Select(item => item.Object).ToList();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Same keyed-children read as GetDefaultMaterialTypesAsync, applied to the shared
        /// manufacturers node.
        /// </summary>
        public async Task<List<Manufacturer>> GetDefaultManufacturersAsync(string child = "Manufacturers")
        {
            List<Manufacturer> retVal = new();
            try
            {
                if (CurrentUser == null)
                    return retVal;
                client ??= ConnectWithToken(Token);
                IReadOnlyCollection<FirebaseObject<Manufacturer>> data = await client
                    .Child(child)
                    .OnceAsListAsync<Manufacturer>();
                if (data is not null)
                    retVal = data.Select(manufacturer => manufacturer.Object).ToList();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Same keyed-children read, applied to the shared materials node.
        /// </summary>
        public async Task<List<Material3d>> GetDefaultMaterialsAsync(string child = "Materials")
        {
            List<Material3d> retVal = new();
            try
            {
                if (CurrentUser == null)
                    return retVal;
                client ??= ConnectWithToken(Token);
                IReadOnlyCollection<FirebaseObject<Material3d>> data = await client
                    .Child(child)
                    .OnceAsListAsync<Material3d>();
                if (data is not null)
                    retVal = data.Select(item => item.Object).ToList();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Same keyed-children read, applied to the shared printers node.
        /// </summary>
        public async Task<List<Printer3d>> GetDefaultPrintersAsync(string child = "Printers")
        {
            List<Printer3d> retVal = new();
            try
            {
                if (CurrentUser == null)
                    return retVal;
                client ??= ConnectWithToken(Token);
                IReadOnlyCollection<FirebaseObject<Printer3d>> data = await client
                    .Child(child)
                    .OnceAsListAsync<Printer3d>();
                if (data is not null)
                    retVal = data.Select(item => item.Object).ToList();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Unlike the readers above, colors are deserialised directly as one list through
        /// GetDefaultDataAsync.
        /// </summary>
        public Task<List<ColorInfo>> GetDefaultColorsAsync(string child = "Colors") => GetDefaultDataAsync<List<ColorInfo>>(child);

        /// <summary>
        /// Stores a single material type under a key taken from its Material name, with "."
        /// replaced by a space, because Realtime Database keys may not contain "."; for example
        /// "A.B" becomes "A B". An existing entry with that key is overwritten.
        /// </summary>
        public async Task AddDefaultMaterialTypesAsync(Material3dType materialTypes, string child = "MaterialTypes")
        {
            try
            {
                if (CurrentUser == null)
                    return;
                client ??= ConnectWithToken(Token);
                await client
                    .Child(child)
                    .Child(materialTypes.Material.Replace(".", " "))
                    .PutAsync(materialTypes);

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }


        /// <summary>
        /// The collection overloads replace the whole shared node with the given collection, since
        /// no appendData is passed.
        /// </summary>
        public async Task AddDefaultMaterialTypesAsync(System.Collections.ObjectModel.ObservableCollection<Material3dType> materialTypes, string child = "MaterialTypes") => await AddOrUpdateDefaultDataAsync(materialTypes, child);

        public async Task AddDefaultManufacturersAsync(System.Collections.ObjectModel.ObservableCollection<Manufacturer> manufacturers, string child = "Manufacturers") => await AddOrUpdateDefaultDataAsync(manufacturers, child);
        public async Task AddDefaultMaterialsAsync(System.Collections.ObjectModel.ObservableCollection<Material3d> materials, string child = "Materials") => await AddOrUpdateDefaultDataAsync(materials, child);
        public async Task AddDefaultPrintersAsync(System.Collections.ObjectModel.ObservableCollection<Printer3d> printers, string child = "Printers") => await AddOrUpdateDefaultDataAsync(printers, child);
        public async Task AddDefaulColorsAsync(System.Collections.ObjectModel.ObservableCollection<ColorInfo> colors, string child = "Colors") => await AddOrUpdateDefaultDataAsync(colors, child);
        #endregion

        #region FirebaseRemote
        /// <summary>
        /// Reads the top-level configuration node as one object. It returns a new, empty config
        /// when nobody is signed in or the read fails.
        /// </summary>
        public async Task<FirebaseRemoteConfig> GetRemoteConfigAsync(string child = "Configuration")
        {
            FirebaseRemoteConfig retVal = new();
            try
            {
                if (CurrentUser == null)
                    return retVal;
                client ??= ConnectWithToken(Token);
                retVal = await client
                    .Child(child)
                    .OnceSingleAsync<FirebaseRemoteConfig>();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Overwrites the whole configuration node; any signed-in user, including an anonymous one,
        /// reaches the write.
        /// </summary>
        public async Task AddRemoteConfigAsync(FirebaseRemoteConfig config, string child = "Configuration")
        {
            try
            {
                if (CurrentUser == null)
                    return;
                client ??= ConnectWithToken(Token);
                await client
                    .Child(child)
                    .PutAsync(config);

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion
    }
}
