namespace Belnero.Shared.Response.DevOps;

public sealed class ResponseRepositoryFile
{
    public string Name { get; set; } = string.Empty;
    public string Path { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string Sha { get; set; } = string.Empty;
    public long? Size { get; set; }
    public string? DownloadUrl { get; set; }
    public string? WebUrl { get; set; }
}

public sealed class ResponseRepositoryFileContent
{
    public string Name { get; set; } = string.Empty;
    public string Path { get; set; } = string.Empty;
    public string Sha { get; set; } = string.Empty;
    public long Size { get; set; }
    public string Content { get; set; } = string.Empty;
    public string? DownloadUrl { get; set; }
    public string? WebUrl { get; set; }
}

public sealed class ResponseGitCommit
{
    public string Sha { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string AuthorName { get; set; } = string.Empty;
    public string AuthorEmail { get; set; } = string.Empty;
    public DateTimeOffset? AuthoredAt { get; set; }
    public string? WebUrl { get; set; }
}

public sealed class ResponseGitBranch
{
    public string Name { get; set; } = string.Empty;
    public string CommitSha { get; set; } = string.Empty;
    public bool IsDefault { get; set; }
    public bool IsProtected { get; set; }
    public DateTimeOffset? CommittedAt { get; set; }
}

public sealed class ResponseGitPullRequest
{
    public long Number { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string State { get; set; } = string.Empty;
    public string SourceBranch { get; set; } = string.Empty;
    public string TargetBranch { get; set; } = string.Empty;
    public string Author { get; set; } = string.Empty;
    public bool Merged { get; set; }
    public bool Mergeable { get; set; }
    public string? WebUrl { get; set; }
    public DateTimeOffset? CreatedAt { get; set; }
    public DateTimeOffset? UpdatedAt { get; set; }
}

public sealed class ResponseGitTag
{
    public string Name { get; set; } = string.Empty;
    public string CommitSha { get; set; } = string.Empty;
    public string? Message { get; set; }
}
