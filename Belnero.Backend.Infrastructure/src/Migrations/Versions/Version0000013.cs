/*
 * Migration 13 creates the employee_document table, which holds per-employee document metadata,
 * optional stored-file details and issue and expiration dates, along with its foreign keys and two
 * indexes. It then adds a 'Documentos' menu entry under the HR menu, grants it to Administrator in
 * every company, and bumps context_version for users who have a company job. The table block and
 * both inserts skip work that is already done, while the final update increments again on every
 * run.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Agrega documentos/certificaciones laborales para seguimiento de vencimientos.
/// </summary>
[Migration(13, "Add employee documents")]
public sealed class Version0000013 : VersionBase
{
    public override void Up()
    {
        // An existing table also skips the foreign keys and both indexes; the SQL after this block
        // runs either way.
        if (!Schema.Table("employee_document").Exists())
        {
            // file_name, storage_key, content_type and file_size are all nullable, so a record can
            // be stored with no file. issue_date and expiration_date are optional, so documents
            // without a term fit. status defaults to Pending, is_required defaults to false, and
            // register_date defaults to the current UTC time.
            Create.Table("employee_document")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("category").AsString(80).NotNullable()
                .WithColumn("title").AsString(180).NotNullable()
                .WithColumn("file_name").AsString(255).Nullable()
                .WithColumn("storage_key").AsString(500).Nullable()
                .WithColumn("content_type").AsString(120).Nullable()
                .WithColumn("file_size").AsInt64().Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("issue_date").AsDateTime().Nullable()
                .WithColumn("expiration_date").AsDateTime().Nullable()
                .WithColumn("is_required").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("reviewed_by_user_id").AsInt64().Nullable()
                .WithColumn("reviewed_at").AsDateTime().Nullable()
                .WithColumn("review_comment").AsString(1000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Deleting a company deletes its documents.
            Create.ForeignKey("fk_employee_document_company")
                .FromTable("employee_document").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(System.Data.Rule.Cascade);

            // Deleting a user deletes the documents that user owns.
            Create.ForeignKey("fk_employee_document_user")
                .FromTable("employee_document").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(System.Data.Rule.Cascade);

            // The reviewer link has no delete rule, so the database default applies rather than a
            // cascade that would drop documents the user reviewed.
            Create.ForeignKey("fk_employee_document_reviewer")
                .FromTable("employee_document").ForeignColumn("reviewed_by_user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(System.Data.Rule.None);

            // Serves lookups of one employee's documents within a company, optionally narrowed to
            // a category.
            Create.Index("ix_employee_document_company_user_category")
                .OnTable("employee_document")
                .OnColumn("company_id").Ascending()
                .OnColumn("user_id").Ascending()
                .OnColumn("category").Ascending();

            // Lets expiration checks for one company read documents in expiration_date order.
            Create.Index("ix_employee_document_company_expiration")
                .OnTable("employee_document")
                .OnColumn("company_id").Ascending()
                .OnColumn("expiration_date").Ascending();
        }

        // This follows the same pattern as the leave menu, using display_order 4 and its own path.
        // With no top-level 'Recursos Humanos' row, no menu is added, and the grant then matches
        // nothing unless the path already existed. context_version is set to the current epoch
        // seconds. Conflicting grant rows are skipped, so reruns leave existing grants as they
        // are. The user update adds one each run, with null counted as 0, and user is quoted
        // because it is reserved in PostgreSQL.
        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Documentos',
                '/hr/documents/list',
                'bi bi-folder-check',
                parent.id,
                4,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (
                  SELECT 1 FROM menu WHERE path = '/hr/documents/list'
              );

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/hr/documents/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (
                SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id
            );
        ");
    }
}
