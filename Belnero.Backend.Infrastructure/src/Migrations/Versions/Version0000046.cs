using FluentMigrator;
using Belnero.Backend.Infrastructure.FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Stages are matched by their environment key, not by name, so renamed stages are still found.
/// </summary>
[Migration(46, "Standardize DevOps releases with homologation and production environments")]
public sealed class Version0000046 : VersionBase
{
    /// <summary>
    /// A reused homologation stage keeps its own requiresApproval, variables and tasks. In
    /// releases, jsonb_agg over zero matching stages yields null, which COALESCE turns into an
    /// empty array. The ELSE 3 branch never applies because the WHERE clause already filters to the
    /// two environments. Example: a release with Development, Production and Homologation stages
    /// becomes Homologação then Produção. All their other fields are kept.
    /// </summary>
    public override void Up()
    {
        // Each active release definition gets exactly two stages: homologation with order 1, then
        // production with order 2 and approval forced on. An existing stage of that environment is
        // reused with its name, environment, order and enabled values overwritten; otherwise a
        // default stage is built. Other stages, such as development, are dropped, and revision
        // rises by one. If several stages share an environment, LIMIT 1 without ORDER BY keeps
        // just one of them. A definition with an empty stages_json still ends up with both default
        // stages.
        Execute.Sql(@"
UPDATE devops_release_definition definition
SET stages_json = jsonb_build_array(
        COALESCE(
            (
                SELECT jsonb_set(
                    jsonb_set(
                        jsonb_set(
                            jsonb_set(stage, '{name}', to_jsonb('Homologação'::text)),
                            '{environment}', to_jsonb('Homologation'::text)),
                        '{order}', '1'::jsonb),
                    '{enabled}', 'true'::jsonb)
                FROM jsonb_array_elements(definition.stages_json) AS stage
                WHERE stage ->> 'environment' = 'Homologation'
                LIMIT 1
            ),
            '{
              ""name"":""Homologação"",
              ""environment"":""Homologation"",
              ""order"":1,
              ""deploymentAgentId"":null,
              ""enabled"":true,
              ""requiresApproval"":false,
              ""variables"":[
                {
                  ""name"":""DOTNET_ENVIRONMENT"",
                  ""value"":""Development"",
                  ""scope"":""Homologação"",
                  ""isSecret"":false,
                  ""allowOverride"":false
                }
              ],
              ""tasks"":[
                {
                  ""name"":""Publicar homologação"",
                  ""type"":""DockerCompose"",
                  ""enabled"":true,
                  ""order"":1,
                  ""inputs"":{""composeProject"":""belnero-hml""}
                }
              ]
            }'::jsonb
        ),
        COALESCE(
            (
                SELECT jsonb_set(
                    jsonb_set(
                        jsonb_set(
                            jsonb_set(
                                jsonb_set(stage, '{name}', to_jsonb('Produção'::text)),
                                '{environment}', to_jsonb('Production'::text)),
                            '{order}', '2'::jsonb),
                        '{enabled}', 'true'::jsonb),
                    '{requiresApproval}', 'true'::jsonb)
                FROM jsonb_array_elements(definition.stages_json) AS stage
                WHERE stage ->> 'environment' = 'Production'
                LIMIT 1
            ),
            '{
              ""name"":""Produção"",
              ""environment"":""Production"",
              ""order"":2,
              ""deploymentAgentId"":null,
              ""enabled"":true,
              ""requiresApproval"":true,
              ""variables"":[
                {
                  ""name"":""DOTNET_ENVIRONMENT"",
                  ""value"":""Production"",
                  ""scope"":""Produção"",
                  ""isSecret"":false,
                  ""allowOverride"":false
                }
              ],
              ""tasks"":[
                {
                  ""name"":""Publicar produção"",
                  ""type"":""DockerCompose"",
                  ""enabled"":true,
                  ""order"":1,
                  ""inputs"":{""composeProject"":""belnero-production""}
                }
              ]
            }'::jsonb
        )
    ),
    description = 'Promoção controlada de Homologação para Produção.',
    revision = revision + 1,
    updated_at = NOW()
WHERE active = TRUE;

UPDATE devops_release release
SET stages_json = COALESCE(
        (
            SELECT jsonb_agg(
                CASE stage ->> 'environment'
                    WHEN 'Homologation' THEN
                        jsonb_set(stage, '{name}', to_jsonb('Homologação'::text))
                    WHEN 'Production' THEN
                        jsonb_set(stage, '{name}', to_jsonb('Produção'::text))
                END
                ORDER BY CASE stage ->> 'environment'
                    WHEN 'Homologation' THEN 1
                    WHEN 'Production' THEN 2
                    ELSE 3
                END
            )
            FROM jsonb_array_elements(release.stages_json) AS stage
            WHERE stage ->> 'environment' IN ('Homologation', 'Production')
        ),
        '[]'::jsonb
    ),
    updated_at = NOW()
WHERE active = TRUE;
");
    }
}
