/*
 * Template field payload tied to a template by TemplateId. Type defaults to "LongText", options
 * are a nullable string, and fields are optional unless Required is set.
 */
namespace Belnero.Shared.Request.Healthcare;

public sealed class RequestHealthcareClinicalTemplateField
{
    public long Id { get; set; }
    public long TemplateId { get; set; }
    public string FieldKey { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    public string FieldType { get; set; } = "LongText";
    public string? OptionsJson { get; set; }
    public string? HelpText { get; set; }
    public bool Required { get; set; }
    public int DisplayOrder { get; set; }
}
