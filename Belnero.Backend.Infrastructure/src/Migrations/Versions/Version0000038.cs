/*
 * Up runs one SQL batch that adds per-company repository storage and wires the DevOps module into
 * the menu, module, role and subscription tables. Menus are linked to the module and granted by
 * matching either a top-level menu named 'Repos' or any path under '/devops/repos/'. The module
 * and role rows are upserted, so their catalog fields are reset to these values on every run.
 * Links, subscriptions and grants use ON CONFLICT DO NOTHING and keep rows that already exist. The
 * batch ends by incrementing context_version on active users, counting NULL as 0.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Creates the repository table, the top-level 'Repos' menu and its children, and the
/// BELNERO_DEVOPS module with its profiles. It subscribes every active company to the module and
/// grants menus per profile. Each step is guarded against reruns.
/// </summary>
[Migration(38, "Add Belnero DevOps Repos module and Forgejo repository integration")]
public sealed class Version0000038 : VersionBase
{
    /// <summary>
    /// A repository is unique within a company and provider both by external_id and by owner plus
    /// name, and deleting a company cascades to its repositories. The parent menu has an empty
    /// path, which LIKE '/devops/repos/%' cannot match, hence the separate name test. A child whose
    /// path already exists anywhere is not added again. Each active company gets an 'Active' BRL
    /// subscription unless it already has one for this module. CODE_REVIEWER sees the parent plus
    /// only the commits and pull-requests pages, two of the five children, while six other roles
    /// see all of them.
    /// </summary>
    public override void Up() => Execute.Sql("""
CREATE TABLE IF NOT EXISTS devops_repository (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    provider VARCHAR(40) NOT NULL DEFAULT 'Forgejo',
    external_id BIGINT NOT NULL,
    owner VARCHAR(160) NOT NULL,
    name VARCHAR(160) NOT NULL,
    full_name VARCHAR(340) NOT NULL,
    description VARCHAR(500) NULL,
    default_branch VARCHAR(250) NOT NULL DEFAULT 'main',
    web_url VARCHAR(500) NULL,
    clone_url VARCHAR(500) NULL,
    ssh_url VARCHAR(500) NULL,
    is_private BOOLEAN NOT NULL DEFAULT TRUE,
    last_synchronized_at TIMESTAMPTZ NULL,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_devops_repository_external UNIQUE (company_id, provider, external_id),
    CONSTRAINT uq_devops_repository_name UNIQUE (company_id, provider, owner, name)
);

CREATE INDEX IF NOT EXISTS ix_devops_repository_company_name
    ON devops_repository(company_id, full_name);

INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT 'Repos', '', 'bi bi-git', NULL, 76, EXTRACT(EPOCH FROM NOW())::bigint, TRUE, NOW()
WHERE NOT EXISTS (
    SELECT 1 FROM menu WHERE name = 'Repos' AND parent_menu_id IS NULL
);

INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT item.name, item.path, item.icon, parent.id, item.display_order,
       EXTRACT(EPOCH FROM NOW())::bigint, TRUE, NOW()
FROM menu parent
CROSS JOIN (
    VALUES
        ('Arquivos', '/devops/repos/files', 'bi bi-folder2-open', 1),
        ('Commits', '/devops/repos/commits', 'bi bi-clock-history', 2),
        ('Branches', '/devops/repos/branches', 'bi bi-diagram-2', 3),
        ('Pull Requests', '/devops/repos/pull-requests', 'bi bi-git', 4),
        ('Tags', '/devops/repos/tags', 'bi bi-tag', 5)
) AS item(name, path, icon, display_order)
WHERE parent.name = 'Repos'
  AND parent.parent_menu_id IS NULL
  AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

INSERT INTO commercial_module
    (code, name, description, category, icon, display_order, is_core,
     is_default_enabled, is_public, is_featured, monthly_price, annual_price,
     features_json, register_date, active)
VALUES
    (
        'BELNERO_DEVOPS',
        'Belnero DevOps',
        'Gestao integrada de codigo-fonte, colaboracao e ciclo de entrega de software.',
        'Tecnologia e DevOps',
        'bi bi-infinity',
        76,
        FALSE,
        FALSE,
        TRUE,
        TRUE,
        199.00,
        1990.00,
        '["Repositorios Git privados","Arquivos e historico de commits","Branches e pull requests","Tags e rastreabilidade","Integracao nativa com Forgejo"]'::jsonb,
        NOW(),
        TRUE
    )
ON CONFLICT (code) DO UPDATE SET
    name = EXCLUDED.name,
    description = EXCLUDED.description,
    category = EXCLUDED.category,
    icon = EXCLUDED.icon,
    display_order = EXCLUDED.display_order,
    is_core = EXCLUDED.is_core,
    is_default_enabled = EXCLUDED.is_default_enabled,
    is_public = EXCLUDED.is_public,
    is_featured = EXCLUDED.is_featured,
    monthly_price = EXCLUDED.monthly_price,
    annual_price = EXCLUDED.annual_price,
    features_json = EXCLUDED.features_json,
    active = TRUE;

WITH module_menu AS (
    SELECT module.id AS module_id, menu.id AS menu_id
    FROM commercial_module module
    JOIN menu ON
        (menu.parent_menu_id IS NULL AND menu.name = 'Repos')
        OR menu.path LIKE '/devops/repos/%'
    WHERE module.code = 'BELNERO_DEVOPS'
)
INSERT INTO commercial_module_menu (module_id, menu_id)
SELECT module_id, menu_id FROM module_menu
ON CONFLICT DO NOTHING;

INSERT INTO role (name, code, display_name, description, category, is_system, register_date, active)
VALUES
    ('DevOps Administrator', 'DEVOPS_ADMIN', 'Administrador DevOps', 'Administra provedores Git, repositorios, politicas e permissoes do modulo.', 'Belnero DevOps', TRUE, NOW(), TRUE),
    ('Repository Maintainer', 'REPOSITORY_MAINTAINER', 'Mantenedor de Repositorio', 'Gerencia repositorios, branches, integracoes, merges e tags.', 'Belnero DevOps', TRUE, NOW(), TRUE),
    ('Developer', 'DEVOPS_DEVELOPER', 'Desenvolvedor', 'Consulta codigo, cria commits, branches e pull requests.', 'Belnero DevOps', TRUE, NOW(), TRUE),
    ('Code Reviewer', 'CODE_REVIEWER', 'Revisor de Codigo', 'Revisa commits e pull requests seguindo as politicas definidas.', 'Belnero DevOps', TRUE, NOW(), TRUE),
    ('DevOps Auditor', 'DEVOPS_AUDITOR', 'Auditor DevOps', 'Consulta repositorios e historicos sem permissao de alteracao.', 'Belnero DevOps', TRUE, NOW(), TRUE)
ON CONFLICT (name) DO UPDATE SET
    code = EXCLUDED.code,
    display_name = EXCLUDED.display_name,
    description = EXCLUDED.description,
    category = EXCLUDED.category,
    is_system = TRUE,
    active = TRUE;

INSERT INTO commercial_module_role (module_id, role_id, access_level, is_recommended)
SELECT module.id, role.id, relation.access_level, relation.is_recommended
FROM (
    VALUES
        ('DEVOPS_ADMIN', 'Administrator', TRUE),
        ('REPOSITORY_MAINTAINER', 'Manager', TRUE),
        ('DEVOPS_DEVELOPER', 'Contributor', TRUE),
        ('CODE_REVIEWER', 'Reviewer', FALSE),
        ('DEVOPS_AUDITOR', 'Viewer', FALSE)
) relation(role_code, access_level, is_recommended)
JOIN commercial_module module ON module.code = 'BELNERO_DEVOPS'
JOIN role ON role.code = relation.role_code
ON CONFLICT DO NOTHING;

INSERT INTO company_module_subscription
    (company_id, module_id, status, starts_at, currency, notes, register_date, active)
SELECT company.id, module.id, 'Active', NOW(), 'BRL',
       'Modulo Belnero DevOps habilitado para validacao da primeira versao de Repos.',
       NOW(), TRUE
FROM company
CROSS JOIN commercial_module module
WHERE company.active = TRUE
  AND module.code = 'BELNERO_DEVOPS'
ON CONFLICT (company_id, module_id) DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON
    (menu.parent_menu_id IS NULL AND menu.name = 'Repos')
    OR menu.path LIKE '/devops/repos/%'
WHERE role.code IN (
    'PLATFORM_ADMIN', 'COMPANY_ADMIN', 'DEVOPS_ADMIN',
    'REPOSITORY_MAINTAINER', 'DEVOPS_DEVELOPER', 'DEVOPS_AUDITOR'
)
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON
    (menu.parent_menu_id IS NULL AND menu.name = 'Repos')
    OR menu.path IN ('/devops/repos/commits', '/devops/repos/pull-requests')
WHERE role.code = 'CODE_REVIEWER'
ON CONFLICT DO NOTHING;

UPDATE "user"
SET context_version = COALESCE(context_version, 0) + 1
WHERE active = TRUE;
""");
}
