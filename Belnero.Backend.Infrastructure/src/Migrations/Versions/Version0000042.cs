/*
 * Creates the table of deployment agents and its lookup indexes, then seeds one demonstration
 * agent and rewrites the DevOps module's feature list. Each agent belongs to one company and one
 * repository and records where code is taken from and where it is deployed. IF NOT EXISTS on the
 * table and on every index lets the script run against a database that already has them.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// The seeded agent's source_path copies the repository's full_name. The features_json update
/// replaces the module's entire list rather than adding to it.
/// </summary>
[Migration(42, "Add editable deployment agents and source/target configuration")]
public sealed class Version0000042 : VersionBase
{
    /// <summary>
    /// Column checks bound capacity to 1 through 16 and each port to 1 through 65535, with defaults
    /// of 443 for the source and 22 for deployment. Both unique indexes are partial over active
    /// rows, so a soft-deleted agent (active = FALSE) no longer blocks reuse of its name or runner
    /// id. The runner index also skips rows with a NULL runner id, so any number of agents without
    /// a runner may share one repository. Deleting the company or the repository removes its agents
    /// through ON DELETE CASCADE.
    /// </summary>
    public override void Up()
    {
        // The agent is seeded only when the demo company, the repository
        // belnero/belnero-erp-demo and active rows all exist; otherwise no row is inserted.
        // credential_reference stores a key name, not a key. ON CONFLICT DO NOTHING names no
        // target, so a rerun whose runner or name collides with an active index entry is skipped
        // instead of failing.
        Execute.Sql("""
CREATE TABLE IF NOT EXISTS devops_deployment_agent (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    repository_id BIGINT NOT NULL REFERENCES devops_repository(id) ON DELETE CASCADE,
    external_runner_id BIGINT NULL,
    name VARCHAR(120) NOT NULL,
    description VARCHAR(500) NULL,
    environment VARCHAR(40) NOT NULL DEFAULT 'Development',
    enabled BOOLEAN NOT NULL DEFAULT TRUE,
    ephemeral BOOLEAN NOT NULL DEFAULT FALSE,
    capacity INTEGER NOT NULL DEFAULT 1 CHECK (capacity BETWEEN 1 AND 16),
    labels VARCHAR(500) NOT NULL DEFAULT 'ubuntu-latest',
    source_type VARCHAR(40) NOT NULL DEFAULT 'Repository',
    source_host VARCHAR(255) NOT NULL DEFAULT '',
    source_port INTEGER NOT NULL DEFAULT 443 CHECK (source_port BETWEEN 1 AND 65535),
    source_path VARCHAR(500) NOT NULL DEFAULT '',
    deployment_protocol VARCHAR(20) NOT NULL DEFAULT 'SSH',
    deployment_host VARCHAR(255) NOT NULL,
    deployment_port INTEGER NOT NULL DEFAULT 22 CHECK (deployment_port BETWEEN 1 AND 65535),
    deployment_path VARCHAR(500) NOT NULL,
    deployment_username VARCHAR(100) NOT NULL,
    credential_reference VARCHAR(120) NOT NULL,
    health_check_url VARCHAR(500) NULL,
    updated_at TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE UNIQUE INDEX IF NOT EXISTS uq_devops_deployment_agent_runner
    ON devops_deployment_agent(company_id, repository_id, external_runner_id)
    WHERE external_runner_id IS NOT NULL AND active = TRUE;

CREATE UNIQUE INDEX IF NOT EXISTS uq_devops_deployment_agent_name
    ON devops_deployment_agent(company_id, repository_id, name)
    WHERE active = TRUE;

CREATE INDEX IF NOT EXISTS ix_devops_deployment_agent_repository
    ON devops_deployment_agent(company_id, repository_id, environment)
    WHERE active = TRUE;

INSERT INTO devops_deployment_agent (
    company_id,
    repository_id,
    external_runner_id,
    name,
    description,
    environment,
    enabled,
    ephemeral,
    capacity,
    labels,
    source_type,
    source_host,
    source_port,
    source_path,
    deployment_protocol,
    deployment_host,
    deployment_port,
    deployment_path,
    deployment_username,
    credential_reference,
    health_check_url,
    updated_at,
    register_date,
    active
)
SELECT
    company.id,
    repository.id,
    1,
    'belnero-production-runner-01',
    'Agente Docker isolado para build, testes e deploy do Belnero.',
    'Production',
    TRUE,
    FALSE,
    1,
    'ubuntu-latest',
    'Repository',
    'forgejo',
    3000,
    repository.full_name,
    'SSH',
    '203.0.113.10',
    22,
    '/home/ubuntu/belnero-production',
    'ubuntu',
    'VPS_SSH_KEY',
    'https://app.demo-erp.example/api/health',
    NOW(),
    NOW(),
    TRUE
FROM company
JOIN devops_repository repository ON repository.company_id = company.id
WHERE company.external_reference = 'DEMO_BELNERO_DEVOPS'
  AND repository.full_name = 'belnero/belnero-erp-demo'
  AND repository.active = TRUE
ON CONFLICT DO NOTHING;

UPDATE commercial_module
SET features_json =
    '["Repositorios Git privados","Arquivos e historico de commits","Branches e pull requests","Tags e rastreabilidade","Pipelines como codigo","Execucoes e cancelamento de workflows","Agentes de build configuraveis","Origens e destinos de deploy por ambiente","Artefatos de entrega","Integracao nativa com Forgejo Actions"]'::jsonb,
    description = 'Gestao integrada de codigo-fonte, pipelines, agentes e destinos de entrega de software.',
    active = TRUE
WHERE code = 'BELNERO_DEVOPS';
""");
    }
}
