/*
 * Adds a root Pipelines menu with four child pages, attaches them to the DevOps commercial module,
 * grants them to a set of roles, and gives the Administrator role those menus in each company with
 * an active DevOps subscription. It then bumps context_version for all active users. The root must
 * be inserted first, because the child insert finds its parent by name and the later grants only
 * match menus that exist by then. Each insert is guarded by NOT EXISTS or ON CONFLICT DO NOTHING,
 * so a rerun adds nothing twice.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(41, "Add Forgejo Actions pipelines menus and role permissions")]
public sealed class Version0000041 : VersionBase
{
    public override void Up()
    {
        // Menu context_version is set to the current Unix time in whole seconds. Children are
        // skipped per path, not per name. The module and role joins match any menu whose path
        // falls under /devops/pipelines/, so other menus under that prefix are linked too.
        // CODE_REVIEWER receives only the root plus the runs and artifacts pages. The
        // features_json assignment replaces the whole list rather than appending to it.
        Execute.Sql("""
INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT 'Pipelines', '', 'bi bi-rocket-takeoff', NULL, 77,
       EXTRACT(EPOCH FROM NOW())::bigint, TRUE, NOW()
WHERE NOT EXISTS (
    SELECT 1 FROM menu WHERE name = 'Pipelines' AND parent_menu_id IS NULL
);

INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT item.name, item.path, item.icon, parent.id, item.display_order,
       EXTRACT(EPOCH FROM NOW())::bigint, TRUE, NOW()
FROM menu parent
CROSS JOIN (
    VALUES
        ('Pipelines', '/devops/pipelines', 'bi bi-diagram-3', 1),
        ('Execuções', '/devops/pipelines/runs', 'bi bi-play-circle', 2),
        ('Agentes', '/devops/pipelines/agents', 'bi bi-hdd-stack', 3),
        ('Artefatos', '/devops/pipelines/artifacts', 'bi bi-box-seam', 4)
) AS item(name, path, icon, display_order)
WHERE parent.name = 'Pipelines'
  AND parent.parent_menu_id IS NULL
  AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

UPDATE commercial_module
SET features_json =
    '["Repositorios Git privados","Arquivos e historico de commits","Branches e pull requests","Tags e rastreabilidade","Pipelines como codigo","Execucoes e cancelamento de workflows","Agentes de build","Artefatos de entrega","Integracao nativa com Forgejo Actions"]'::jsonb,
    description = 'Gestao integrada de codigo-fonte, colaboracao, automacao e ciclo de entrega de software.',
    active = TRUE
WHERE code = 'BELNERO_DEVOPS';

INSERT INTO commercial_module_menu (module_id, menu_id)
SELECT module.id, menu.id
FROM commercial_module module
JOIN menu ON
    (menu.parent_menu_id IS NULL AND menu.name = 'Pipelines')
    OR menu.path = '/devops/pipelines'
    OR menu.path LIKE '/devops/pipelines/%'
WHERE module.code = 'BELNERO_DEVOPS'
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON
    (menu.parent_menu_id IS NULL AND menu.name = 'Pipelines')
    OR menu.path = '/devops/pipelines'
    OR menu.path LIKE '/devops/pipelines/%'
WHERE role.code IN (
    'PLATFORM_ADMIN', 'COMPANY_ADMIN', 'DEVOPS_ADMIN',
    'REPOSITORY_MAINTAINER', 'DEVOPS_DEVELOPER', 'DEVOPS_AUDITOR'
)
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON
    (menu.parent_menu_id IS NULL AND menu.name = 'Pipelines')
    OR menu.path IN ('/devops/pipelines/runs', '/devops/pipelines/artifacts')
WHERE role.code = 'CODE_REVIEWER'
ON CONFLICT DO NOTHING;

INSERT INTO user_menu_role (company_id, menu_id, role_id)
SELECT DISTINCT subscription.company_id, module_menu.menu_id, role.id
FROM company_module_subscription subscription
JOIN commercial_module module
    ON module.id = subscription.module_id
   AND module.code = 'BELNERO_DEVOPS'
JOIN commercial_module_menu module_menu ON module_menu.module_id = module.id
JOIN role ON role.name = 'Administrator'
WHERE subscription.active = TRUE
  AND subscription.status = 'Active'
  AND (
      module_menu.menu_id IN (
          SELECT id FROM menu
          WHERE (parent_menu_id IS NULL AND name = 'Pipelines')
             OR path = '/devops/pipelines'
             OR path LIKE '/devops/pipelines/%'
      )
  )
ON CONFLICT DO NOTHING;

UPDATE "user"
SET context_version = COALESCE(context_version, 0) + 1
WHERE active = TRUE;
""");
    }
}
