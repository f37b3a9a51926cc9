/*
 * Classes shaped like a code system document: header strings, a list of concepts with a code and
 * display text, and for each concept an optional list of properties with a code and a nullable
 * boolean or string value.
 */
namespace Belnero.Backend.Domain.ValueObjects;

public sealed class CboCodeSystem
{
    public string ResourceType { get; set; } = string.Empty;
    public string Id { get; set; } = string.Empty;
    public string Url { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public List<CboConcept> Concept { get; set; } = [];
}

public sealed class CboConcept
{
    public string Code { get; set; } = string.Empty;
    public string Display { get; set; } = string.Empty;
    /// <summary>
    /// Null when absent, unlike Concept, which starts empty.
    /// </summary>
    public List<CboProperty>? Property { get; set; }
}

public sealed class CboProperty
{
    public string Code { get; set; } = string.Empty;
    public bool? ValueBoolean { get; set; }
    public string? ValueString { get; set; }
}
