/*
 * Adds accounts payable alongside receivables: payables with lines and payments, three lookup
 * indexes, and a Contas a Pagar page under the existing Financeiro menu. The page joins the
 * FINANCE_CORE module and the Administrator role's permissions, the module description is
 * rewritten to mention payables, and user context versions are bumped. Nothing here creates the
 * Financeiro parent or the module; if either is absent, the menu insert and module link select no
 * rows and add nothing.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Runs as schema version 25. Payables mirror receivables but add fiscal_document_number,
/// competence_date, cost_center and category. Their payment method defaults to 'Pix' instead of
/// 'Cash'.
/// </summary>
[Migration(25, "Add finance accounts payable")]
public sealed class Version0000025 : VersionBase
{
    /// <summary>
    /// payable_number is unique per company. Deleting a company removes its payables, which in turn
    /// removes their lines and payments through the cascading keys. The company_id columns on lines
    /// and payments carry no foreign key of their own.
    /// </summary>
    public override void Up()
    {
        // The new page takes display_order 3 under Financeiro, and the following update moves
        // Servicos e Precos from 3 to 4, giving the order dashboard 1, receivables 2, payables 3,
        // service items 4. That update matches by path alone, so repeating it changes nothing
        // after the first run. The page insert must precede the module link and the permission
        // grant, which both find it by path. The description change is a plain UPDATE, so it
        // overwrites any edited text each time it runs.
        Execute.Sql(@"
            CREATE TABLE IF NOT EXISTS financial_payable (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                payable_number VARCHAR(40) NOT NULL,
                source_type VARCHAR(80) NOT NULL DEFAULT 'Manual',
                source_id BIGINT,
                vendor_type VARCHAR(60) NOT NULL DEFAULT 'Supplier',
                vendor_id BIGINT,
                vendor_name VARCHAR(220) NOT NULL,
                vendor_document VARCHAR(80),
                fiscal_document_number VARCHAR(120),
                issue_date TIMESTAMP NOT NULL DEFAULT NOW(),
                due_date TIMESTAMP NOT NULL DEFAULT NOW(),
                competence_date TIMESTAMP,
                description VARCHAR(1000) NOT NULL,
                status VARCHAR(40) NOT NULL DEFAULT 'Open',
                currency VARCHAR(3) NOT NULL DEFAULT 'BRL',
                total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                paid_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                balance_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                payment_terms VARCHAR(120),
                cost_center VARCHAR(120),
                category VARCHAR(120),
                notes VARCHAR(2000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT uq_financial_payable_company_number UNIQUE (company_id, payable_number)
            );

            CREATE TABLE IF NOT EXISTS financial_payable_line (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL,
                payable_id BIGINT NOT NULL REFERENCES financial_payable(id) ON DELETE CASCADE,
                description VARCHAR(500) NOT NULL,
                quantity NUMERIC(18,4) NOT NULL DEFAULT 1,
                unit_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                cost_center VARCHAR(120),
                category VARCHAR(120),
                source_type VARCHAR(80),
                source_id BIGINT,
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE TABLE IF NOT EXISTS financial_payable_payment (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL,
                payable_id BIGINT NOT NULL REFERENCES financial_payable(id) ON DELETE CASCADE,
                paid_at TIMESTAMP NOT NULL DEFAULT NOW(),
                amount NUMERIC(18,2) NOT NULL,
                method VARCHAR(60) NOT NULL DEFAULT 'Pix',
                reference VARCHAR(160),
                notes VARCHAR(1000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE INDEX IF NOT EXISTS ix_financial_payable_source ON financial_payable(company_id, source_type, source_id);
            CREATE INDEX IF NOT EXISTS ix_financial_payable_status_due ON financial_payable(company_id, status, due_date);
            CREATE INDEX IF NOT EXISTS ix_financial_payable_payment_payable ON financial_payable_payment(payable_id, paid_at);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Contas a Pagar', '/finance/payables/list', 'bi bi-journal-minus', parent.id, 3, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Financeiro'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = '/finance/payables/list');

            UPDATE menu
            SET display_order = 4
            WHERE path = '/finance/service-items/list';

            WITH module_menu AS (
                SELECT cm.id AS module_id, m.id AS menu_id
                FROM commercial_module cm
                JOIN menu m ON cm.code = 'FINANCE_CORE'
                    AND m.path = '/finance/payables/list'
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON m.path = '/finance/payables/list'
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE commercial_module
            SET description = 'Contas a receber, contas a pagar, servicos precificados, baixas de pagamentos, aging e integracao com modulos operacionais.'
            WHERE code = 'FINANCE_CORE';

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
