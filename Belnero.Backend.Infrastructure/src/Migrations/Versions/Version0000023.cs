/*
 * Registers a PDF_EXPORTS commercial module, links it to three list pages and two top-level menus,
 * gives every active company an active subscription to it, and bumps the context version of users
 * who hold a company job. Each insert carries an ON CONFLICT clause.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies this as schema version 23, after 22 and before 24.
/// </summary>
[Migration(23, "Add PDF exports commercial module")]
public sealed class Version0000023 : VersionBase
{
    public override void Up()
    {
        // The statements run in order and depend on it: the module upsert comes first because the
        // menu-link and subscription inserts find the module by its code. On a code clash the
        // upsert rewrites every column but register_date. COALESCE turns a null context_version
        // into 0, so null becomes 1 and 4 becomes 5.
        Execute.Sql(@"
            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('PDF_EXPORTS', 'Exportacao de PDFs', 'Exportacao de holerites, prontuarios, receitas, atestados e documentos operacionais em PDF.', 'Documentos', 70, false, false, NOW(), true)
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
                JOIN menu m ON cm.code = 'PDF_EXPORTS'
                    AND (
                        m.path IN (
                            '/hr/payroll/list',
                            '/healthcare/encounters/list',
                            '/healthcare/templates/list'
                        )
                        OR (m.parent_menu_id IS NULL AND m.name IN ('Departamento Pessoal', 'Saude'))
                    )
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao PDF inicial: preserva acesso no ambiente atual.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
              AND cm.code = 'PDF_EXPORTS'
            ON CONFLICT (company_id, module_id) DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
