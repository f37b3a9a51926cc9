/*
 * Adds a 'Cargos' entry under the top-level 'Recursos Humanos' menu, grants it to the
 * Administrator role in every company and raises context_version for users linked to a company
 * job.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    version: 11L,
    description: "Add human resources jobs menu")]
public sealed class Version0000011 : VersionBase
{
    public override void Up()
    {
        // The insert finds its parent only among top-level menus, so it adds nothing when version
        // 9 has not created one. display_order 2 places it after 'Colaboradores' at 1. Without the
        // menu, the grant join matches nothing and adds no rows, but the context_version increment
        // still runs.
        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Cargos',
                '/hr/jobs/list',
                'bi bi-briefcase',
                parent.id,
                2,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (
                  SELECT 1 FROM menu WHERE path = '/hr/jobs/list'
              );

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/hr/jobs/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (
                SELECT 1
                FROM user_company_job ucj
                WHERE ucj.user_id = u.id
            );
        ");
    }
}
