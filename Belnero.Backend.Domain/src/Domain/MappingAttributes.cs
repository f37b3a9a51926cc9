/*
 * Attributes that declare mappings: on a class or struct to name a source or target type, on the
 * assembly for a pair of other types, and on a property to skip it or take its value from a
 * differently named one.
 */
namespace Belnero.Backend.Domain;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
public sealed class MapFromAttribute(Type source) : Attribute
{
    public Type Source { get; } = source;

    /// <summary>
    /// Names of properties to leave out; empty rather than null by default.
    /// </summary>
    public string[] Ignore { get; set; } = [];
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
public sealed class MapToAttribute(Type target) : Attribute
{
    public Type Target { get; } = target;

    public string[] Ignore { get; set; } = [];
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class GenerateMapAttribute(Type source, Type target) : Attribute
{
    public Type Source { get; } = source;

    public Type Target { get; } = target;

    public string[] Ignore { get; set; } = [];
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class IgnorePropertyAttribute : Attribute;

[AttributeUsage(AttributeTargets.Property)]
public sealed class MapPropertyAttribute(string sourceProperty) : Attribute
{
    public string SourceProperty { get; } = sourceProperty;
}
