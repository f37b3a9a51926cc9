/*
 * Builds and fills ResponseRepositoryFile objects from GitTreeEntry objects by assigning seven
 * properties one to one. MapToResponseRepositoryFile allocates an empty response and hands it to
 * ApplyToGitTreeEntry, so both entry points share one set of assignments and the same null checks.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Models.DevOps.GitTreeEntry -> Belnero.Shared.Response.DevOps.ResponseRepositoryFile.
    /// </summary>
    public static class GitTreeEntryToResponseRepositoryFileMappingExtensions_35707A4B
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToGitTreeEntry(this global::Belnero.Shared.Response.DevOps.ResponseRepositoryFile target, global::Belnero.Backend.Domain.Models.DevOps.GitTreeEntry source)
        {
            // The target is checked before the source, so when both arguments are null the
            // exception names target.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // Each assignment overwrites the target value, including with null. A target reused
            // across calls therefore keeps nothing from an earlier source for these seven
            // properties.
            target.Name = source.Name;
            target.Path = source.Path;
            target.Type = source.Type;
            target.Sha = source.Sha;
            target.Size = source.Size;
            target.DownloadUrl = source.DownloadUrl;
            target.WebUrl = source.WebUrl;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.DevOps.ResponseRepositoryFile from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.DevOps.ResponseRepositoryFile MapToResponseRepositoryFile(this global::Belnero.Backend.Domain.Models.DevOps.GitTreeEntry source)
        {
            // Checking here throws before any response object is allocated. ApplyToGitTreeEntry
            // would reject a null source anyway, with the same parameter name.
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.DevOps.ResponseRepositoryFile();
            ApplyToGitTreeEntry(target, source);
            return target;
        }
    }
}
