/*
 * Splits each release environment into separate frontend and backend deployments. Three deployment
 * agents are registered first for the demo company's repository: two publish the frontend over
 * FTPS and one publishes the homologation backend over SSH. Registering them first lets the stage
 * rebuild that follows look up their ids. Every active release definition then gets four freshly
 * built stages. Each has its own component, variables and tasks, plus the definition's
 * workflow_file_name copied in. Every active release gets four matching stage summaries.
 */
using FluentMigrator;
using Belnero.Backend.Infrastructure.FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// In definitions, array position and order value differ. The array holds homologation frontend,
/// homologation backend, production frontend and production backend, while their order values read
/// 1, 3, 2, 4. Position alone therefore does not give the run order.
/// </summary>
[Migration(47, "Separate frontend and backend deployments in each release environment")]
public sealed class Version0000047 : VersionBase
{
    /// <summary>
    /// The credential column holds a reference name, not a secret value. The production backend
    /// stage looks up an agent named 'belnero-production-runner-01', which this migration does not
    /// create, so its deploymentAgentId stays null unless that agent already exists. Each agent id
    /// is resolved by name within the definition's own company and repository, and the first match
    /// is taken. Order values interleave as 1 homologation frontend, 2 production frontend, 3
    /// homologation backend, 4 production backend, so both frontends come before the backends. This
    /// replaces stages_json wholesale, discarding any edits made after migration 46.
    /// </summary>
    public override void Up()
    {
        // The agent insert cross joins the three configured rows with each active demo repository
        // of the demo company. All agents are enabled, non-ephemeral, of capacity 1 and share one
        // label, and rows hitting a unique conflict are skipped. In releases, frontend stages
        // always restart as pending. Each backend stage takes the status of the first old stage
        // with the same environment and falls back to pending. Example: an old release with a
        // Homologation stage of status S and no Production stage yields homologation backend S,
        // with the production backend and both frontends pending. Only production stages require
        // approval.
        Execute.Sql(@"
INSERT INTO devops_deployment_agent (
    company_id, repository_id, external_runner_id, name, description,
    environment, enabled, ephemeral, capacity, labels,
    source_type, source_host, source_port, source_path,
    deployment_protocol, deployment_host, deployment_port,
    deployment_path, deployment_username, credential_reference,
    health_check_url, updated_at, register_date, active
)
SELECT
    company.id,
    repository.id,
    NULL,
    config.name,
    config.description,
    config.environment,
    TRUE,
    FALSE,
    1,
    'ubuntu-latest',
    'Repository',
    'forgejo',
    3000,
    repository.full_name,
    config.protocol,
    config.host,
    config.port,
    config.path,
    config.username,
    config.credential,
    config.health_check,
    NOW(),
    NOW(),
    TRUE
FROM company
JOIN devops_repository repository
    ON repository.company_id = company.id
   AND repository.active = TRUE
CROSS JOIN (
    VALUES
        (
            'belnero-homologation-frontend-01',
            'Publica o Blazor WebAssembly de homologação por FTPS.',
            'Homologation',
            'FTPS',
            'ftp.panel-host.example',
            21,
            'public_html/painel-hml',
            'ftpuser.panel-host.example',
            'HOSTINGER_HML_FTP_PASSWORD',
            'https://hml.panel-host.example'
        ),
        (
            'belnero-production-frontend-01',
            'Publica o Blazor WebAssembly de produção por FTPS.',
            'Production',
            'FTPS',
            'ftp.panel-host.example',
            21,
            'public_html/painel',
            'ftpuser.panel-host.example',
            'HOSTINGER_FTP_PASSWORD',
            'https://panel-host.example'
        ),
        (
            'belnero-homologation-backend-01',
            'Publica a API de homologação por SSH e Docker Compose.',
            'Homologation',
            'SSH',
            '203.0.113.10',
            22,
            '/home/ubuntu/belnero-homologation',
            'ubuntu',
            'VPS_HML_SSH_KEY',
            'https://api-hml.panel-host.example/health'
        )
) AS config(
    name, description, environment, protocol, host, port, path,
    username, credential, health_check
)
WHERE company.external_reference = 'DEMO_BELNERO_DEVOPS'
  AND repository.full_name = 'belnero/belnero-erp-demo'
ON CONFLICT DO NOTHING;

UPDATE devops_release_definition definition
SET stages_json = jsonb_build_array(
        jsonb_build_object(
            'name', 'Homologação - Frontend',
            'environment', 'Homologation',
            'component', 'Frontend',
            'workflowFileName', definition.workflow_file_name,
            'order', 1,
            'deploymentAgentId', (
                SELECT agent.id
                FROM devops_deployment_agent agent
                WHERE agent.company_id = definition.company_id
                  AND agent.repository_id = definition.repository_id
                  AND agent.name = 'belnero-homologation-frontend-01'
                  AND agent.active = TRUE
                LIMIT 1
            ),
            'enabled', TRUE,
            'requiresApproval', FALSE,
            'variables', jsonb_build_array(
                jsonb_build_object(
                    'name', 'DEPLOY_COMPONENT',
                    'value', 'frontend',
                    'scope', 'Homologação - Frontend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'APP_ENVIRONMENT',
                    'value', 'Homologation',
                    'scope', 'Homologação - Frontend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'FRONTEND_API_BASE_URL',
                    'value', 'https://api-hml.panel-host.example',
                    'scope', 'Homologação - Frontend',
                    'isSecret', FALSE,
                    'allowOverride', TRUE
                )
            ),
            'tasks', jsonb_build_array(
                jsonb_build_object(
                    'name', 'Publicar WASM',
                    'type', 'Shell',
                    'enabled', TRUE,
                    'order', 1,
                    'inputs', jsonb_build_object(
                        'script', 'pwsh ./scripts/Publish-FrontendStatic.ps1 -Environment Homologation'
                    )
                ),
                jsonb_build_object(
                    'name', 'Enviar frontend por FTPS',
                    'type', 'CopyFiles',
                    'enabled', TRUE,
                    'order', 2,
                    'inputs', jsonb_build_object(
                        'source', 'artifacts/frontend-ftp/wwwroot',
                        'target', 'public_html/painel-hml'
                    )
                )
            )
        ),
        jsonb_build_object(
            'name', 'Homologação - Backend',
            'environment', 'Homologation',
            'component', 'Backend',
            'workflowFileName', definition.workflow_file_name,
            'order', 3,
            'deploymentAgentId', (
                SELECT agent.id
                FROM devops_deployment_agent agent
                WHERE agent.company_id = definition.company_id
                  AND agent.repository_id = definition.repository_id
                  AND agent.name = 'belnero-homologation-backend-01'
                  AND agent.active = TRUE
                LIMIT 1
            ),
            'enabled', TRUE,
            'requiresApproval', FALSE,
            'variables', jsonb_build_array(
                jsonb_build_object(
                    'name', 'DEPLOY_COMPONENT',
                    'value', 'backend',
                    'scope', 'Homologação - Backend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'DOTNET_ENVIRONMENT',
                    'value', 'Development',
                    'scope', 'Homologação - Backend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'COMPOSE_PROJECT_NAME',
                    'value', 'belnero-hml',
                    'scope', 'Homologação - Backend',
                    'isSecret', FALSE,
                    'allowOverride', TRUE
                )
            ),
            'tasks', jsonb_build_array(
                jsonb_build_object(
                    'name', 'Publicar API',
                    'type', 'DockerCompose',
                    'enabled', TRUE,
                    'order', 1,
                    'inputs', jsonb_build_object(
                        'composeProject', 'belnero-hml',
                        'composeFile', 'deploy/compose.vps.yml'
                    )
                ),
                jsonb_build_object(
                    'name', 'Validar saúde da API',
                    'type', 'HealthCheck',
                    'enabled', TRUE,
                    'order', 2,
                    'inputs', jsonb_build_object(
                        'url', 'https://api-hml.panel-host.example/health'
                    )
                )
            )
        ),
        jsonb_build_object(
            'name', 'Produção - Frontend',
            'environment', 'Production',
            'component', 'Frontend',
            'workflowFileName', definition.workflow_file_name,
            'order', 2,
            'deploymentAgentId', (
                SELECT agent.id
                FROM devops_deployment_agent agent
                WHERE agent.company_id = definition.company_id
                  AND agent.repository_id = definition.repository_id
                  AND agent.name = 'belnero-production-frontend-01'
                  AND agent.active = TRUE
                LIMIT 1
            ),
            'enabled', TRUE,
            'requiresApproval', TRUE,
            'variables', jsonb_build_array(
                jsonb_build_object(
                    'name', 'DEPLOY_COMPONENT',
                    'value', 'frontend',
                    'scope', 'Produção - Frontend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'APP_ENVIRONMENT',
                    'value', 'Production',
                    'scope', 'Produção - Frontend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'FRONTEND_API_BASE_URL',
                    'value', 'https://panel-host.example/api',
                    'scope', 'Produção - Frontend',
                    'isSecret', FALSE,
                    'allowOverride', TRUE
                )
            ),
            'tasks', jsonb_build_array(
                jsonb_build_object(
                    'name', 'Publicar WASM',
                    'type', 'Shell',
                    'enabled', TRUE,
                    'order', 1,
                    'inputs', jsonb_build_object(
                        'script', 'pwsh ./scripts/Publish-FrontendStatic.ps1 -Environment Production'
                    )
                ),
                jsonb_build_object(
                    'name', 'Enviar frontend por FTPS',
                    'type', 'CopyFiles',
                    'enabled', TRUE,
                    'order', 2,
                    'inputs', jsonb_build_object(
                        'source', 'artifacts/frontend-ftp/wwwroot',
                        'target', 'public_html/painel'
                    )
                )
            )
        ),
        jsonb_build_object(
            'name', 'Produção - Backend',
            'environment', 'Production',
            'component', 'Backend',
            'workflowFileName', definition.workflow_file_name,
            'order', 4,
            'deploymentAgentId', (
                SELECT agent.id
                FROM devops_deployment_agent agent
                WHERE agent.company_id = definition.company_id
                  AND agent.repository_id = definition.repository_id
                  AND agent.name = 'belnero-production-runner-01'
                  AND agent.active = TRUE
                LIMIT 1
            ),
            'enabled', TRUE,
            'requiresApproval', TRUE,
            'variables', jsonb_build_array(
                jsonb_build_object(
                    'name', 'DEPLOY_COMPONENT',
                    'value', 'backend',
                    'scope', 'Produção - Backend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'DOTNET_ENVIRONMENT',
                    'value', 'Production',
                    'scope', 'Produção - Backend',
                    'isSecret', FALSE,
                    'allowOverride', FALSE
                ),
                jsonb_build_object(
                    'name', 'COMPOSE_PROJECT_NAME',
                    'value', 'belnero-production',
                    'scope', 'Produção - Backend',
                    'isSecret', FALSE,
                    'allowOverride', TRUE
                )
            ),
            'tasks', jsonb_build_array(
                jsonb_build_object(
                    'name', 'Publicar API',
                    'type', 'DockerCompose',
                    'enabled', TRUE,
                    'order', 1,
                    'inputs', jsonb_build_object(
                        'composeProject', 'belnero-production',
                        'composeFile', 'deploy/compose.vps.yml'
                    )
                ),
                jsonb_build_object(
                    'name', 'Validar saúde da API',
                    'type', 'HealthCheck',
                    'enabled', TRUE,
                    'order', 2,
                    'inputs', jsonb_build_object(
                        'url', 'https://panel-host.example/api/health'
                    )
                )
            )
        )
    ),
    description =
        'Frontend e Backend promovidos separadamente entre Homologação e Produção.',
    revision = revision + 1,
    updated_at = NOW()
WHERE definition.active = TRUE;

UPDATE devops_release release
SET stages_json = jsonb_build_array(
        jsonb_build_object(
            'name', 'Homologação - Frontend',
            'environment', 'Homologation',
            'component', 'Frontend',
            'status', 'pending',
            'requiresApproval', FALSE
        ),
        jsonb_build_object(
            'name', 'Homologação - Backend',
            'environment', 'Homologation',
            'component', 'Backend',
            'status', COALESCE(
                (
                    SELECT stage ->> 'status'
                    FROM jsonb_array_elements(release.stages_json) stage
                    WHERE stage ->> 'environment' = 'Homologation'
                    LIMIT 1
                ),
                'pending'
            ),
            'requiresApproval', FALSE
        ),
        jsonb_build_object(
            'name', 'Produção - Frontend',
            'environment', 'Production',
            'component', 'Frontend',
            'status', 'pending',
            'requiresApproval', TRUE
        ),
        jsonb_build_object(
            'name', 'Produção - Backend',
            'environment', 'Production',
            'component', 'Backend',
            'status', COALESCE(
                (
                    SELECT stage ->> 'status'
                    FROM jsonb_array_elements(release.stages_json) stage
                    WHERE stage ->> 'environment' = 'Production'
                    LIMIT 1
                ),
                'pending'
            ),
            'requiresApproval', TRUE
        )
    ),
    updated_at = NOW()
WHERE release.active = TRUE;
");
    }
}
