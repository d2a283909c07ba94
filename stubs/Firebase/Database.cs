// Stands in for the Firebase realtime-database client (namespaces Firebase.Database, .Query, .Streaming): the tree is
// kept in a local JSON file (firebase/database-<url>.json in the app's data folder); reads, writes and live listening work on it.
using System.Collections.Concurrent;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using Firebase.Database.Query;
using Firebase.Database.Streaming;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseOptions
    {
        /// <summary>Asked for the user's token before each request.</summary>
        public Func<Task<string>>? AuthTokenAsyncFactory { get; set; }
    }

    public class FirebaseObject<T>(string key, T obj)
    {
        public string Key { get; } = key;
        public T Object { get; } = obj;
    }

    public class FirebaseClient(string baseUrl, FirebaseOptions? options = null)
    {
        internal LocalTree Tree { get; } = LocalTree.For(baseUrl);
        internal FirebaseOptions Options { get; } = options ?? new();
        public ChildQuery Child(string name) => new(this, [name]);
    }

    /// <summary>One database: a JSON tree, its file, and who listens where.</summary>
    sealed class LocalTree
    {
        static readonly ConcurrentDictionary<string, LocalTree> trees = new();
        readonly string file;
        readonly JObject root;
        readonly List<(string[] Path, Action<string, JToken?> OnChild)> listeners = [];

        LocalTree(string file)
        {
            this.file = file;
            root = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : [];
        }

        public static LocalTree For(string baseUrl)
        {
            string name = Regex.Replace(baseUrl ?? string.Empty, "[^A-Za-z0-9]+", "_").Trim('_');
            string file = Path.Combine(FileSystem.Current.AppDataDirectory, "firebase", $"database-{(name.Length == 0 ? "default" : name)}.json");
            return trees.GetOrAdd(file, f => new LocalTree(f));
        }

        JToken? Node(string[] path)
        {
            JToken? node = root;
            foreach (string key in path) node = node is JObject o ? o[key] : node is JArray a && int.TryParse(key, out int i) && i < a.Count ? a[i] : null;
            return node;
        }

        static IEnumerable<(string Key, JToken Value)> Children(JToken? node) => node switch
        {
            JObject o => o.Properties().Select(p => (p.Name, p.Value)),
            JArray a => a.Select((v, i) => (i.ToString(), v)),
            _ => [],
        };

        public JToken? Read(string[] path) { lock (root) return Node(path)?.DeepClone(); }

        /// <summary>Replaces the node at <paramref name="path"/> (null removes it), saves, and tells listeners whose children changed.</summary>
        public void Write(string[] path, JToken? value)
        {
            List<Action> calls = [];
            lock (root)
            {
                var watching = listeners.Where(l => l.Path.Take(path.Length).SequenceEqual(path.Take(l.Path.Length))).ToList();
                var before = watching.Select(l => Node(l.Path)?.DeepClone()).ToList();
                JObject parent = root;
                foreach (string key in path[..^1])
                    parent = parent[key] as JObject ?? (JObject)(parent[key] = new JObject());
                if (value is null || value.Type == JTokenType.Null) parent.Remove(path[^1]);
                else parent[path[^1]] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(file)!);
                File.WriteAllText(file, root.ToString(Formatting.None));
                for (int i = 0; i < watching.Count; i++)
                {
                    var (_, onChild) = watching[i];
                    Dictionary<string, JToken> old = Children(before[i]).ToDictionary(c => c.Key, c => c.Value);
                    Dictionary<string, JToken> now = Children(Node(watching[i].Path)).ToDictionary(c => c.Key, c => c.Value.DeepClone());
                    foreach (string key in old.Keys.Union(now.Keys).Where(k => !JToken.DeepEquals(old.GetValueOrDefault(k), now.GetValueOrDefault(k))))
                        calls.Add(() => onChild(key, now.GetValueOrDefault(key)));
                }
            }
            calls.ForEach(call => call());
        }

        /// <summary>Calls <paramref name="onChild"/> for each child now under <paramref name="path"/>, then for each child that changes.</summary>
        public IDisposable Listen(string[] path, Action<string, JToken?> onChild)
        {
            (string[], Action<string, JToken?>) listener = (path, onChild);
            List<(string Key, JToken Value)> now;
            lock (root)
            {
                listeners.Add(listener);
                now = [.. Children(Node(path)).Select(c => (c.Key, c.Value.DeepClone()))];
            }
            now.ForEach(c => onChild(c.Key, c.Value));
            return Disposable.Create(() => { lock (root) listeners.Remove(listener); });
        }
    }
}

