/*
 * Creates the per-user, per-repository DevOps permission table and adds a member role plus an
 * administration page for managing those permissions. It wires the page and role into the DevOps
 * module and the role menu grants, and seeds full rights for the demonstration administrator on
 * the active repositories of the DevOps demo company. Order matters: the menu row must exist
 * before the module and role statements can join on its path, and the role must exist before it is
 * linked to the module. The script ends by replacing the module's feature list and bumping
 * context_version for every active user.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Unlike the partial indexes, the unique constraint on (company_id, repository_id, user_id) also
/// covers inactive rows. A user therefore holds at most one row per repository, and the seed's
/// upsert reactivates a disabled row instead of adding another. The column defaults describe a
/// reader: can_view is TRUE and every other flag is FALSE.
/// </summary>
[Migration(43, "Add professional per-repository DevOps permissions in global administration")]
public sealed class Version0000043 : VersionBase
{
    /// <summary>
    /// The role upsert is keyed on name, so an existing DevOps Member row has its code, display
    /// name, description and category overwritten, and is forced to system and active. If no root
    /// Administrar menu exists, the page is not created, and the statements that join on its path
    /// match nothing.
    /// </summary>
    public override void Up()
    {
        // DEVOPS_MEMBER is granted the Repos and Pipelines roots, every page under /devops/repos/,
        // and /devops/pipelines with everything under it. The three admin role codes get the
        // Administrar root and the new page. The seed gives the administrator all ten flags on
        // each active repository of the DevOps demo company. On conflict it resets every flag to
        // TRUE, so a rerun undoes any manual restriction on that row.
        Execute.Sql("""
CREATE TABLE IF NOT EXISTS devops_repository_access (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    repository_id BIGINT NOT NULL REFERENCES devops_repository(id) ON DELETE CASCADE,
    user_id BIGINT NOT NULL REFERENCES "user"(id) ON DELETE CASCADE,
    access_profile VARCHAR(40) NOT NULL DEFAULT 'Reader',
    can_view BOOLEAN NOT NULL DEFAULT TRUE,
    can_contribute BOOLEAN NOT NULL DEFAULT FALSE,
    can_create_branch BOOLEAN NOT NULL DEFAULT FALSE,
    can_create_pull_request BOOLEAN NOT NULL DEFAULT FALSE,
    can_approve_pull_request BOOLEAN NOT NULL DEFAULT FALSE,
    can_manage_repository BOOLEAN NOT NULL DEFAULT FALSE,
    can_view_pipelines BOOLEAN NOT NULL DEFAULT FALSE,
    can_run_pipeline BOOLEAN NOT NULL DEFAULT FALSE,
    can_deploy BOOLEAN NOT NULL DEFAULT FALSE,
    can_manage_agents BOOLEAN NOT NULL DEFAULT FALSE,
    updated_at TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_devops_repository_access
        UNIQUE (company_id, repository_id, user_id)
);

CREATE INDEX IF NOT EXISTS ix_devops_repository_access_user
    ON devops_repository_access(company_id, user_id)
    WHERE active = TRUE;

CREATE INDEX IF NOT EXISTS ix_devops_repository_access_repository
    ON devops_repository_access(company_id, repository_id)
    WHERE active = TRUE;

INSERT INTO role
    (name, code, display_name, description, category, is_system, register_date, active)
VALUES
    (
        'DevOps Member',
        'DEVOPS_MEMBER',
        'Membro DevOps',
        'Libera a navegacao do modulo; cada operacao depende da permissao do repositorio.',
        'Belnero DevOps',
        TRUE,
        NOW(),
        TRUE
    )
ON CONFLICT (name) DO UPDATE SET
    code = EXCLUDED.code,
    display_name = EXCLUDED.display_name,
    description = EXCLUDED.description,
    category = EXCLUDED.category,
    is_system = TRUE,
    active = TRUE;

INSERT INTO menu
    (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT
    'Acessos DevOps',
    '/admin/devops-access',
    'bi bi-shield-lock',
    parent.id,
    70,
    EXTRACT(EPOCH FROM NOW())::bigint,
    TRUE,
    NOW()
FROM menu parent
WHERE parent.name = 'Administrar'
  AND parent.parent_menu_id IS NULL
  AND NOT EXISTS (
      SELECT 1 FROM menu WHERE path = '/admin/devops-access'
  );

INSERT INTO commercial_module_menu (module_id, menu_id)
SELECT module.id, menu.id
FROM commercial_module module
JOIN menu ON menu.path = '/admin/devops-access'
WHERE module.code = 'BELNERO_DEVOPS'
ON CONFLICT DO NOTHING;

INSERT INTO commercial_module_role
    (module_id, role_id, access_level, is_recommended)
SELECT module.id, role.id, 'Member', TRUE
FROM commercial_module module
JOIN role ON role.code = 'DEVOPS_MEMBER'
WHERE module.code = 'BELNERO_DEVOPS'
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON
    (menu.parent_menu_id IS NULL AND menu.name = 'Administrar')
    OR menu.path = '/admin/devops-access'
WHERE role.code IN ('PLATFORM_ADMIN', 'COMPANY_ADMIN', 'DEVOPS_ADMIN')
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON
    (menu.parent_menu_id IS NULL AND menu.name IN ('Repos', 'Pipelines'))
    OR menu.path LIKE '/devops/repos/%'
    OR menu.path = '/devops/pipelines'
    OR menu.path LIKE '/devops/pipelines/%'
WHERE role.code = 'DEVOPS_MEMBER'
ON CONFLICT DO NOTHING;

INSERT INTO devops_repository_access (
    company_id,
    repository_id,
    user_id,
    access_profile,
    can_view,
    can_contribute,
    can_create_branch,
    can_create_pull_request,
    can_approve_pull_request,
    can_manage_repository,
    can_view_pipelines,
    can_run_pipeline,
    can_deploy,
    can_manage_agents,
    updated_at,
    register_date,
    active
)
SELECT
    company.id,
    repository.id,
    administrator.id,
    'RepositoryAdministrator',
    TRUE,
    TRUE,
    TRUE,
    TRUE,
    TRUE,
    TRUE,
    TRUE,
    TRUE,
    TRUE,
    TRUE,
    NOW(),
    NOW(),
    TRUE
FROM company
JOIN devops_repository repository
    ON repository.company_id = company.id
   AND repository.active = TRUE
JOIN "user" administrator
    ON administrator.email = 'admin@demo-erp.example'
WHERE company.external_reference = 'DEMO_BELNERO_DEVOPS'
ON CONFLICT (company_id, repository_id, user_id) DO UPDATE SET
    access_profile = 'RepositoryAdministrator',
    can_view = TRUE,
    can_contribute = TRUE,
    can_create_branch = TRUE,
    can_create_pull_request = TRUE,
    can_approve_pull_request = TRUE,
    can_manage_repository = TRUE,
    can_view_pipelines = TRUE,
    can_run_pipeline = TRUE,
    can_deploy = TRUE,
    can_manage_agents = TRUE,
    updated_at = NOW(),
    active = TRUE;

UPDATE commercial_module
SET features_json =
    '["Repositorios Git privados","Arquivos e historico de commits","Branches e pull requests","Pipelines como codigo","Execucoes e artefatos","Agentes e destinos de deploy","Permissoes por usuario e repositorio","Perfis de acesso e segregacao de deploy","Integracao nativa com Forgejo Actions"]'::jsonb,
    description = 'Gestao integrada de codigo, pipelines, entregas e seguranca por repositorio.',
    active = TRUE
WHERE code = 'BELNERO_DEVOPS';

UPDATE "user"
SET context_version = COALESCE(context_version, 0) + 1
WHERE active = TRUE;
""");
    }
}
