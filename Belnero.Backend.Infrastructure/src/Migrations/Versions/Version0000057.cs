/*
 * Moves frontend deployments for the homologation and production environments onto per-environment
 * directories and API addresses. It does this with two SQL updates. The first changes the
 * deployment path on matching FTPS deployment agents. The second rewrites the JSON stages of
 * active release definitions. In each frontend stage for those two environments, it sets three
 * named variables and the target of every copy or FTP task. Both updates run in one Execute.Sql
 * call in a forward-only migration, so the migration can't be undone.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Migration number 57 fixes this step's place in the ordered migration sequence. The description
/// string is only a label.
/// </summary>
[Migration(57, "Align Hostinger directories and frontend settings for each release environment")]
public sealed class Version0000057 : VersionBase
{
    /// <summary>
    /// Up is the only override, which fits the forward-only base class. Re-running the SQL gives
    /// the same values again, but each run adds one more to the revision counter.
    /// </summary>
    public override void Up()
    {
        // The agent update only touches active FTPS agents on one host whose environment is
        // Homologation or Production. The definition update uses WITH ORDINALITY and ORDER BY at
        // all three levels (stages, variables, tasks), so rebuilt arrays keep their order: a stage
        // at position 2 stays second. Stages, variables and tasks that don't match are returned
        // unchanged. If a matching stage has no variables key, COALESCE turns it into an empty
        // array, and the call to jsonb_set with create set to TRUE then writes "variables": []. A
        // task matches if its type is CopyFiles or its name contains FTP in any case, such as
        // "upload via ftp". Its inputs.target is only set if the task already has an inputs
        // object, because jsonb_set does not create parent keys. The EXISTS filter limits the
        // update to definitions with at least one matching frontend stage, and each of those gets
        // its revision raised by one.
        Execute.Sql(@"UPDATE devops_deployment_agent
SET deployment_path = CASE environment
        WHEN 'Production' THEN 'public_html/painel'
        WHEN 'Homologation' THEN 'public_html/painel-hml'
        ELSE deployment_path
    END,
    updated_at = NOW()
WHERE active = TRUE
  AND deployment_protocol = 'FTPS'
  AND deployment_host = 'ftp.panelhost.example'
  AND environment IN ('Homologation', 'Production');

UPDATE devops_release_definition AS definition
SET stages_json = (
        SELECT COALESCE(
            jsonb_agg(
                CASE
                    WHEN stage ->> 'component' = 'Frontend'
                     AND stage ->> 'environment' IN ('Homologation', 'Production')
                    THEN jsonb_set(
                        jsonb_set(
                            stage,
                            ARRAY['variables'],
                            (
                                SELECT COALESCE(
                                    jsonb_agg(
                                        CASE variable ->> 'name'
                                            WHEN 'FRONTEND_API_BASE_URL'
                                            THEN jsonb_set(
                                                variable,
                                                ARRAY['value'],
                                                to_jsonb(
                                                    CASE stage ->> 'environment'
                                                        WHEN 'Production'
                                                            THEN 'https://api.panelhost.example/api'
                                                        ELSE 'https://api-hml.panelhost.example/api'
                                                    END
                                                )
                                            )
                                            WHEN 'FRONTEND_FILES_BASE_URL'
                                            THEN jsonb_set(
                                                variable,
                                                ARRAY['value'],
                                                to_jsonb(
                                                    CASE stage ->> 'environment'
                                                        WHEN 'Production'
                                                            THEN 'https://api.panelhost.example'
                                                        ELSE 'https://api-hml.panelhost.example'
                                                    END
                                                )
                                            )
                                            WHEN 'BELNERO_FTP_REMOTE_PATH'
                                            THEN jsonb_set(
                                                variable,
                                                ARRAY['value'],
                                                to_jsonb(
                                                    CASE stage ->> 'environment'
                                                        WHEN 'Production'
                                                            THEN 'public_html/painel'
                                                        ELSE 'public_html/painel-hml'
                                                    END
                                                )
                                            )
                                            ELSE variable
                                        END
                                        ORDER BY variable_position
                                    ),
                                    '[]'::jsonb
                                )
                                FROM jsonb_array_elements(
                                    COALESCE(stage -> 'variables', '[]'::jsonb)
                                ) WITH ORDINALITY AS variable_rows(
                                    variable,
                                    variable_position
                                )
                            ),
                            TRUE
                        ),
                        ARRAY['tasks'],
                        (
                            SELECT COALESCE(
                                jsonb_agg(
                                    CASE
                                        WHEN task ->> 'type' = 'CopyFiles'
                                          OR task ->> 'name' ILIKE '%FTP%'
                                        THEN jsonb_set(
                                            task,
                                            ARRAY['inputs', 'target'],
                                            to_jsonb(
                                                CASE stage ->> 'environment'
                                                    WHEN 'Production'
                                                        THEN 'public_html/painel'
                                                    ELSE 'public_html/painel-hml'
                                                END
                                            ),
                                            TRUE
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
          AND stage ->> 'environment' IN ('Homologation', 'Production')
    );");
    }
}
