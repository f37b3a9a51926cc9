namespace Belnero.Shared.Response.Cbo;

public sealed class ResponseCboConcept
{
    public string Code { get; set; } = string.Empty;
    public string Display { get; set; } = string.Empty;
    public List<ResponseCboProperty>? Property { get; set; }
}

public sealed class ResponseCboProperty
{
    public string Code { get; set; } = string.Empty;
    public bool? ValueBoolean { get; set; }
    public string? ValueString { get; set; }
}

public sealed class ResponseCboCodeSystem
{
    public string ResourceType { get; set; } = string.Empty;
    public string Id { get; set; } = string.Empty;
    public string Url { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public int TotalConcepts { get; set; }
}
