/*
 * Records one evaluator's assessment of a recruitment candidate within a company. It holds three
 * integer scores, free-text strengths, risks and comments, and a recommendation string. No range
 * is enforced on the scores here.
 */
namespace Belnero.Backend.Domain.Entities;

public sealed class RecruitmentEvaluation : BaseEntity
{
    public long CompanyId { get; set; }
    public Company Company { get; set; } = null!;

    public long CandidateId { get; set; }
    public RecruitmentCandidate Candidate { get; set; } = null!;

    public long EvaluatorUserId { get; set; }
    public User EvaluatorUser { get; set; } = null!;

    public int TechnicalScore { get; set; }
    public int CultureScore { get; set; }
    public int CommunicationScore { get; set; }
    /// <summary>
    /// These text fields start null even though they are declared non-nullable, so they must be set
    /// before use.
    /// </summary>
    public string Strengths { get; set; } = null!;
    public string Risks { get; set; } = null!;
    public string Comments { get; set; } = null!;
    /// <summary>
    /// Starts as Hold on a new instance; any string can be stored.
    /// </summary>
    public string Recommendation { get; set; } = "Hold";
}
