/*
 * Registers an automations area: a top-level 'Automacoes' menu with one weather child and an
 * AUTOMATION_CORE module linked to both. It also adds an Active BRL subscription for each active
 * company, Administrator access to both menus, and a context_version bump for users with a company
 * job. Each step finds the rows made by earlier steps by name, path or code, so the statement
 * order matters. If the module insert ran after the link insert, the join would find no module and
 * add no links.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies this after all lower versions and records it, so under its runner Up runs
/// a single time per database.
/// </summary>
[Migration(32, "Add automations module menus")]
public sealed class Version0000032 : VersionBase
{
    /// <summary>
    /// The parent menu is inserted only when no top-level 'Automacoes' exists, and its menu
    /// context_version is the current time in whole seconds since the Unix epoch.
    /// </summary>
    public override void Up()
    {
        // The child insert needs the parent row and is skipped when '/automations/weather' is
        // already in menu. The module upsert resets is_core and is_default_enabled to false on an
        // existing row. A company that already has a subscription to this module keeps it
        // unchanged, whatever its status, because of DO NOTHING. Inactive companies get no
        // subscription.
        Execute.Sql(
            """
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Automacoes', '', 'bi bi-robot', NULL, 75, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Automacoes' AND parent_menu_id IS NULL);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT item.name, item.path, item.icon, parent.id, item.display_order, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            CROSS JOIN (
                VALUES
                    ('Temperatura Google', '/automations/weather', 'bi bi-cloud-sun', 1)
            ) AS item(name, path, icon, display_order)
            WHERE parent.name = 'Automacoes'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('AUTOMATION_CORE', 'Automacoes', 'Execucao de automacoes isoladas em containers Selenium com live viewer e retorno de resultado operacional.', 'Automacoes', 75, false, false, NOW(), true)
            ON CONFLICT (code) DO UPDATE SET
                name = EXCLUDED.name,
                description = EXCLUDED.description,
                category = EXCLUDED.category,
                display_order = EXCLUDED.display_order,
                is_core = EXCLUDED.is_core,
                is_default_enabled = EXCLUDED.is_default_enabled,
                active = EXCLUDED.active;

            WITH module_menu AS (
                SELECT cm.id AS module_id, m.id AS menu_id
                FROM commercial_module cm
                JOIN menu m ON cm.code = 'AUTOMATION_CORE'
                    AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Automacoes')
                        OR m.path = '/automations/weather'
                    )
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao Automacoes inicial: preserva acesso no ambiente atual.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
              AND cm.code = 'AUTOMATION_CORE'
            ON CONFLICT (company_id, module_id) DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON (m.parent_menu_id IS NULL AND m.name = 'Automacoes')
                OR m.path = '/automations/weather'
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE "user" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
            """);
    }
}
