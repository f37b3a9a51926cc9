/*
 * Adds SPED Fiscal EFD ICMS/IPI support to an existing schema in one SQL batch. It puts extra tax
 * columns on fiscal_document, creates a sped_fiscal_batch table for generated files and adds two
 * lookup indexes. It then inserts the module, menu, subscription and permission rows for the
 * feature. Order matters: the module row and the new menu item must exist before the module_menu
 * and permission joins can find them. Most statements check for existing objects or rows, and the
 * last one bumps context_version for users linked to a company job.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies migrations in ascending version number and records each applied version,
/// so this runs after every lower-numbered one; the text is the description stored with that
/// record.
/// </summary>
[Migration(27, "Add SPED Fiscal EFD ICMS IPI support")]
public sealed class Version0000027 : VersionBase
{
    /// <summary>
    /// The five amount and rate columns are NOT NULL DEFAULT 0, so existing fiscal_document rows
    /// read as zero tax instead of NULL. The model, cfop, cst_icms and status code columns stay
    /// NULL until written. IF NOT EXISTS checks only the column name, so a column that already
    /// exists keeps its current type and default.
    /// </summary>
    public override void Up()
    {
        // Deleting a company or an integration profile deletes its sped_fiscal_batch rows, and
        // file_content holds the whole generated file. The module upsert on code refreshes name,
        // description, category, display order and active, but keeps the stored is_core and
        // is_default_enabled. The child menu appears only if a top-level 'Fiscal e Contabil' menu
        // exists. Each active company gets an Active BRL subscription unless it already has one
        // for this module. The last update turns a NULL context_version into 1, and 4 into 5.
        Execute.Sql(
            """
            ALTER TABLE fiscal_document
                ADD COLUMN IF NOT EXISTS fiscal_document_model VARCHAR(10),
                ADD COLUMN IF NOT EXISTS cfop VARCHAR(4),
                ADD COLUMN IF NOT EXISTS cst_icms VARCHAR(3),
                ADD COLUMN IF NOT EXISTS icms_rate NUMERIC(9,4) NOT NULL DEFAULT 0,
                ADD COLUMN IF NOT EXISTS icms_base_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                ADD COLUMN IF NOT EXISTS icms_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                ADD COLUMN IF NOT EXISTS ipi_base_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                ADD COLUMN IF NOT EXISTS ipi_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                ADD COLUMN IF NOT EXISTS sped_fiscal_document_status_code VARCHAR(2);

            CREATE TABLE IF NOT EXISTS sped_fiscal_batch (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                fiscal_integration_profile_id BIGINT NOT NULL REFERENCES fiscal_integration_profile(id) ON DELETE CASCADE,
                period_key VARCHAR(6) NOT NULL,
                period_start TIMESTAMP NOT NULL,
                period_end TIMESTAMP NOT NULL,
                layout_version VARCHAR(20) NOT NULL DEFAULT '020',
                guide_version VARCHAR(20) NOT NULL DEFAULT '3.2.2',
                file_purpose VARCHAR(40) NOT NULL DEFAULT 'Original',
                status VARCHAR(40) NOT NULL DEFAULT 'Generated',
                document_count INTEGER NOT NULL DEFAULT 0,
                record_count INTEGER NOT NULL DEFAULT 0,
                total_document_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                icms_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                ipi_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                file_name VARCHAR(220) NOT NULL,
                file_content TEXT NOT NULL,
                validation_status VARCHAR(40),
                validation_message VARCHAR(2000),
                generated_at TIMESTAMP NOT NULL DEFAULT NOW(),
                downloaded_at TIMESTAMP,
                error_message VARCHAR(2000),
                notes VARCHAR(2000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE INDEX IF NOT EXISTS ix_sped_fiscal_batch_company_period ON sped_fiscal_batch(company_id, period_key);
            CREATE INDEX IF NOT EXISTS ix_fiscal_document_sped_period ON fiscal_document(company_id, issue_date, document_kind, status);

            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('SPED_FISCAL_EFD_ICMS_IPI', 'SPED Fiscal EFD ICMS IPI', 'Geracao e controle de arquivos EFD ICMS/IPI para validacao no PVA SPED Fiscal.', 'Fiscal', 72, false, false, NOW(), true)
            ON CONFLICT (code) DO UPDATE SET
                name = EXCLUDED.name,
                description = EXCLUDED.description,
                category = EXCLUDED.category,
                display_order = EXCLUDED.display_order,
                active = EXCLUDED.active;

            UPDATE commercial_module
            SET description = 'NF-e, NFC-e, NFS-e, SPED Fiscal, eventos fiscais, perfis de integracao, XML, DANFE e retorno de orgaos competentes.'
            WHERE code = 'FISCAL_DOCUMENTS';

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'SPED Fiscal', '/fiscal/sped/list', 'bi bi-filetype-txt', parent.id, 4, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Fiscal e Contabil'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/fiscal/sped/list');

            WITH module_menu AS (
                SELECT cm.id AS module_id, m.id AS menu_id
                FROM commercial_module cm
                JOIN menu m ON
                    cm.code = 'SPED_FISCAL_EFD_ICMS_IPI'
                    AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Fiscal e Contabil') OR
                        m.path = '/fiscal/sped/list'
                    )
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao inicial: SPED Fiscal liberado para ambiente atual.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
              AND cm.code = 'SPED_FISCAL_EFD_ICMS_IPI'
            ON CONFLICT (company_id, module_id) DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON
                (m.parent_menu_id IS NULL AND m.name = 'Fiscal e Contabil')
                OR m.path = '/fiscal/sped/list'
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE "user" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
            """);
    }
}
