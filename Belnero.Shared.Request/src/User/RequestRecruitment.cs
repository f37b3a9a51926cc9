namespace Belnero.Shared.Request.User;

public sealed class RequestRecruitmentJobOpening
{
    public long Id { get; set; }
    public long? JobId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Department { get; set; }
    public string? Location { get; set; }
    public string WorkMode { get; set; } = "OnSite";
    public string EmploymentType { get; set; } = "CLT";
    public int Headcount { get; set; } = 1;
    public decimal? SalaryMin { get; set; }
    public decimal? SalaryMax { get; set; }
    public string Status { get; set; } = "Draft";
    public DateTime? OpenedAt { get; set; }
    public DateTime? ClosedAt { get; set; }
    public string? Description { get; set; }
    public string? Requirements { get; set; }
    public string? Benefits { get; set; }
}

public sealed class RequestRecruitmentPipelineStage
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Order { get; set; }
    public string StageType { get; set; } = "Screening";
    public bool IsFinal { get; set; }
}

public sealed class RequestRecruitmentCandidate
{
    public long Id { get; set; }
    public long? JobOpeningId { get; set; }
    public long? CurrentStageId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string? Phone { get; set; }
    public string? Source { get; set; }
    public string Status { get; set; } = "New";
    public decimal? ExpectedSalary { get; set; }
    public DateTime? AvailableFrom { get; set; }
    public string? ResumeUrl { get; set; }
    public string? LinkedinUrl { get; set; }
    public string? PortfolioUrl { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestRecruitmentInterview
{
    public long Id { get; set; }
    public long CandidateId { get; set; }
    public string InterviewType { get; set; } = "Behavioral";
    public DateTime ScheduledAt { get; set; }
    public int DurationMinutes { get; set; } = 60;
    public string Status { get; set; } = "Scheduled";
    public string? LocationOrLink { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestRecruitmentEvaluation
{
    public long Id { get; set; }
    public long CandidateId { get; set; }
    public int TechnicalScore { get; set; }
    public int CultureScore { get; set; }
    public int CommunicationScore { get; set; }
    public string Recommendation { get; set; } = "Hold";
    public string? Strengths { get; set; }
    public string? Risks { get; set; }
    public string? Comments { get; set; }
}

public sealed class RequestRecruitmentOffer
{
    public long Id { get; set; }
    public long CandidateId { get; set; }
    public long? JobId { get; set; }
    public decimal Salary { get; set; }
    public DateTime StartDate { get; set; }
    public string ContractType { get; set; } = "CLT";
    public string Status { get; set; } = "Draft";
    public DateTime? SentAt { get; set; }
    public DateTime? AcceptedAt { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public string? Notes { get; set; }
}

public sealed class RequestConvertCandidate
{
    public long CandidateId { get; set; }
    public long? JobId { get; set; }
    public decimal? AgreedSalary { get; set; }
    public DateTime? StartDate { get; set; }
    public string? EmployeeNumber { get; set; }
    public string? EmploymentType { get; set; }
    public string? WorkLocation { get; set; }
}
