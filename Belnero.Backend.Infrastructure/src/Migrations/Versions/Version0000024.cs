/*
 * Creates the receivables schema: a per-company catalog of priced service items, receivables with
 * their lines and payments, and four billing columns on healthcare_appointment. It then adds a
 * top-level Financeiro menu with three child pages and registers the FINANCE_CORE commercial
 * module, linking it to those menus. It subscribes every active company, seeds three zero-priced
 * service items per active company, grants the menus to the role named Administrator and bumps
 * user context versions. Later steps look rows up by menu name, path or module code, so they rely
 * on the earlier inserts in the same script having run.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Runs as schema version 24. Deleting a company cascades to its service items and receivables, and
/// deleting a receivable cascades in turn to its lines and payments. Deleting a service item only
/// clears service_item_id on the lines that used it.
/// </summary>
[Migration(24, "Add finance receivables module")]
public sealed class Version0000024 : VersionBase
{
    /// <summary>
    /// Amounts are NUMERIC(18,2) and line quantity NUMERIC(18,4), so 1.5 units at 100.00 are stored
    /// as 1.5000 and 100.00. Nothing in this schema derives a line total from quantity times
    /// unit_amount, or balance_amount from total_amount minus paid_amount; each is its own column
    /// defaulting to 0. receivable_number is unique only within a company, so two companies may
    /// both hold the same number. Existing appointments get generate_receivable false, while
    /// service_amount, receivable_due_date and financial_receivable_id stay null, the last with no
    /// foreign key to financial_receivable.
    /// </summary>
    public override void Up()
    {
        // The Financeiro parent is inserted only if no top-level menu of that name exists, and
        // each child only if no menu has its path, so a rerun adds no menus. context_version on
        // new menus is the current Unix time rounded to seconds. Children find their parent by
        // name, so the parent insert must precede them. Seeding crosses active companies with
        // three items priced 0.00: three active companies yield nine items and three
        // subscriptions. Existing company-code pairs are skipped, so prices set later survive a
        // rerun.
        Execute.Sql(@"
            CREATE TABLE IF NOT EXISTS financial_service_item (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                code VARCHAR(80) NOT NULL,
                name VARCHAR(180) NOT NULL,
                category VARCHAR(80) NOT NULL DEFAULT 'Service',
                item_type VARCHAR(40) NOT NULL DEFAULT 'Service',
                description VARCHAR(1000),
                unit_price NUMERIC(18,2) NOT NULL DEFAULT 0,
                currency VARCHAR(3) NOT NULL DEFAULT 'BRL',
                auto_generate_receivable BOOLEAN NOT NULL DEFAULT TRUE,
                display_order INTEGER NOT NULL DEFAULT 0,
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT uq_financial_service_item_company_code UNIQUE (company_id, code)
            );

            CREATE TABLE IF NOT EXISTS financial_receivable (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                receivable_number VARCHAR(40) NOT NULL,
                source_type VARCHAR(80) NOT NULL DEFAULT 'Manual',
                source_id BIGINT,
                customer_type VARCHAR(60) NOT NULL DEFAULT 'Customer',
                customer_id BIGINT,
                customer_name VARCHAR(220) NOT NULL,
                customer_document VARCHAR(80),
                issue_date TIMESTAMP NOT NULL DEFAULT NOW(),
                due_date TIMESTAMP NOT NULL DEFAULT NOW(),
                description VARCHAR(1000) NOT NULL,
                status VARCHAR(40) NOT NULL DEFAULT 'Open',
                currency VARCHAR(3) NOT NULL DEFAULT 'BRL',
                total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                paid_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                balance_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                payment_terms VARCHAR(120),
                notes VARCHAR(2000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT uq_financial_receivable_company_number UNIQUE (company_id, receivable_number)
            );

            CREATE TABLE IF NOT EXISTS financial_receivable_line (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL,
                receivable_id BIGINT NOT NULL REFERENCES financial_receivable(id) ON DELETE CASCADE,
                service_item_id BIGINT REFERENCES financial_service_item(id) ON DELETE SET NULL,
                description VARCHAR(500) NOT NULL,
                quantity NUMERIC(18,4) NOT NULL DEFAULT 1,
                unit_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                source_type VARCHAR(80),
                source_id BIGINT,
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE TABLE IF NOT EXISTS financial_payment (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL,
                receivable_id BIGINT NOT NULL REFERENCES financial_receivable(id) ON DELETE CASCADE,
                paid_at TIMESTAMP NOT NULL DEFAULT NOW(),
                amount NUMERIC(18,2) NOT NULL,
                method VARCHAR(60) NOT NULL DEFAULT 'Cash',
                reference VARCHAR(160),
                notes VARCHAR(1000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE INDEX IF NOT EXISTS ix_financial_receivable_source ON financial_receivable(company_id, source_type, source_id);
            CREATE INDEX IF NOT EXISTS ix_financial_receivable_status_due ON financial_receivable(company_id, status, due_date);
            CREATE INDEX IF NOT EXISTS ix_financial_payment_receivable ON financial_payment(receivable_id, paid_at);

            ALTER TABLE healthcare_appointment ADD COLUMN IF NOT EXISTS service_amount NUMERIC(18,2);
            ALTER TABLE healthcare_appointment ADD COLUMN IF NOT EXISTS generate_receivable BOOLEAN NOT NULL DEFAULT FALSE;
            ALTER TABLE healthcare_appointment ADD COLUMN IF NOT EXISTS receivable_due_date TIMESTAMP;
            ALTER TABLE healthcare_appointment ADD COLUMN IF NOT EXISTS financial_receivable_id BIGINT;

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Financeiro', '', 'bi bi-cash-coin', NULL, 70, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Financeiro' AND parent_menu_id IS NULL);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT item.name, item.path, item.icon, parent.id, item.display_order, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            CROSS JOIN (
                VALUES
                    ('Dashboard Financeiro', '/finance/dashboard', 'bi bi-speedometer2', 1),
                    ('Contas a Receber', '/finance/receivables/list', 'bi bi-receipt', 2),
                    ('Servicos e Precos', '/finance/service-items/list', 'bi bi-tags', 3)
            ) AS item(name, path, icon, display_order)
            WHERE parent.name = 'Financeiro'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('FINANCE_CORE', 'Financeiro', 'Contas a receber, servicos precificados, baixa de pagamentos, aging e integracao com modulos operacionais.', 'Financeiro', 80, false, false, NOW(), true)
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
                JOIN menu m ON cm.code = 'FINANCE_CORE'
                    AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Financeiro')
                        OR m.path IN ('/finance/dashboard', '/finance/receivables/list', '/finance/service-items/list')
                    )
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao Financeiro inicial: preserva acesso no ambiente atual.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
              AND cm.code = 'FINANCE_CORE'
            ON CONFLICT (company_id, module_id) DO NOTHING;

            INSERT INTO financial_service_item
                (company_id, code, name, category, item_type, description, unit_price, currency, auto_generate_receivable, display_order, register_date, active)
            SELECT c.id, seed.code, seed.name, seed.category, seed.item_type, seed.description, seed.unit_price, 'BRL', true, seed.display_order, NOW(), true
            FROM company c
            CROSS JOIN (
                VALUES
                    ('CONSULTA_MEDICA', 'Consulta medica', 'Saude', 'Service', 'Consulta particular/clinica com geracao de contas a receber.', 0.00, 1),
                    ('RETORNO_MEDICO', 'Retorno medico', 'Saude', 'Service', 'Retorno medico com valor configuravel por empresa.', 0.00, 2),
                    ('SERVICO_MANUAL', 'Servico manual', 'Geral', 'Service', 'Servico avulso para faturamento manual.', 0.00, 50)
            ) AS seed(code, name, category, item_type, description, unit_price, display_order)
            WHERE c.active = true
            ON CONFLICT (company_id, code) DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON (m.parent_menu_id IS NULL AND m.name = 'Financeiro')
                OR m.path IN ('/finance/dashboard', '/finance/receivables/list', '/finance/service-items/list')
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
