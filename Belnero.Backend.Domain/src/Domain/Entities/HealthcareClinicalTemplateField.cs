/*
 * One field of a clinical template, keyed by FieldKey and shown in DisplayOrder, and a LongText
 * field unless FieldType says otherwise.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class HealthcareClinicalTemplateField : BaseEntity
{
    public long CompanyId { get; set; }
    public long TemplateId { get; set; }
    public HealthcareClinicalTemplate? Template { get; set; }
    public string FieldKey { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    public string FieldType { get; set; } = "LongText";
    /// <summary>
    /// JSON text, which the database context gives the jsonb column type.
    /// </summary>
    public string? OptionsJson { get; set; }
    public string? HelpText { get; set; }
    public bool Required { get; set; }
    public int DisplayOrder { get; set; }
}
