/*
 * Creates a top-level 'Recursos Humanos' menu with a 'Colaboradores' child and grants both to the
 * Administrator role in every company. It then raises context_version for users linked to a
 * company job. The statements run in order in one batch, so the child insert finds the parent that
 * the first insert just created.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    version: 9L,
    description: "Add human resources menu")]
public sealed class Version0000009 : VersionBase
{
    public override void Up()
    {
        // The top-level insert has no FROM clause, so it adds exactly one row unless a top-level
        // menu with that name exists. The child insert is guarded on its path and adds nothing if
        // no top-level parent is found. The grant joins on name OR path, so any menu named
        // 'Recursos Humanos', at any level, is also granted. For example, 3 companies and 2
        // matching menus give 6 rows. The final update adds one to context_version, with NULL
        // counted as 0.
        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Recursos Humanos',
                '',
                'bi bi-person-vcard',
                NULL,
                4,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            WHERE NOT EXISTS (
                SELECT 1 FROM menu WHERE name = 'Recursos Humanos' AND parent_menu_id IS NULL
            );

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Colaboradores',
                '/hr/employees/list',
                'bi bi-people',
                parent.id,
                1,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (
                  SELECT 1 FROM menu WHERE path = '/hr/employees/list'
              );

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.name = 'Recursos Humanos' OR m.path = '/hr/employees/list'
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
