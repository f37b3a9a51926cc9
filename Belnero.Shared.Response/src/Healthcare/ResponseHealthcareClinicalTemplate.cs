namespace Belnero.Shared.Response.Healthcare;

public sealed class ResponseHealthcareClinicalTemplate
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Specialty { get; set; } = string.Empty;
    public string EncounterType { get; set; } = string.Empty;
    public string? Description { get; set; }
    public int Version { get; set; }
    public bool IsDefault { get; set; }
    public List<ResponseHealthcareClinicalTemplateField> Fields { get; set; } = [];
}

public sealed class ResponseHealthcareClinicalTemplateField
{
    public long Id { get; set; }
    public long TemplateId { get; set; }
    public string FieldKey { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    public string FieldType { get; set; } = string.Empty;
    public string? OptionsJson { get; set; }
    public string? HelpText { get; set; }
    public bool Required { get; set; }
    public int DisplayOrder { get; set; }
}
