/*
 * Creates the schema for fiscal documents and accounting entries: per-company fiscal integration
 * profiles, fiscal documents that may reference a profile, and ledger entries, with indexes for
 * lookup by source, status, access key and competence date. It then registers the FISCAL_DOCUMENTS
 * and ACCOUNTING_CORE commercial modules and builds a Fiscal e Contabil top-level menu with three
 * pages. It links those menus to the modules, subscribes active companies to both, grants the
 * pages to the Administrator role and bumps user context versions. Later statements find rows by
 * code, name or path, so their order matters.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Runs as schema version 26. Deleting a company cascades to its profiles, fiscal documents and
/// ledger entries, while deleting a profile only nulls fiscal_integration_profile_id on the
/// documents that used it. fiscal_document.financial_receivable_id and financial_payable_id, like
/// source_id, are plain BIGINT columns with no foreign key. The database therefore neither checks
/// nor clears them when the referenced row goes away.
/// </summary>
[Migration(26, "Add fiscal and accounting modules")]
public sealed class Version0000026 : VersionBase
{
    /// <summary>
    /// Each ledger entry records one debit account, one credit account and a single amount, so a
    /// posting of 100.00 is one row holding both sides; entry_number is unique only within a
    /// company. Profiles have no unique key, so a company may hold several for the same document
    /// type, provider and environment; ix_fiscal_profile_company_provider only speeds lookups on
    /// those columns. New profiles default to NFSe, NfseNacional, Homologation, PfxFile and
    /// credential_status NotConfigured, and new documents default to NFSe, Outbound, Service and
    /// Draft.
    /// </summary>
    public override void Up()
    {
        // Unlike the upserts for the PDF and finance modules, the conflict branch here leaves
        // is_core and is_default_enabled unchanged, so an existing row keeps its flags. The parent
        // menu uses a NULL path, where Financeiro used an empty string, and each child is inserted
        // only when its path is unused. The CTE links the parent menu to both modules:
        // FISCAL_DOCUMENTS gets three rows and ACCOUNTING_CORE two. Each active company receives
        // two subscriptions, so three companies yield six rows, and the Administrator role gains
        // four menu permissions.
        Execute.Sql(@"
            CREATE TABLE IF NOT EXISTS fiscal_integration_profile (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                name VARCHAR(160) NOT NULL,
                document_type VARCHAR(20) NOT NULL DEFAULT 'NFSe',
                provider VARCHAR(80) NOT NULL DEFAULT 'NfseNacional',
                environment VARCHAR(40) NOT NULL DEFAULT 'Homologation',
                uf VARCHAR(2),
                municipality_code VARCHAR(20),
                issuer_tax_id VARCHAR(40) NOT NULL,
                state_registration VARCHAR(40),
                municipal_registration VARCHAR(40),
                certificate_mode VARCHAR(40) NOT NULL DEFAULT 'PfxFile',
                certificate_reference VARCHAR(500),
                authorization_endpoint VARCHAR(500),
                status_endpoint VARCHAR(500),
                event_endpoint VARCHAR(500),
                distribution_endpoint VARCHAR(500),
                technical_contact_email VARCHAR(180),
                credential_status VARCHAR(40) NOT NULL DEFAULT 'NotConfigured',
                last_health_check_at TIMESTAMP,
                last_status_code VARCHAR(80),
                last_status_message VARCHAR(1000),
                notes VARCHAR(2000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE TABLE IF NOT EXISTS fiscal_document (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                fiscal_integration_profile_id BIGINT REFERENCES fiscal_integration_profile(id) ON DELETE SET NULL,
                document_kind VARCHAR(20) NOT NULL DEFAULT 'NFSe',
                direction VARCHAR(20) NOT NULL DEFAULT 'Outbound',
                operation_type VARCHAR(40) NOT NULL DEFAULT 'Service',
                source_type VARCHAR(80) NOT NULL DEFAULT 'Manual',
                source_id BIGINT,
                financial_receivable_id BIGINT,
                financial_payable_id BIGINT,
                party_name VARCHAR(220) NOT NULL,
                party_document VARCHAR(80),
                party_email VARCHAR(180),
                description VARCHAR(1000) NOT NULL,
                total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                currency VARCHAR(3) NOT NULL DEFAULT 'BRL',
                status VARCHAR(40) NOT NULL DEFAULT 'Draft',
                fiscal_status_code VARCHAR(80),
                fiscal_status_message VARCHAR(1000),
                access_key VARCHAR(80),
                protocol_number VARCHAR(120),
                document_number VARCHAR(80),
                series VARCHAR(20),
                issue_date TIMESTAMP NOT NULL DEFAULT NOW(),
                authorized_at TIMESTAMP,
                canceled_at TIMESTAMP,
                xml_storage_key VARCHAR(500),
                danfe_storage_key VARCHAR(500),
                external_id VARCHAR(160),
                error_message VARCHAR(2000),
                notes VARCHAR(2000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE TABLE IF NOT EXISTS accounting_ledger_entry (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                entry_number VARCHAR(40) NOT NULL,
                source_type VARCHAR(80) NOT NULL DEFAULT 'Manual',
                source_id BIGINT,
                entry_date TIMESTAMP NOT NULL DEFAULT NOW(),
                competence_date TIMESTAMP NOT NULL DEFAULT NOW(),
                description VARCHAR(1000) NOT NULL,
                debit_account VARCHAR(80) NOT NULL,
                credit_account VARCHAR(80) NOT NULL,
                amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                currency VARCHAR(3) NOT NULL DEFAULT 'BRL',
                cost_center VARCHAR(120),
                status VARCHAR(40) NOT NULL DEFAULT 'Draft',
                notes VARCHAR(2000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT uq_accounting_ledger_company_number UNIQUE (company_id, entry_number)
            );

            CREATE INDEX IF NOT EXISTS ix_fiscal_profile_company_provider ON fiscal_integration_profile(company_id, document_type, provider, environment);
            CREATE INDEX IF NOT EXISTS ix_fiscal_document_company_kind_status ON fiscal_document(company_id, document_kind, status);
            CREATE INDEX IF NOT EXISTS ix_fiscal_document_source ON fiscal_document(company_id, source_type, source_id);
            CREATE INDEX IF NOT EXISTS ix_fiscal_document_access_key ON fiscal_document(company_id, access_key);
            CREATE INDEX IF NOT EXISTS ix_accounting_ledger_source ON accounting_ledger_entry(company_id, source_type, source_id);
            CREATE INDEX IF NOT EXISTS ix_accounting_ledger_competence ON accounting_ledger_entry(company_id, competence_date);

            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('FISCAL_DOCUMENTS', 'Fiscal e documentos eletronicos', 'NF-e, NFS-e, eventos fiscais, perfis de integracao, XML, DANFE e retorno de orgaos competentes.', 'Fiscal', 70, false, false, NOW(), true),
                ('ACCOUNTING_CORE', 'Contabilidade', 'Lancamentos contabeis, partidas dobradas, competencia, centro de custo e base para conciliacao fiscal/financeira.', 'Contabil', 80, false, false, NOW(), true)
            ON CONFLICT (code) DO UPDATE SET
                name = EXCLUDED.name,
                description = EXCLUDED.description,
                category = EXCLUDED.category,
                display_order = EXCLUDED.display_order,
                active = EXCLUDED.active;

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Fiscal e Contabil', NULL, 'bi bi-receipt-cutoff', NULL, 70, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Fiscal e Contabil' AND parent_menu_id IS NULL);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Documentos Fiscais', '/fiscal/documents/list', 'bi bi-file-earmark-text', parent.id, 1, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Fiscal e Contabil'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/fiscal/documents/list');

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Perfis de Integracao', '/fiscal/profiles/list', 'bi bi-diagram-3', parent.id, 2, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Fiscal e Contabil'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/fiscal/profiles/list');

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Lancamentos Contabeis', '/accounting/ledger/list', 'bi bi-journal-bookmark', parent.id, 3, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Fiscal e Contabil'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/accounting/ledger/list');

            WITH module_menu AS (
                SELECT cm.id AS module_id, m.id AS menu_id
                FROM commercial_module cm
                JOIN menu m ON
                    (cm.code = 'FISCAL_DOCUMENTS' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Fiscal e Contabil') OR
                        m.path IN ('/fiscal/documents/list', '/fiscal/profiles/list')
                    ))
                    OR (cm.code = 'ACCOUNTING_CORE' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Fiscal e Contabil') OR
                        m.path = '/accounting/ledger/list'
                    ))
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao inicial: modulos fiscal/contabil liberados para ambiente atual.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
              AND cm.code IN ('FISCAL_DOCUMENTS', 'ACCOUNTING_CORE')
            ON CONFLICT (company_id, module_id) DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON
                (m.parent_menu_id IS NULL AND m.name = 'Fiscal e Contabil')
                OR m.path IN ('/fiscal/documents/list', '/fiscal/profiles/list', '/accounting/ledger/list')
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
