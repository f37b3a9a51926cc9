/*
 * Shapes the recruitment view as one board of six flat lists linked by ids. Candidates point to a
 * job opening and to a current pipeline stage through nullable ids. Interviews, evaluations and
 * offers each point to a candidate through a required CandidateId. Nothing is nested, so a reader
 * rebuilds a candidate's history by matching those ids, and a candidate whose JobOpeningId or
 * CurrentStageId is null is still listed.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseRecruitmentBoard
{
    /// <summary>
    /// All six lists start empty, so an unfilled section reads as an empty list, not null.
    /// </summary>
    public List<ResponseRecruitmentJobOpening> JobOpenings { get; set; } = [];
    public List<ResponseRecruitmentPipelineStage> PipelineStages { get; set; } = [];
    public List<ResponseRecruitmentCandidate> Candidates { get; set; } = [];
    public List<ResponseRecruitmentInterview> Interviews { get; set; } = [];
    public List<ResponseRecruitmentEvaluation> Evaluations { get; set; } = [];
    public List<ResponseRecruitmentOffer> Offers { get; set; } = [];
}

public sealed class ResponseRecruitmentJobOpening
{
    public long Id { get; set; }
    public long? JobId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Department { get; set; }
    public string? Location { get; set; }
    public string WorkMode { get; set; } = string.Empty;
    public string EmploymentType { get; set; } = string.Empty;
    public int Headcount { get; set; }
    /// <summary>
    /// SalaryMin and SalaryMax are both optional, and the class does not check that the minimum
    /// stays at or below the maximum.
    /// </summary>
    public decimal? SalaryMin { get; set; }
    public decimal? SalaryMax { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? OpenedAt { get; set; }
    public DateTime? ClosedAt { get; set; }
    public string? Description { get; set; }
    public string? Requirements { get; set; }
    public string? Benefits { get; set; }
}

public sealed class ResponseRecruitmentPipelineStage
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Order is a plain integer. The PipelineStages list is not sorted by it here, so a consumer
    /// that needs stage order sorts on it.
    /// </summary>
    public int Order { get; set; }
    public string StageType { get; set; } = string.Empty;
    public bool IsFinal { get; set; }
}

public sealed class ResponseRecruitmentCandidate
{
    public long Id { get; set; }
    public long? JobOpeningId { get; set; }
    public long? CurrentStageId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string? Phone { get; set; }
    public string? Source { get; set; }
    public string Status { get; set; } = string.Empty;
    public decimal? ExpectedSalary { get; set; }
    public DateTime? AvailableFrom { get; set; }
    public string? ResumeUrl { get; set; }
    public string? LinkedinUrl { get; set; }
    public string? PortfolioUrl { get; set; }
    public string? Notes { get; set; }
    /// <summary>
    /// ConvertedAt is nullable and is set independently of Status in this class.
    /// </summary>
    public DateTime? ConvertedAt { get; set; }
}

public sealed class ResponseRecruitmentInterview
{
    public long Id { get; set; }
    public long CandidateId { get; set; }
    public string InterviewType { get; set; } = string.Empty;
    public DateTime ScheduledAt { get; set; }
    public int DurationMinutes { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? LocationOrLink { get; set; }
    public string? Notes { get; set; }
}

public sealed class ResponseRecruitmentEvaluation
{
    public long Id { get; set; }
    public long CandidateId { get; set; }
    /// <summary>
    /// The three scores are integers, and this class enforces no range on them.
    /// </summary>
    public int TechnicalScore { get; set; }
    public int CultureScore { get; set; }
    public int CommunicationScore { get; set; }
    public string Recommendation { get; set; } = string.Empty;
    public string? Strengths { get; set; }
    public string? Risks { get; set; }
    public string? Comments { get; set; }
}

public sealed class ResponseRecruitmentOffer
{
    public long Id { get; set; }
    public long CandidateId { get; set; }
    public long? JobId { get; set; }
    /// <summary>
    /// Salary and StartDate are required value types, so an unset offer holds zero and
    /// default(DateTime) rather than null.
    /// </summary>
    public decimal Salary { get; set; }
    public DateTime StartDate { get; set; }
    public string ContractType { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public DateTime? SentAt { get; set; }
    public DateTime? AcceptedAt { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public string? Notes { get; set; }
}
