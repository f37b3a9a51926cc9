/*
 * Adds a can_approve_deployments flag to repository access rows and grants it to the
 * release-manager and repository-administrator profiles and to anyone who can manage the
 * repository. In active releases, approval-gated stages that are pending move to waiting-approval.
 * Every active user's context_version is then incremented.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(53, "Separate deployment approval from deployment execution permissions")]
public sealed class Version0000053 : VersionBase
{
    public override void Up()
    {
        // ADD COLUMN with DEFAULT FALSE fills every existing row, so the grant only has to set
        // TRUE. A stage without requiresApproval counts as not gated, and one without status
        // counts as pending. The jsonb_typeof check skips releases whose stages_json is not an
        // array, which jsonb_array_elements would reject. A null context_version becomes 1.
        Execute.Sql("""
            ALTER TABLE devops_repository_access
                ADD COLUMN IF NOT EXISTS can_approve_deployments BOOLEAN NOT NULL DEFAULT FALSE;

            UPDATE devops_repository_access
            SET can_approve_deployments = TRUE,
                updated_at = NOW()
            WHERE access_profile IN ('ReleaseManager', 'RepositoryAdministrator')
               OR can_manage_repository = TRUE;

            UPDATE devops_release
            SET stages_json = (
                    SELECT COALESCE(
                        jsonb_agg(
                            CASE
                                WHEN COALESCE((stage ->> 'requiresApproval')::boolean, FALSE)
                                 AND COALESCE(stage ->> 'status', 'pending') = 'pending'
                                THEN jsonb_set(
                                    stage,
                                    ARRAY['status'],
                                    to_jsonb('waiting-approval'::text),
                                    TRUE
                                )
                                ELSE stage
                            END
                            ORDER BY stage_position
                        ),
                        '[]'::jsonb
                    )
                    FROM jsonb_array_elements(devops_release.stages_json)
                        WITH ORDINALITY AS stage_rows(stage, stage_position)
                )
            WHERE active = TRUE
              AND jsonb_typeof(stages_json) = 'array';

            UPDATE "user"
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE active = TRUE;
            """);
    }
}