namespace Firebase.Database.Streaming
{
    /// <summary>
    /// Carries no event type, so a removed child shows only as a default object, whereas the
    /// library's FirebaseEvent has an EventType that marks it as a delete.
    /// </summary>
    public class FirebaseEvent<T>(string key, T obj) : FirebaseObject<T>(key, obj);
}

namespace Firebase.Database.Query
{
    public class ChildQuery
    {
        readonly FirebaseClient client;
        readonly string[] path;

        internal ChildQuery(FirebaseClient client, string[] path)
        {
            this.client = client;
            this.path = path;
        }

        /// <summary>
        /// Any key is accepted here, while the Firebase service refuses keys containing '.', '#',
        /// '$', '[' or ']'.
        /// </summary>
        public ChildQuery Child(string name) => new(client, [.. path, name ?? throw new ArgumentNullException(nameof(name))]);

        async Task<JToken?> ReadAsync()
        {
            await SignedInAsync();
            return client.Tree.Read(path);
        }

        /// <summary>
        /// The token is fetched and then dropped, so no security rules apply here, whereas the
        /// Firebase service checks its rules against the token sent with each request.
        /// </summary>
        Task SignedInAsync() => client.Options.AuthTokenAsyncFactory?.Invoke() ?? Task.CompletedTask;

        /// <summary>The node as JSON ("null" when missing); a text stored as is comes back as is.</summary>
        public async Task<string> OnceAsJsonAsync() => await ReadAsync() switch
        {
            null => "null",
            JValue { Type: JTokenType.String } text => (string)text!,
            JToken node => node.ToString(Formatting.None),
        };

        public async Task<T?> OnceSingleAsync<T>() => await ReadAsync() is JToken node ? node.ToObject<T>() : default;

        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsListAsync<T>() => await ReadAsync() switch
        {
            JObject o => [.. o.Properties().Select(p => new FirebaseObject<T>(p.Name, p.Value.ToObject<T>()!))],
            JArray a => [.. a.Select((v, i) => new FirebaseObject<T>(i.ToString(), v.ToObject<T>()!))],
            _ => [],
        };

        /// <summary>Stores <paramref name="data"/>: JSON is stored as its tree, other text as a text.</summary>
        public async Task PutAsync(string data)
        {
            await SignedInAsync();
            JToken value;
            // Text that does not parse is kept as a string here, whereas the Firebase service
            // refuses such a body as invalid JSON.
            try { value = JToken.Parse(data); }
            catch (JsonReaderException) { value = new JValue(data); }
            client.Tree.Write(path, value);
        }

        public async Task PutAsync<T>(T obj)
        {
            await SignedInAsync();
            client.Tree.Write(path, obj is null ? null : JToken.FromObject(obj));
        }

        /// <summary>Each child under this node now and whenever it changes (a removed child comes with a default object), delivered off the caller's thread.</summary>
        public IObservable<FirebaseEvent<T>> AsObservable<T>() => Observable
            .Create<FirebaseEvent<T>>(observer => client.Tree.Listen(path, (key, value) => observer.OnNext(new FirebaseEvent<T>(key, value is null ? default! : value.ToObject<T>()!))))
            .ObserveOn(TaskPoolScheduler.Default);
    }
}
