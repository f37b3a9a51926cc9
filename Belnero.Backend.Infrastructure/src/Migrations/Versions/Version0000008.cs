/*
 * Adds nullable external-reference and subscription columns to company and indexes the external
 * reference. Then, in one SQL batch, it adds an 'Empresas' entry under the 'Administrar' menu and
 * grants that entry to the Administrator role in every company. Finally it raises context_version
 * for users linked to a company job. Schema steps are guarded by existence checks, and the inserts
 * by NOT EXISTS or ON CONFLICT DO NOTHING.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    version: 8L,
    description: "Add company management metadata and menu")]
public sealed class Version0000008 : VersionBase
{
    public override void Up()
    {
        // Lengths differ per column: 120 for the reference and provider id, 50 for status and 80
        // for provider.
        if (!Schema.Table("company").Column("external_reference").Exists())
        {
            Alter.Table("company")
                .AddColumn("external_reference").AsString(120).Nullable();
        }

        if (!Schema.Table("company").Column("subscription_status").Exists())
        {
            Alter.Table("company")
                .AddColumn("subscription_status").AsString(50).Nullable();
        }

        if (!Schema.Table("company").Column("subscription_provider").Exists())
        {
            Alter.Table("company")
                .AddColumn("subscription_provider").AsString(80).Nullable();
        }

        if (!Schema.Table("company").Column("subscription_provider_id").Exists())
        {
            Alter.Table("company")
                .AddColumn("subscription_provider_id").AsString(120).Nullable();
        }

        // The index is not unique, so several companies may share one external_reference.
        if (!Schema.Table("company").Index("ix_company_external_reference").Exists())
        {
            Create.Index("ix_company_external_reference")
                .OnTable("company")
                .OnColumn("external_reference").Ascending();
        }

        // The menu insert yields one row per menu named 'Administrar'; with none it adds nothing.
        // display_order is fixed at 3 rather than computed from siblings, and context_version
        // starts at the current Unix time in seconds. The grant is a cross product: 4 companies, 1
        // menu and 1 Administrator role give 4 rows. The user update adds one to context_version,
        // treating NULL as 0, so 4 becomes 5 and NULL becomes 1.
        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Empresas',
                '/admin/companies/list',
                'bi bi-buildings',
                parent.id,
                3,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            FROM menu parent
            WHERE parent.name = 'Administrar'
              AND NOT EXISTS (
                  SELECT 1 FROM menu WHERE path = '/admin/companies/list'
              );

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/admin/companies/list'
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
