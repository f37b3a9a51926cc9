/*
 * In every active release definition, sets the allowed-hosts variable of the Production Backend
 * stage to a semicolon-separated list of three hosts, including localhost. The stages and
 * variables JSON arrays are rebuilt in place.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Replaces BELNERO_ALLOWED_HOSTS only when it still holds exactly the old single-host value; a
/// value that was edited by hand is left as it is.
/// </summary>
[Migration(51, "Allow the Hostinger proxy host in production release definitions")]
public sealed class Version0000051 : VersionBase
{
    /// <summary>
    /// Runs a single UPDATE. Running it again changes no values, because the new value no longer
    /// equals the old one.
    /// </summary>
    public override void Up()
    {
        // Only a stage whose environment is Production and whose component is Backend is rebuilt;
        // other stages pass through unchanged. WITH ORDINALITY and ORDER BY keep stages and
        // variables in their original order. The COALESCE calls turn an empty or missing array
        // into an empty array rather than null, so a matching stage with no variables key ends up
        // with an empty one. The WHERE clause has no stage filter, so every active definition gets
        // a new revision and updated_at even when the value is unchanged.
        Execute.Sql("""
            UPDATE devops_release_definition AS definition
            SET stages_json = (
                    SELECT COALESCE(
                        jsonb_agg(
                            CASE
                                WHEN stage ->> 'environment' = 'Production'
                                 AND stage ->> 'component' = 'Backend'
                                THEN jsonb_set(
                                    stage,
                                    ARRAY['variables'],
                                    (
                                        SELECT COALESCE(
                                            jsonb_agg(
                                                CASE
                                                    WHEN variable ->> 'name' = 'BELNERO_ALLOWED_HOSTS'
                                                     AND variable ->> 'value' = 'company.example'
                                                    THEN jsonb_set(
                                                        variable,
                                                        ARRAY['value'],
                                                        to_jsonb(
                                                            'company.example;203.0.113.10;localhost'::text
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
            WHERE definition.active = TRUE;
            """);
    }
}
