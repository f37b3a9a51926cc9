/*
 * Moves active release definitions and deployment agents to separate API and panel domains.
 * Definition stages are rewritten by text replacement, and agents get new health-check URLs chosen
 * by environment and protocol.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(56, "Use the public API and panel domains in deployment environments")]
public sealed class Version0000056 : VersionBase
{
    public override void Up()
    {
        // The replacements run innermost first, so the longer API-files and API prefixes are
        // rewritten before the bare root domain; replacing the root first would turn API URLs into
        // panel ones. The replacement works on the whole JSON text, so a match in any name, value
        // or script changes too. FTPS agents get the panel root as their health check, and other
        // agents get the API health path.
        Execute.Sql("""
            UPDATE devops_release_definition
            SET stages_json = replace(
                    replace(
                        replace(
                            replace(
                                stages_json::text,
                                'https://company.example/api-files',
                                'https://api.company.example'
                            ),
                            'https://company.example/api',
                            'https://api.company.example/api'
                        ),
                        'https://company.example',
                        'https://painel.company.example'
                    ),
                    'https://hml.company.example',
                    'https://painel-hml.company.example'
                )::jsonb,
                revision = revision + 1,
                updated_at = NOW()
            WHERE active = TRUE
              AND jsonb_typeof(stages_json) = 'array';

            UPDATE devops_deployment_agent
            SET health_check_url = CASE
                    WHEN environment = 'Production' AND deployment_protocol = 'FTPS'
                        THEN 'https://painel.company.example'
                    WHEN environment = 'Production'
                        THEN 'https://api.company.example/health'
                    WHEN environment = 'Homologation' AND deployment_protocol = 'FTPS'
                        THEN 'https://painel-hml.company.example'
                    WHEN environment = 'Homologation'
                        THEN 'https://api-hml.company.example/health'
                    ELSE health_check_url
                END,
                updated_at = NOW()
            WHERE active = TRUE
              AND environment IN ('Homologation', 'Production');
            """);
    }
}
