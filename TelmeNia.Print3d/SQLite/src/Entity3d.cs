using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;

namespace TelmeNia.Print3d.SQLite;

/// <summary>
/// Base of the domain objects: a <see cref="Guid"/> key and equality by that key (two copies loaded
/// separately are the same object). A stored entity keeps its lists and references (the properties
/// marked <see cref="IgnoreAttribute"/>) as JSON text in <see cref="ChildrenJson"/>.
/// </summary>
public abstract partial class Entity3d : ObservableObject
{
    #region Properties
    [ObservableProperty, PrimaryKey] public partial Guid Id { get; set; }

    /// <summary>The database column holding the child graph; not part of the object's own JSON.</summary>
    [JsonIgnore, IgnoreDataMember]
    public string? ChildrenJson
    {
        get => JsonSerializer.Serialize(ChildProperties(GetType()).ToDictionary(p => p.Name, p => p.GetValue(this)), JsonOptions);
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            using JsonDocument doc = JsonDocument.Parse(value);
            foreach (PropertyInfo p in ChildProperties(GetType()))
                if (doc.RootElement.TryGetProperty(p.Name, out JsonElement element))
                    p.SetValue(this, element.Deserialize(p.PropertyType, JsonOptions));
        }
    }
    #endregion

    #region Helpers
    internal static readonly JsonSerializerOptions JsonOptions = new() { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
    static readonly ConcurrentDictionary<Type, PropertyInfo[]> childProperties = new();
    static PropertyInfo[] ChildProperties(Type type) => childProperties.GetOrAdd(type, t => [.. t.GetProperties().Where(p =>
        p.CanWrite && p.IsDefined(typeof(IgnoreAttribute), true) && !p.IsDefined(typeof(JsonIgnoreAttribute), true) && !p.IsDefined(typeof(ChildTableAttribute), true))]);

    /// <summary>A copy of the object (and its children) through JSON.</summary>
    public object Clone() => JsonSerializer.Deserialize(JsonSerializer.Serialize(this, GetType(), JsonOptions), GetType(), JsonOptions)!;

    public override bool Equals(object? obj) => obj is Entity3d other && other.GetType() == GetType() && (Id == Guid.Empty ? ReferenceEquals(this, other) : Id == other.Id);
    public override int GetHashCode() => Id.GetHashCode();
    #endregion
}

/// <summary>Marks a list that the database keeps in a table of its own (children point to their parent by id).</summary>
[AttributeUsage(AttributeTargets.Property)]
internal sealed class ChildTableAttribute : Attribute;

/// <summary>An entity that is flagged as deleted instead of being removed; the database lists skip it.</summary>
internal interface IDeletable
{
    bool IsDeleted { get; }
}
