/*
 * Creates tables for pipeline definitions, release definitions and numbered releases, adds a
 * Releases menu entry with its module, role and company grants, and seeds one demo pipeline with a
 * three-stage release definition. It then refreshes the BELNERO_DEVOPS module text and bumps every
 * active user's context version. Everything runs as one SQL batch, in the order written. Tables
 * come before the seed that fills them, the menu row before the joins that find it by path, and
 * the pipeline insert before the release definition that points at it. Each table and index uses
 * IF NOT EXISTS, and each insert either checks for an existing row or skips conflicts.
 */
using FluentMigrator;
using Belnero.Backend.Infrastructure.FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator orders migrations by this number and runs Up once per database, recording 44 as
/// applied when it completes. The text is only a description.
/// </summary>
[Migration(44, "Add editable pipeline and release definitions with scoped variables")]
public sealed class Version0000044 : VersionBase
{
    /// <summary>
    /// Soft deletion through the active flag drives uniqueness. Both definition indexes are partial
    /// on active = TRUE, so a deactivated definition frees its workflow file name or name for a new
    /// one. Release numbers stay unique per company and definition across all rows, active or not.
    /// Deleting a release definition that still has releases is refused, and deleting a pipeline
    /// definition only nulls the link from release definitions. Deleting a company or repository
    /// cascades to all three tables. The closing user update treats a null context_version as 0,
    /// and the new menu row's context_version is the current Unix time in seconds.
    /// </summary>
    public override void Up()
    {
        // The Releases entry is added only under a top-level menu named Pipelines, and only if its
        // path is absent. Without that parent nothing is inserted, and the three grant inserts
        // that join on the path add nothing. The entry takes display order 2 and moves runs,
        // agents and artifacts to 3, 4 and 5. Company grants go to the Administrator role for each
        // company with an active, Active-status subscription, with DISTINCT folding repeat
        // subscriptions. RETURNING yields only pipeline rows actually inserted. If the demo
        // pipeline is not inserted, the release definition is not seeded either.
        Execute.Sql(@"
CREATE TABLE IF NOT EXISTS devops_pipeline_definition (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    repository_id BIGINT NOT NULL REFERENCES devops_repository(id) ON DELETE CASCADE,
    name VARCHAR(160) NOT NULL,
    workflow_file_name VARCHAR(255) NOT NULL,
    description VARCHAR(1000) NULL,
    default_reference VARCHAR(255) NOT NULL DEFAULT 'master',
    enabled BOOLEAN NOT NULL DEFAULT TRUE,
    variables_json JSONB NOT NULL DEFAULT '[]'::jsonb,
    revision INTEGER NOT NULL DEFAULT 1,
    updated_at TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE UNIQUE INDEX IF NOT EXISTS uq_devops_pipeline_definition_workflow
    ON devops_pipeline_definition(company_id, repository_id, workflow_file_name)
    WHERE active = TRUE;

CREATE TABLE IF NOT EXISTS devops_release_definition (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    repository_id BIGINT NOT NULL REFERENCES devops_repository(id) ON DELETE CASCADE,
    name VARCHAR(160) NOT NULL,
    description VARCHAR(1000) NULL,
    pipeline_definition_id BIGINT NULL REFERENCES devops_pipeline_definition(id) ON DELETE SET NULL,
    workflow_file_name VARCHAR(255) NOT NULL,
    default_reference VARCHAR(255) NOT NULL DEFAULT 'master',
    enabled BOOLEAN NOT NULL DEFAULT TRUE,
    variables_json JSONB NOT NULL DEFAULT '[]'::jsonb,
    stages_json JSONB NOT NULL DEFAULT '[]'::jsonb,
    revision INTEGER NOT NULL DEFAULT 1,
    updated_at TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE UNIQUE INDEX IF NOT EXISTS uq_devops_release_definition_name
    ON devops_release_definition(company_id, repository_id, name)
    WHERE active = TRUE;

CREATE TABLE IF NOT EXISTS devops_release (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    repository_id BIGINT NOT NULL REFERENCES devops_repository(id) ON DELETE CASCADE,
    release_definition_id BIGINT NOT NULL REFERENCES devops_release_definition(id) ON DELETE RESTRICT,
    number INTEGER NOT NULL,
    name VARCHAR(200) NOT NULL,
    description VARCHAR(1000) NULL,
    status VARCHAR(40) NOT NULL DEFAULT 'queued',
    source_reference VARCHAR(255) NOT NULL,
    requested_by_user_id BIGINT NOT NULL REFERENCES ""user""(id) ON DELETE RESTRICT,
    requested_by_name VARCHAR(200) NOT NULL,
    variables_json JSONB NOT NULL DEFAULT '[]'::jsonb,
    stages_json JSONB NOT NULL DEFAULT '[]'::jsonb,
    created_at TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    updated_at TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_devops_release_number
        UNIQUE (company_id, release_definition_id, number)
);

CREATE INDEX IF NOT EXISTS ix_devops_release_repository
    ON devops_release(company_id, repository_id, created_at DESC)
    WHERE active = TRUE;

INSERT INTO menu
    (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT
    'Releases',
    '/devops/pipelines/releases',
    'bi bi-box-arrow-up-right',
    parent.id,
    2,
    EXTRACT(EPOCH FROM NOW())::bigint,
    TRUE,
    NOW()
FROM menu parent
WHERE parent.name = 'Pipelines'
  AND parent.parent_menu_id IS NULL
  AND NOT EXISTS (
      SELECT 1 FROM menu WHERE path = '/devops/pipelines/releases'
  );

UPDATE menu SET display_order = 3 WHERE path = '/devops/pipelines/runs';
UPDATE menu SET display_order = 4 WHERE path = '/devops/pipelines/agents';
UPDATE menu SET display_order = 5 WHERE path = '/devops/pipelines/artifacts';

INSERT INTO commercial_module_menu (module_id, menu_id)
SELECT module.id, menu.id
FROM commercial_module module
JOIN menu ON menu.path = '/devops/pipelines/releases'
WHERE module.code = 'BELNERO_DEVOPS'
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON menu.path = '/devops/pipelines/releases'
WHERE role.code IN (
    'PLATFORM_ADMIN', 'COMPANY_ADMIN', 'DEVOPS_ADMIN',
    'REPOSITORY_MAINTAINER', 'DEVOPS_DEVELOPER',
    'DEVOPS_AUDITOR', 'CODE_REVIEWER', 'DEVOPS_MEMBER'
)
ON CONFLICT DO NOTHING;

INSERT INTO user_menu_role (company_id, menu_id, role_id)
SELECT DISTINCT subscription.company_id, menu.id, role.id
FROM company_module_subscription subscription
JOIN commercial_module module
    ON module.id = subscription.module_id
   AND module.code = 'BELNERO_DEVOPS'
JOIN menu ON menu.path = '/devops/pipelines/releases'
JOIN role ON role.name = 'Administrator'
WHERE subscription.active = TRUE
  AND subscription.status = 'Active'
ON CONFLICT DO NOTHING;

WITH seeded_pipeline AS (
    INSERT INTO devops_pipeline_definition (
        company_id, repository_id, name, workflow_file_name, description,
        default_reference, enabled, variables_json, revision,
        updated_at, register_date, active
    )
    SELECT
        company.id,
        repository.id,
        'Belnero CI/CD',
        'ci-cd.yml',
        'Build, testes e entrega do ERP Belnero.',
        'master',
        TRUE,
        '[
          {""name"":""DOTNET_ENVIRONMENT"",""value"":""Development"",""scope"":""Pipeline"",""isSecret"":false,""allowOverride"":true},
          {""name"":""SYSTEM_DEBUG"",""value"":""false"",""scope"":""Pipeline"",""isSecret"":false,""allowOverride"":true}
        ]'::jsonb,
        1,
        NOW(),
        NOW(),
        TRUE
    FROM company
    JOIN devops_repository repository
        ON repository.company_id = company.id
       AND repository.full_name = 'belnero/belnero-erp-demo'
       AND repository.active = TRUE
    WHERE company.external_reference = 'DEMO_BELNERO_DEVOPS'
    ON CONFLICT DO NOTHING
    RETURNING id, company_id, repository_id
)
INSERT INTO devops_release_definition (
    company_id, repository_id, name, description, pipeline_definition_id,
    workflow_file_name, default_reference, enabled, variables_json,
    stages_json, revision, updated_at, register_date, active
)
SELECT
    pipeline.company_id,
    pipeline.repository_id,
    'Belnero ERP',
    'Promocao controlada pelos ambientes de desenvolvimento, homologacao e producao.',
    pipeline.id,
    'ci-cd.yml',
    'master',
    TRUE,
    '[
      {""name"":""RELEASE_CONFIGURATION"",""value"":""Release"",""scope"":""Release"",""isSecret"":false,""allowOverride"":true}
    ]'::jsonb,
    '[
      {
        ""name"":""Desenvolvimento"",""environment"":""Development"",""order"":1,
        ""deploymentAgentId"":null,""enabled"":true,""requiresApproval"":false,
        ""variables"":[{""name"":""DOTNET_ENVIRONMENT"",""value"":""Development"",""scope"":""Desenvolvimento"",""isSecret"":false,""allowOverride"":false}],
        ""tasks"":[
          {""name"":""Executar workflow"",""type"":""Shell"",""enabled"":true,""order"":1,""inputs"":{""script"":""forgejo-workflow-dispatch""}},
          {""name"":""Validar saude"",""type"":""HealthCheck"",""enabled"":true,""order"":2,""inputs"":{""url"":""https://panel-host.example/api/health""}}
        ]
      },
      {
        ""name"":""Homologacao"",""environment"":""Homologation"",""order"":2,
        ""deploymentAgentId"":null,""enabled"":true,""requiresApproval"":false,
        ""variables"":[{""name"":""DOTNET_ENVIRONMENT"",""value"":""Development"",""scope"":""Homologacao"",""isSecret"":false,""allowOverride"":false}],
        ""tasks"":[{""name"":""Publicar homologacao"",""type"":""DockerCompose"",""enabled"":true,""order"":1,""inputs"":{""composeProject"":""belnero-hml""}}]
      },
      {
        ""name"":""Producao"",""environment"":""Production"",""order"":3,
        ""deploymentAgentId"":null,""enabled"":true,""requiresApproval"":true,
        ""variables"":[{""name"":""DOTNET_ENVIRONMENT"",""value"":""Production"",""scope"":""Producao"",""isSecret"":false,""allowOverride"":false}],
        ""tasks"":[{""name"":""Publicar producao"",""type"":""DockerCompose"",""enabled"":true,""order"":1,""inputs"":{""composeProject"":""belnero-production""}}]
      }
    ]'::jsonb,
    1,
    NOW(),
    NOW(),
    TRUE
FROM seeded_pipeline pipeline
ON CONFLICT DO NOTHING;

UPDATE commercial_module
SET features_json =
    '[""Repositorios Git privados"",""Arquivos e historico de commits"",""Branches e pull requests"",""Pipelines como codigo"",""Definicoes editaveis de pipeline"",""Variaveis protegidas por pipeline e ambiente"",""Releases com estagios, tarefas e aprovacoes"",""Execucoes e artefatos"",""Agentes e destinos de deploy"",""Permissoes por usuario e repositorio"",""Integracao nativa com Forgejo Actions""]'::jsonb,
    description = 'Gestao integrada de codigo, pipelines, releases, entregas e seguranca por repositorio.',
    active = TRUE
WHERE code = 'BELNERO_DEVOPS';

UPDATE ""user""
SET context_version = COALESCE(context_version, 0) + 1
WHERE active = TRUE;");
    }
}
