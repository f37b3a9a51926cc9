/*
 * Adds any missing environment variables to the Frontend and Backend stages of active release
 * definitions for Homologation and Production, then rewrites two old Homologation values. Up runs
 * AddMissingVariables four times, once per environment and component. Each call turns a
 * newline-separated name list into distinct names with Lines. Names that IsSecret matches get a
 * null value; the rest get a value from DefaultValue, which tries an environment-specific value,
 * then CommonDefaults, then an empty string. The candidates are serialized to JSON, escaped with
 * SqlLiteral and placed in one PostgreSQL UPDATE that appends only names a stage lacks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(50, "Provision environment variables in existing DevOps release definitions")]
public sealed class Version0000050 : VersionBase
{
    /// <summary>
    /// Backend stage variable names, one per line. Lines splits and trims them, so indentation and
    /// blank lines do not matter. A name that is also in FrontendVariableNames, such as
    /// GOOGLE_AUTH_CLIENT_ID, is added separately to each component's stage.
    /// </summary>
    private const string BackendVariableNames = """
        COMPOSE_PROJECT_NAME
        BELNERO_ENVIRONMENT
        DATA_BIND_ADDRESS
        API_PORT
        POSTGRES_PORT
        REDIS_PORT
        BELNERO_LOG_LEVEL_DEFAULT
        BELNERO_LOG_LEVEL_ASPNETCORE
        BELNERO_ALLOWED_HOSTS
        BELNERO_REVERSE_PROXY_IP
        BELNERO_LOGS_PATH
        POSTGRES_USER
        POSTGRES_PASSWORD
        POSTGRES_DB
        REDIS_PASSWORD
        BELNERO_REDIS_DEFAULT_TTL_SECONDS
        BELNERO_REDIS_KEY_PREFIX
        BELNERO_REDIS_DATABASE
        BELNERO_REDIS_USE_COMPRESSION
        BELNERO_PASSWORD_SALT
        BELNERO_DEMO_ADMIN_PASSWORD
        BELNERO_JWT_ISSUER
        BELNERO_JWT_AUDIENCE
        BELNERO_JWT_EXPIRATION_MINUTES
        BELNERO_JWT_SIGNING_KEY
        BELNERO_HUB_DEVELOPER_TOKEN
        BELNERO_DATA_PROTECTION_APPLICATION_NAME
        BELNERO_DATA_PROTECTION_KEY_RING_PATH
        BELNERO_DATA_PROTECTION_KEY_LIFETIME_DAYS
        BELNERO_DATA_PROTECTION_CERTIFICATE_BASE64
        BELNERO_DATA_PROTECTION_CERTIFICATE_PASSWORD
        BELNERO_FRONTEND_BASE_URL
        GOOGLE_AUTH_CLIENT_ID
        GOOGLE_AUTH_HOSTED_DOMAIN
        BELNERO_FORGEJO_BASE_URL
        BELNERO_FORGEJO_API_TOKEN
        BELNERO_FORGEJO_DEFAULT_OWNER
        BELNERO_FORGEJO_OWNER_KIND
        BELNERO_FORGEJO_TIMEOUT_SECONDS
        FORGEJO_BIND_ADDRESS
        FORGEJO_HTTP_PORT
        FORGEJO_SSH_PORT
        FORGEJO_DOMAIN
        FORGEJO_ROOT_URL
        FORGEJO_SSH_DOMAIN
        FORGEJO_DEFAULT_BRANCH
        FORGEJO_POSTGRES_USER
        FORGEJO_POSTGRES_PASSWORD
        FORGEJO_POSTGRES_DB
        BELNERO_AUTOMATION_DOCKER_ENDPOINT
        BELNERO_DOCKER_NETWORK
        BELNERO_AUTOMATION_SELENIUM_IMAGE
        BELNERO_AUTOMATION_VIEWER_HOST
        BELNERO_AUTOMATION_NOVNC_HOST_IP
        BELNERO_AUTOMATION_SELENIUM_STARTUP_TIMEOUT_SECONDS
        BELNERO_AUTOMATION_RUN_TIMEOUT_SECONDS
        BELNERO_AUTOMATION_CLEANUP_DELAY_SECONDS
        BELNERO_AUTOMATION_RECORDING_ROOT
        BELNERO_AUTOMATION_RECORDING_INTERVAL_SECONDS
        BELNERO_AUTOMATION_RECORDING_MAX_FRAMES
        BELNERO_AUTOMATION_SHM_SIZE_BYTES
        BELNERO_SMTP_ENABLED
        BELNERO_SMTP_HOST
        BELNERO_SMTP_PORT
        BELNERO_SMTP_USER
        BELNERO_SMTP_PASSWORD
        BELNERO_SMTP_FROM
        BELNERO_SMTP_FROM_NAME
        BELNERO_SMTP_USE_SSL
        BELNERO_PROVISIONING_API_KEY
        BELNERO_FISCAL_ENVIRONMENT
        BELNERO_FISCAL_DEFAULT_PROVIDER
        BELNERO_FISCAL_CERTIFICATE_MODE
        BELNERO_FISCAL_CERTIFICATE_PFX_PATH
        BELNERO_FISCAL_CERTIFICATE_PFX_PASSWORD
        BELNERO_FISCAL_CERTIFICATE_STORE_NAME
        BELNERO_FISCAL_CERTIFICATE_STORE_LOCATION
        BELNERO_FISCAL_CERTIFICATE_THUMBPRINT
        BELNERO_FISCAL_NFE_VERSION
        BELNERO_FISCAL_NFE_DEFAULT_UF
        BELNERO_FISCAL_NFE_PRODUCTION_SERVICES_URL
        BELNERO_FISCAL_NFE_HOMOLOGATION_SERVICES_URL
        BELNERO_FISCAL_NFE_STATUS_SERVICE_URL
        BELNERO_FISCAL_NFE_AUTHORIZATION_SERVICE_URL
        BELNERO_FISCAL_NFE_RETURN_AUTHORIZATION_SERVICE_URL
        BELNERO_FISCAL_NFE_EVENT_SERVICE_URL
        BELNERO_FISCAL_NFE_DISTRIBUTION_DFE_URL
        BELNERO_FISCAL_NFSE_PROVIDER
        BELNERO_FISCAL_NFSE_PRODUCTION_BASE_URL
        BELNERO_FISCAL_NFSE_RESTRICTED_PRODUCTION_BASE_URL
        BELNERO_FISCAL_NFSE_SWAGGER_URL
        BELNERO_FISCAL_NFSE_REQUIRES_CONTRIBUTOR_ACCREDITATION
        BELNERO_FISCAL_SPED_LAYOUT_VERSION
        BELNERO_FISCAL_SPED_GUIDE_VERSION
        BELNERO_FISCAL_SPED_PROFILE
        BELNERO_FISCAL_SPED_ACTIVITY_INDICATOR
        BELNERO_FISCAL_SPED_OFFICIAL_MANUAL_URL
        BELNERO_FISCAL_SPED_VALIDATOR_URL
        """;

    /// <summary>
    /// Frontend stage variable names, read the same way as BackendVariableNames. The FTP names get
    /// their values from DefaultValue or CommonDefaults, except BELNERO_FTP_PASSWORD, which
    /// IsSecret gives a null value.
    /// </summary>
    private const string FrontendVariableNames = """
        FRONTEND_API_BASE_URL
        FRONTEND_FILES_BASE_URL
        FRONTEND_LOG_LEVEL_AUTHORIZATION
        GOOGLE_AUTH_CLIENT_ID
        BELNERO_FTP_HOST
        BELNERO_FTP_PORT
        BELNERO_FTP_USER
        BELNERO_FTP_PASSWORD
        BELNERO_FTP_REMOTE_PATH
        """;

    /// <summary>
    /// Values shared by both environments. They are looked up only when DefaultValue's switch has
    /// no arm for the name, and the ordinal comparer means a lookup must match the exact case. A
    /// name found neither here nor in the switch, such as GOOGLE_AUTH_CLIENT_ID, gets an empty
    /// string. Secret names never reach this table, because AddMissingVariables checks IsSecret
    /// before it calls DefaultValue.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> CommonDefaults =
        new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["DATA_BIND_ADDRESS"] = "127.0.0.1",
            ["BELNERO_LOG_LEVEL_ASPNETCORE"] = "Warning",
            ["BELNERO_REDIS_DEFAULT_TTL_SECONDS"] = "3600",
            ["BELNERO_REDIS_DATABASE"] = "0",
            ["BELNERO_REDIS_USE_COMPRESSION"] = "true",
            ["BELNERO_JWT_AUDIENCE"] = "belnero-api",
            ["BELNERO_DATA_PROTECTION_APPLICATION_NAME"] = "Belnero",
            ["BELNERO_DATA_PROTECTION_KEY_RING_PATH"] =
                "/root/.aspnet/DataProtection-Keys",
            ["BELNERO_DATA_PROTECTION_KEY_LIFETIME_DAYS"] = "90",
            ["BELNERO_FORGEJO_TIMEOUT_SECONDS"] = "30",
            ["FORGEJO_DEFAULT_BRANCH"] = "master",
            ["FORGEJO_POSTGRES_USER"] = "forgejo",
            ["FORGEJO_POSTGRES_DB"] = "forgejo",
            ["BELNERO_AUTOMATION_SELENIUM_IMAGE"] =
                "selenium/standalone-chrome:latest",
            ["BELNERO_AUTOMATION_NOVNC_HOST_IP"] = "127.0.0.1",
            ["BELNERO_AUTOMATION_SELENIUM_STARTUP_TIMEOUT_SECONDS"] = "90",
            ["BELNERO_AUTOMATION_RUN_TIMEOUT_SECONDS"] = "120",
            ["BELNERO_AUTOMATION_CLEANUP_DELAY_SECONDS"] = "45",
            ["BELNERO_AUTOMATION_RECORDING_ROOT"] =
                "/app/logs/automation-runs",
            ["BELNERO_AUTOMATION_RECORDING_INTERVAL_SECONDS"] = "2",
            ["BELNERO_AUTOMATION_RECORDING_MAX_FRAMES"] = "18",
            ["BELNERO_AUTOMATION_SHM_SIZE_BYTES"] = "2147483648",
            ["BELNERO_SMTP_ENABLED"] = "false",
            ["BELNERO_SMTP_HOST"] = "smtp.zoho.com",
            ["BELNERO_SMTP_PORT"] = "587",
            ["BELNERO_SMTP_USE_SSL"] = "true",
            ["BELNERO_FISCAL_DEFAULT_PROVIDER"] = "Manual",
            ["BELNERO_FISCAL_CERTIFICATE_MODE"] = "PfxFile",
            ["BELNERO_FISCAL_CERTIFICATE_STORE_NAME"] = "My",
            ["BELNERO_FISCAL_CERTIFICATE_STORE_LOCATION"] = "CurrentUser",
            ["BELNERO_FISCAL_NFE_VERSION"] = "4.00",
            ["BELNERO_FISCAL_NFE_DEFAULT_UF"] = "SP",
            ["BELNERO_FISCAL_NFE_PRODUCTION_SERVICES_URL"] =
                "https://www.nfe.fazenda.gov.br/portal/webservices.aspx",
            ["BELNERO_FISCAL_NFE_HOMOLOGATION_SERVICES_URL"] =
                "https://hom.nfe.fazenda.gov.br/portal/webservices.aspx",
            ["BELNERO_FISCAL_NFE_DISTRIBUTION_DFE_URL"] =
                "https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx",
            ["BELNERO_FISCAL_NFSE_PROVIDER"] = "Nacional",
            ["BELNERO_FISCAL_NFSE_PRODUCTION_BASE_URL"] =
                "https://www.nfse.gov.br",
            ["BELNERO_FISCAL_NFSE_RESTRICTED_PRODUCTION_BASE_URL"] =
                "https://www.producaorestrita.nfse.gov.br",
            ["BELNERO_FISCAL_NFSE_SWAGGER_URL"] =
                "https://www.producaorestrita.nfse.gov.br/swagger/contribuintesissqn/",
            ["BELNERO_FISCAL_NFSE_REQUIRES_CONTRIBUTOR_ACCREDITATION"] = "true",
            ["BELNERO_FISCAL_SPED_LAYOUT_VERSION"] = "020",
            ["BELNERO_FISCAL_SPED_GUIDE_VERSION"] = "3.2.2",
            ["BELNERO_FISCAL_SPED_PROFILE"] = "B",
            ["BELNERO_FISCAL_SPED_ACTIVITY_INDICATOR"] = "1",
            ["BELNERO_FISCAL_SPED_OFFICIAL_MANUAL_URL"] =
                "https://sped.rfb.gov.br/item/show/1573",
            ["BELNERO_FISCAL_SPED_VALIDATOR_URL"] = "https://sped.rfb.gov.br/item/show/274",
            ["BELNERO_FTP_HOST"] = "ftp.company.example",
            ["BELNERO_FTP_PORT"] = "21",
            ["BELNERO_FTP_USER"] = "ftpuser.company.example"
        };

    /// <summary>
    /// Each call issues its own UPDATE. A definition with stages for both environments and both
    /// components is therefore rewritten, and its revision incremented, up to five times in one
    /// run: four adds plus the normalization.
    /// </summary>
    public override void Up()
    {
        AddMissingVariables("Homologation", "Frontend", FrontendVariableNames);
        AddMissingVariables("Production", "Frontend", FrontendVariableNames);
        AddMissingVariables("Homologation", "Backend", BackendVariableNames);
        AddMissingVariables("Production", "Backend", BackendVariableNames);
        // Runs after the adds. A value that AddMissingVariables has just inserted already has the
        // new form, so only values stored earlier with the old exact text are changed.
        NormalizeLegacyHomologationDefaults();
    }

    /// <summary>
    /// Rewrites two variables in every Homologation stage, whatever its component, but only when
    /// the value equals the old text exactly. DOTNET_ENVIRONMENT set to Development becomes
    /// Staging, and FRONTEND_API_BASE_URL holding the homologation API root without a path gains
    /// the /api path. Any other value is left as it is, including one that differs only in case,
    /// because the comparison is case-sensitive.
    /// </summary>
    private void NormalizeLegacyHomologationDefaults()
    {
        // Each stages array is rebuilt element by element. WITH ORDINALITY numbers the stages and
        // the variables, and ORDER BY on those numbers makes jsonb_agg keep the original order.
        // jsonb_agg over zero rows yields NULL, so the COALESCE to an empty array keeps an empty
        // array from becoming null. The WHERE clause has no stage filter, so every active
        // definition gets a new revision and updated_at even when neither value matched.
        Execute.Sql("""
            UPDATE devops_release_definition AS definition
            SET stages_json = (
                    SELECT COALESCE(
                        jsonb_agg(
                            CASE
                                WHEN stage ->> 'environment' = 'Homologation'
                                THEN jsonb_set(
                                    stage,
                                    ARRAY['variables'],
                                    (
                                        SELECT COALESCE(
                                            jsonb_agg(
                                                CASE
                                                    WHEN variable ->> 'name' = 'DOTNET_ENVIRONMENT'
                                                     AND variable ->> 'value' = 'Development'
                                                    THEN jsonb_set(
                                                        variable,
                                                        ARRAY['value'],
                                                        to_jsonb('Staging'::text)
                                                    )
                                                    WHEN variable ->> 'name' = 'FRONTEND_API_BASE_URL'
                                                     AND variable ->> 'value' = 'https://api-hml.company.example'
                                                    THEN jsonb_set(
                                                        variable,
                                                        ARRAY['value'],
                                                        to_jsonb('https://api-hml.company.example/api'::text)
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

    /// <summary>
    /// For the given environment and component, appends to each active definition's stage the
    /// candidate variables whose names the stage does not already hold. Existing variables, their
    /// values and their order are kept, and new ones go at the end in list order. A second call
    /// finds every name present and appends nothing, but the definition's revision still goes up.
    /// </summary>
    private void AddMissingVariables(
        string environment,
        string component,
        string variableNames)
    {
        // Builds one candidate per distinct name, and the anonymous type serializes with the JSON
        // keys name, value, description, isSecret and enabled. For example, in Homologation
        // API_PORT becomes
        // {"name":"API_PORT","value":"17209","description":"","isSecret":false,"enabled":true}.
        // POSTGRES_PASSWORD gets "value":null and "isSecret":true.
        var candidates = Lines(variableNames)
            .Select(name => new
            {
                name,
                value = IsSecret(name) ? null : DefaultValue(name, environment),
                description = string.Empty,
                isSecret = IsSecret(name),
                enabled = true
            })
            .ToList();
        // The JSON is placed inside a single-quoted SQL literal, so SqlLiteral doubles every
        // single quote in it. A value such as it's appears as it''s in the SQL text, and
        // PostgreSQL reads it back as it's.
        var candidatesLiteral = SqlLiteral(JsonSerializer.Serialize(candidates));
        // environment and component get the same quoting, because both are interpolated into the
        // stage CASE and into the EXISTS filter.
        var environmentLiteral = SqlLiteral(environment);
        var componentLiteral = SqlLiteral(component);

        // For a matching stage, the new variables array is the old one, or an empty one when the
        // key is missing, followed by every candidate whose name matches no current name under
        // lower(). API_PORT and api_port therefore count as the same variable. Each appended
        // candidate gets a scope key holding the stage's name. When nothing is missing, the inner
        // jsonb_agg is NULL and COALESCE turns it into an empty array, so the variables stay as
        // they were. EXISTS limits the update, and the revision bump, to definitions that hold a
        // matching stage.
        Execute.Sql($"""
            UPDATE devops_release_definition AS definition
            SET stages_json = (
                    SELECT COALESCE(
                        jsonb_agg(
                            CASE
                                WHEN stage ->> 'environment' = '{environmentLiteral}'
                                 AND stage ->> 'component' = '{componentLiteral}'
                                THEN jsonb_set(
                                    stage,
                                    ARRAY['variables'],
                                    COALESCE(stage -> 'variables', '[]'::jsonb)
                                    || COALESCE(
                                        (
                                            SELECT jsonb_agg(
                                                candidate
                                                || jsonb_build_object('scope', stage ->> 'name')
                                            )
                                            FROM jsonb_array_elements(
                                                '{candidatesLiteral}'::jsonb
                                            ) AS candidate
                                            WHERE NOT EXISTS (
                                                SELECT 1
                                                FROM jsonb_array_elements(
                                                    COALESCE(stage -> 'variables', '[]'::jsonb)
                                                ) AS current_variable
                                                WHERE lower(current_variable ->> 'name')
                                                    = lower(candidate ->> 'name')
                                            )
                                        ),
                                        '[]'::jsonb
                                    ),
                                    TRUE
                                )
                                ELSE stage
                            END
                            ORDER BY position
                        ),
                        '[]'::jsonb
                    )
                    FROM jsonb_array_elements(definition.stages_json)
                        WITH ORDINALITY AS stage_rows(stage, position)
                ),
                revision = definition.revision + 1,
                updated_at = NOW()
            WHERE definition.active = TRUE
              AND EXISTS (
                    SELECT 1
                    FROM jsonb_array_elements(definition.stages_json) AS stage
                    WHERE stage ->> 'environment' = '{environmentLiteral}'
                      AND stage ->> 'component' = '{componentLiteral}'
                );
            """);
    }

    /// <summary>
    /// Splits on both carriage return and line feed, so either line ending works.
    /// RemoveEmptyEntries drops the empty piece between \r and \n, spaces are trimmed, and names
    /// that differ only in case collapse to the first one seen. For example, "A\r\n  a \r\nB"
    /// yields A and B.
    /// </summary>
    private static IEnumerable<string> Lines(string value)
    {
        return value
            .Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries |
                StringSplitOptions.TrimEntries)
            .Distinct(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A name is secret when it ends with one of these suffixes, matched case-sensitively.
    /// POSTGRES_PASSWORD, BELNERO_HUB_DEVELOPER_TOKEN, BELNERO_PASSWORD_SALT and
    /// BELNERO_PROVISIONING_API_KEY all match; BELNERO_SMTP_USER and GOOGLE_AUTH_CLIENT_ID do not.
    /// A lowercase suffix such as _password would not count.
    /// </summary>
    private static bool IsSecret(string name)
    {
        return name.EndsWith("_PASSWORD", StringComparison.Ordinal) ||
            name.EndsWith("_TOKEN", StringComparison.Ordinal) ||
            name.EndsWith("_SALT", StringComparison.Ordinal) ||
            name.EndsWith("_SIGNING_KEY", StringComparison.Ordinal) ||
            name.EndsWith("_API_KEY", StringComparison.Ordinal) ||
            name.EndsWith("_CERTIFICATE_BASE64", StringComparison.Ordinal);
    }

    /// <summary>
    /// Only the exact string Production selects the first branch; Homologation and any other
    /// environment string get the second one. Names without an arm fall back to CommonDefaults and
    /// then to an empty string. For example, REDIS_PORT gives 26379 in Production and 16379
    /// otherwise. BELNERO_REDIS_DATABASE has no arm and gets 0 from CommonDefaults, and
    /// BELNERO_SMTP_USER is in neither place, so it gets an empty string.
    /// </summary>
    private static string DefaultValue(string name, string environment)
    {
        var production = environment is "Production";
        return name switch
        {
            "COMPOSE_PROJECT_NAME" =>
                production ? "belnero-production" : "belnero-hml",
            "BELNERO_ENVIRONMENT" => production ? "Production" : "Staging",
            "API_PORT" => production ? "27209" : "17209",
            "POSTGRES_PORT" => production ? "25432" : "15432",
            "REDIS_PORT" => production ? "26379" : "16379",
            "BELNERO_LOG_LEVEL_DEFAULT" =>
                production ? "Warning" : "Information",
            "BELNERO_ALLOWED_HOSTS" =>
                production ? "company.example" : "api-hml.company.example",
            "BELNERO_LOGS_PATH" =>
                production ? "./logs/production/api" : "./logs/homologation/api",
            "POSTGRES_USER" => production ? "belnero_production" : "belnero_hml",
            "POSTGRES_DB" => production ? "belnero_production" : "belnero_hml",
            "BELNERO_REDIS_KEY_PREFIX" =>
                production ? "belnero-production:" : "belnero-hml:",
            "BELNERO_JWT_ISSUER" =>
                production ? "https://api.company.example" : "https://api-hml.company.example",
            "BELNERO_JWT_EXPIRATION_MINUTES" => production ? "30" : "45",
            "BELNERO_FRONTEND_BASE_URL" =>
                production ? "https://painel.company.example" : "https://painel-hml.company.example",
            "BELNERO_FORGEJO_BASE_URL" =>
                production ? "http://forgejo:3000" : "https://git-hml.company.example",
            "BELNERO_FORGEJO_DEFAULT_OWNER" => production ? "belnero" : "belnero-hml",
            "BELNERO_FORGEJO_OWNER_KIND" => production ? "User" : "Organization",
            "FORGEJO_BIND_ADDRESS" => "127.0.0.1",
            "FORGEJO_HTTP_PORT" => production ? "23000" : "13000",
            "FORGEJO_SSH_PORT" => production ? "2223" : "1223",
            "FORGEJO_SSH_DOMAIN" or "FORGEJO_DOMAIN" =>
                production ? "203.0.113.10" : "git-hml.company.example",
            "FORGEJO_ROOT_URL" =>
                production
                    ? "http://203.0.113.10:23000/"
                    : "https://git-hml.company.example/",
            "BELNERO_AUTOMATION_DOCKER_ENDPOINT" =>
                production ? "unix:///var/run/docker.sock" : "http://docker-proxy:2375",
            "BELNERO_DOCKER_NETWORK" =>
                production ? "belnero-production_default" : "belnero-hml_automation",
            "BELNERO_AUTOMATION_VIEWER_HOST" =>
                production ? "painel.company.example" : "painel-hml.company.example",
            "BELNERO_SMTP_FROM_NAME" => production ? "BELNERO" : "BELNERO HML",
            "BELNERO_FISCAL_ENVIRONMENT" =>
                production ? "Production" : "Homologation",
            "FRONTEND_API_BASE_URL" =>
                production ? "https://api.company.example/api" :
                "https://api-hml.company.example/api",
            "FRONTEND_FILES_BASE_URL" =>
                production ? "https://api.company.example" : "https://api-hml.company.example",
            "FRONTEND_LOG_LEVEL_AUTHORIZATION" =>
                production ? "Error" : "Warning",
            "BELNERO_FTP_REMOTE_PATH" =>
                production ? "public_html/painel" : "public_html/painel-hml",
            _ => CommonDefaults.GetValueOrDefault(name, string.Empty)
        };
    }

    /// <summary>
    /// Doubles single quotes and changes nothing else. The result is placed between single quotes
    /// in the SQL that AddMissingVariables builds.
    /// </summary>
    private static string SqlLiteral(string value) =>
        value.Replace("'", "''", StringComparison.Ordinal);
}
