/*
 * Defines one named step of a company's recruitment pipeline, its type, position and whether it
 * ends the flow.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class RecruitmentPipelineStage : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    public string Name { get; set; } = string.Empty;
    public string StageType { get; set; } = "Screening";
    /// <summary>
    /// Position of the stage; nothing here keeps values unique per company.
    /// </summary>
    public int Order { get; set; }
    public bool IsFinal { get; set; }
}
