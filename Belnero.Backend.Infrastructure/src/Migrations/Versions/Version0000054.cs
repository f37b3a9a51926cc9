/*
 * Recomputes the status of each active release from its stage statuses. The result is the first of
 * failed, running, queued, warning and success that any stage holds.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(54, "Reconcile stale aggregate release statuses from deployment stages")]
public sealed class Version0000054 : VersionBase
{
    public override void Up()
    {
        // For example, stages [success, running, failed] give failed, and [success, warning] give
        // warning; succeeded-with-warnings also counts as warning. An empty array, or stages that
        // are all pending, give created. A non-array stages_json is skipped, and no revision or
        // timestamp column is set.
        Execute.Sql("""
            UPDATE devops_release AS release
            SET status = CASE
                    WHEN EXISTS (
                        SELECT 1
                        FROM jsonb_array_elements(release.stages_json) AS stage
                        WHERE stage ->> 'status' = 'failed'
                    ) THEN 'failed'
                    WHEN EXISTS (
                        SELECT 1
                        FROM jsonb_array_elements(release.stages_json) AS stage
                        WHERE stage ->> 'status' = 'running'
                    ) THEN 'running'
                    WHEN EXISTS (
                        SELECT 1
                        FROM jsonb_array_elements(release.stages_json) AS stage
                        WHERE stage ->> 'status' = 'queued'
                    ) THEN 'queued'
                    WHEN EXISTS (
                        SELECT 1
                        FROM jsonb_array_elements(release.stages_json) AS stage
                        WHERE stage ->> 'status' IN ('warning', 'succeeded-with-warnings')
                    ) THEN 'warning'
                    WHEN EXISTS (
                        SELECT 1
                        FROM jsonb_array_elements(release.stages_json) AS stage
                        WHERE stage ->> 'status' = 'success'
                    ) THEN 'success'
                    ELSE 'created'
                END
            WHERE active = TRUE
              AND jsonb_typeof(stages_json) = 'array';
            """);
    }
}
