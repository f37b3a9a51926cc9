using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Version 31 adds a top-level "Dashboard" menu with one child per area. Each area dashboard is
/// moved from CORE_PLATFORM to the module that owns that area.
/// </summary>
[Migration(31, "Add executive dashboard menus")]
public sealed class Version0000031 : VersionBase
{
    /// <summary>
    /// The UPDATE renames an existing '/dashboard/financial' row before the child insert runs, so
    /// the NOT EXISTS check skips that path. The UPDATE also sets its parent_menu_id, moving it under
    /// the top-level "Dashboard" menu. The DELETE removes the area links from CORE_PLATFORM first, so
    /// having a core-platform subscription alone no longer shows the area dashboards. Only the
    /// top-level "Dashboard" menu and the overview stay linked to CORE_PLATFORM. One dashboard can
    /// belong to several modules; the fiscal and people dashboards each link to three module codes.
    /// A module code with no matching row simply adds no link. Administrators get every dashboard
    /// path, and the context_version bump makes linked users reload their menus.
    /// </summary>
    public override void Up()
    {
        Execute.Sql(
            """
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Dashboard', '', 'bi bi-speedometer2', NULL, 1, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Dashboard' AND parent_menu_id IS NULL);

            UPDATE menu
            SET name = 'Painel Financeiro',
                icon = 'bi bi-cash-coin',
                parent_menu_id = (SELECT id FROM menu WHERE name = 'Dashboard' AND parent_menu_id IS NULL ORDER BY id LIMIT 1),
                display_order = 2,
                context_version = EXTRACT(EPOCH FROM NOW())::bigint,
                active = true
            WHERE path = '/dashboard/financial';

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT item.name, item.path, item.icon, parent.id, item.display_order, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            CROSS JOIN (
                VALUES
                    ('Painel Geral', '/dashboard/overview', 'bi bi-grid-1x2', 1),
                    ('Painel Financeiro', '/dashboard/financial', 'bi bi-cash-coin', 2),
                    ('Painel Comercial', '/dashboard/commercial', 'bi bi-briefcase', 3),
                    ('Painel Saude', '/dashboard/healthcare', 'bi bi-heart-pulse', 4),
                    ('Painel Fiscal', '/dashboard/fiscal', 'bi bi-receipt-cutoff', 5),
                    ('Painel Pessoas', '/dashboard/people', 'bi bi-people', 6)
            ) AS item(name, path, icon, display_order)
            WHERE parent.name = 'Dashboard'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

            DELETE FROM commercial_module_menu cmm
            USING commercial_module cm, menu m
            WHERE cmm.module_id = cm.id
              AND cmm.menu_id = m.id
              AND cm.code = 'CORE_PLATFORM'
              AND m.path IN (
                  '/dashboard/financial',
                  '/dashboard/commercial',
                  '/dashboard/healthcare',
                  '/dashboard/fiscal',
                  '/dashboard/people'
              );

            WITH module_menu AS (
                SELECT cm.id AS module_id, m.id AS menu_id
                FROM commercial_module cm
                JOIN menu m ON
                    (cm.code = 'CORE_PLATFORM' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Dashboard') OR
                        m.path = '/dashboard/overview'
                    ))
                    OR (cm.code = 'FINANCE_CORE' AND m.path = '/dashboard/financial')
                    OR (cm.code = 'COMMERCIAL_CRM_SERVICE_ORDERS' AND m.path = '/dashboard/commercial')
                    OR (cm.code = 'HEALTHCARE_CORE' AND m.path = '/dashboard/healthcare')
                    OR (cm.code IN ('FISCAL_DOCUMENTS', 'ACCOUNTING_CORE', 'SPED_FISCAL_EFD_ICMS_IPI') AND m.path = '/dashboard/fiscal')
                    OR (cm.code IN ('HR_CORE', 'RECRUITMENT', 'TIME_ATTENDANCE') AND m.path = '/dashboard/people')
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON (m.parent_menu_id IS NULL AND m.name = 'Dashboard')
                OR m.path IN (
                    '/dashboard/overview',
                    '/dashboard/financial',
                    '/dashboard/commercial',
                    '/dashboard/healthcare',
                    '/dashboard/fiscal',
                    '/dashboard/people'
                )
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE "user" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
            """);
    }
}
