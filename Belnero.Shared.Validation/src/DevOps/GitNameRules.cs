/*
 * Holds static string checks for Git repository names, branch references and relative paths, and
 * each check rejects null or whitespace first.
 */
using System.Text.RegularExpressions;

namespace Belnero.Shared.Validation.DevOps;

internal static partial class GitNameRules
{
    /// <summary>
    /// A reference may use only letters, digits, '.', '_', '/' and '-', must not start or end with
    /// '.' or '/', and must not contain '..', '//', '@{', a backslash or whitespace.
    /// </summary>
    [GeneratedRegex(@"^(?![./])(?!.*(?:\.\.|//|@\{|\\|\s))[A-Za-z0-9._/-]+(?<![./])$", RegexOptions.CultureInvariant)]
    private static partial Regex GitReferenceRegex();

    [GeneratedRegex(@"^[A-Za-z0-9._-]+$", RegexOptions.CultureInvariant)]
    private static partial Regex RepositoryNameRegex();

    public static bool IsRepositoryName(string value)
    {
        return !string.IsNullOrWhiteSpace(value)
            && RepositoryNameRegex().IsMatch(value);
    }

    public static bool IsReference(string value)
    {
        // It is also capped at 250 characters and rejected when it ends in ".lock" in any case,
        // e.g. "release.LOCK".
        return !string.IsNullOrWhiteSpace(value)
            && value.Length <= 250
            && GitReferenceRegex().IsMatch(value)
            && !value.EndsWith(".lock", StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsSafePath(string value)
    {
        // Only whole ".." segments are rejected: "a/../b" fails but "a..b/c" passes, and a leading
        // separator rules out rooted paths.
        return !string.IsNullOrWhiteSpace(value)
            && value.Length <= 1000
            && !value.StartsWith('/')
            && !value.StartsWith('\\')
            && !value.Split(['/', '\\'], StringSplitOptions.RemoveEmptyEntries)
                .Contains("..");
    }
}
