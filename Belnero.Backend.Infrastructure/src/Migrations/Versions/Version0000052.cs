/*
 * Rewrites the tasks of every Frontend stage, in both environments, in active release definitions
 * that hold at least one Frontend stage. A publish task with order 1 becomes a PowerShell task
 * that checks the pipeline artifact for the incremental deploy manifest. An FTP or copy task
 * becomes a PowerShell task that runs the frontend FTP deploy script with -SkipPublish against the
 * artifact folder.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(52, "Use immutable artifacts and incremental manifests in frontend releases")]
public sealed class Version0000052 : VersionBase
{
    /// <summary>
    /// The || merge keeps the task's other keys, such as order, and replaces name, type and inputs
    /// as whole values, so any earlier inputs keys are dropped. A Frontend stage with no tasks key
    /// gets an empty tasks array, and each definition that is updated gets its revision
    /// incremented.
    /// </summary>
    public override void Up()
    {
        // The CASE takes its first matching branch. A task with order 1 whose name contains
        // Publicar or WASM, in any case, becomes the validation task even if its name also
        // mentions FTP. Any other task whose name contains FTP or whose type is CopyFiles becomes
        // the deploy task; an order 2 task named Upload FTP is one example. ->> returns order as
        // text, so a JSON number 1 and a string "1" both match. The doubled quotes in the script
        // are SQL escapes, so PowerShell receives single-quoted strings, and the script throws
        // when the manifest file is absent.
        Execute.Sql("""
            UPDATE devops_release_definition AS definition
            SET stages_json = (
                    SELECT COALESCE(
                        jsonb_agg(
                            CASE
                                WHEN stage ->> 'component' = 'Frontend'
                                THEN jsonb_set(
                                    stage,
                                    ARRAY['tasks'],
                                    (
                                        SELECT COALESCE(
                                            jsonb_agg(
                                                CASE
                                                    WHEN task ->> 'order' = '1'
                                                     AND (
                                                        task ->> 'name' ILIKE '%Publicar%'
                                                        OR task ->> 'name' ILIKE '%WASM%'
                                                     )
                                                    THEN task
                                                        || jsonb_build_object(
                                                            'name', 'Validar artefato imutável',
                                                            'type', 'PowerShell',
                                                            'inputs', jsonb_build_object(
                                                                'script',
                                                                '$manifest = ''artifacts/frontend-ftp/wwwroot/belnero-deploy-manifest.json''; if (-not (Test-Path -LiteralPath $manifest -PathType Leaf)) { throw ''Manifesto incremental ausente no artefato da pipeline.'' }'
                                                            )
                                                        )
                                                    WHEN task ->> 'name' ILIKE '%FTP%'
                                                      OR task ->> 'type' = 'CopyFiles'
                                                    THEN task
                                                        || jsonb_build_object(
                                                            'name', 'Publicar somente alterações por FTPS',
                                                            'type', 'PowerShell',
                                                            'inputs', jsonb_build_object(
                                                                'script',
                                                                'pwsh ./scripts/Deploy-FrontendFtp.ps1 -SkipPublish -EnvironmentFile .env.release -LocalPath artifacts/frontend-ftp/wwwroot'
                                                            )
                                                        )
                                                    ELSE task
                                                END
                                                ORDER BY task_position
                                            ),
                                            '[]'::jsonb
                                        )
                                        FROM jsonb_array_elements(
                                            COALESCE(stage -> 'tasks', '[]'::jsonb)
                                        ) WITH ORDINALITY AS task_rows(task, task_position)
                                    ),
                                    TRUE
                                )
                                ELSE stage
                            END
                            ORDER BY stage_position
                        ),
                        '[]'::jsonb
                    )
                    FROM jsonb_array_elements(definition.stages_json)
                        WITH ORDINALITY AS stage_rows(stage, stage_position)
                ),
                revision = definition.revision + 1,
                updated_at = NOW()
            WHERE definition.active = TRUE
              AND EXISTS (
                    SELECT 1
                    FROM jsonb_array_elements(definition.stages_json) AS stage
                    WHERE stage ->> 'component' = 'Frontend'
                );
            """);
    }
}
