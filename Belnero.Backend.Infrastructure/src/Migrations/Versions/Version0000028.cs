/*
 * Creates the CRM and service-order schema and connects it to the module, menu and permission
 * tables. commercial_contact and commercial_opportunity point at commercial_customer, and
 * commercial_service_order points at a customer, contact, opportunity and financial receivable;
 * every table also carries company_id. The statements run in dependency order. The tables come
 * first, then the 'Comercial' parent menu, then its four children. After those come the module
 * row, the module_menu links, subscriptions and Administrator permissions. A context_version bump
 * for users linked to a company job comes last.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies versions in ascending number and records each one it applies, so under
/// its runner this Up executes once per database, after every lower-numbered version. Most
/// statements still check for existing objects or rows before creating them.
/// </summary>
[Migration(28, "Add commercial CRM and service order module")]
public sealed class Version0000028 : VersionBase
{
    /// <summary>
    /// Customer, opportunity and service order numbers are unique only within a company: two
    /// companies may share a number, but one company repeating it fails with a unique violation.
    /// Deleting a customer sets customer_id to NULL on its contacts and opportunities. That delete
    /// is refused while a service order still references the customer, because that column is ON
    /// DELETE RESTRICT. Deleting a contact, opportunity or receivable only clears the matching
    /// reference on the service order. assigned_to_user_id has no foreign key, and probability and
    /// amounts have no CHECK, so the database accepts any value there.
    /// </summary>
    public override void Up()
    {
        // The parent menu has an empty path and display order 65 and is inserted only when no
        // top-level 'Comercial' exists. The children come from crossing that parent with the four
        // VALUES rows, and each child is skipped if its path already exists anywhere in menu; with
        // no parent row, no children are made. The module upsert overwrites every listed column,
        // so an existing row gets is_core and is_default_enabled reset to false. Links and
        // Administrator permissions find menus by the same parent name and paths.
        Execute.Sql(
            """
            CREATE TABLE IF NOT EXISTS commercial_customer (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                customer_number VARCHAR(60) NOT NULL,
                name VARCHAR(220) NOT NULL,
                legal_name VARCHAR(220),
                customer_type VARCHAR(40) NOT NULL DEFAULT 'Company',
                document VARCHAR(80),
                email VARCHAR(180),
                phone VARCHAR(60),
                website VARCHAR(220),
                segment VARCHAR(100) NOT NULL DEFAULT 'General',
                source VARCHAR(80) NOT NULL DEFAULT 'Manual',
                status VARCHAR(40) NOT NULL DEFAULT 'Active',
                address_line VARCHAR(300),
                city VARCHAR(120),
                state VARCHAR(40),
                zip_code VARCHAR(40),
                country VARCHAR(80),
                notes VARCHAR(3000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT uq_commercial_customer_company_number UNIQUE (company_id, customer_number)
            );

            CREATE TABLE IF NOT EXISTS commercial_contact (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                customer_id BIGINT REFERENCES commercial_customer(id) ON DELETE SET NULL,
                name VARCHAR(180) NOT NULL,
                role_title VARCHAR(140),
                department VARCHAR(120),
                email VARCHAR(180),
                phone VARCHAR(60),
                mobile_phone VARCHAR(60),
                preferred_channel VARCHAR(40) NOT NULL DEFAULT 'Email',
                decision_role VARCHAR(60) NOT NULL DEFAULT 'Influencer',
                status VARCHAR(40) NOT NULL DEFAULT 'Active',
                is_primary BOOLEAN NOT NULL DEFAULT FALSE,
                notes VARCHAR(3000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE TABLE IF NOT EXISTS commercial_opportunity (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                customer_id BIGINT REFERENCES commercial_customer(id) ON DELETE SET NULL,
                contact_id BIGINT REFERENCES commercial_contact(id) ON DELETE SET NULL,
                opportunity_number VARCHAR(60) NOT NULL,
                title VARCHAR(220) NOT NULL,
                stage VARCHAR(60) NOT NULL DEFAULT 'Qualification',
                source VARCHAR(80) NOT NULL DEFAULT 'Manual',
                probability INTEGER NOT NULL DEFAULT 0,
                estimated_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                currency VARCHAR(3) NOT NULL DEFAULT 'BRL',
                expected_close_date TIMESTAMP,
                closed_at TIMESTAMP,
                lost_reason VARCHAR(500),
                description VARCHAR(2000),
                next_step VARCHAR(1000),
                notes VARCHAR(3000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT uq_commercial_opportunity_company_number UNIQUE (company_id, opportunity_number)
            );

            CREATE TABLE IF NOT EXISTS commercial_service_order (
                id BIGSERIAL PRIMARY KEY,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                customer_id BIGINT NOT NULL REFERENCES commercial_customer(id) ON DELETE RESTRICT,
                contact_id BIGINT REFERENCES commercial_contact(id) ON DELETE SET NULL,
                opportunity_id BIGINT REFERENCES commercial_opportunity(id) ON DELETE SET NULL,
                financial_receivable_id BIGINT REFERENCES financial_receivable(id) ON DELETE SET NULL,
                order_number VARCHAR(60) NOT NULL,
                title VARCHAR(220) NOT NULL,
                description VARCHAR(3000),
                service_type VARCHAR(80) NOT NULL DEFAULT 'General',
                priority VARCHAR(40) NOT NULL DEFAULT 'Normal',
                status VARCHAR(40) NOT NULL DEFAULT 'Open',
                requested_at TIMESTAMP NOT NULL DEFAULT NOW(),
                scheduled_at TIMESTAMP,
                due_at TIMESTAMP,
                started_at TIMESTAMP,
                completed_at TIMESTAMP,
                assigned_to_user_id BIGINT,
                location VARCHAR(500),
                estimated_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                actual_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                currency VARCHAR(3) NOT NULL DEFAULT 'BRL',
                generate_receivable BOOLEAN NOT NULL DEFAULT FALSE,
                receivable_due_date TIMESTAMP,
                resolution VARCHAR(3000),
                notes VARCHAR(3000),
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT uq_commercial_service_order_company_number UNIQUE (company_id, order_number)
            );

            CREATE INDEX IF NOT EXISTS ix_commercial_customer_company_name ON commercial_customer(company_id, name);
            CREATE INDEX IF NOT EXISTS ix_commercial_customer_company_status ON commercial_customer(company_id, status);
            CREATE INDEX IF NOT EXISTS ix_commercial_contact_customer_name ON commercial_contact(company_id, customer_id, name);
            CREATE INDEX IF NOT EXISTS ix_commercial_contact_email ON commercial_contact(company_id, email);
            CREATE INDEX IF NOT EXISTS ix_commercial_opportunity_stage_close ON commercial_opportunity(company_id, stage, expected_close_date);
            CREATE INDEX IF NOT EXISTS ix_commercial_service_order_status_due ON commercial_service_order(company_id, status, due_at);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Comercial', '', 'bi bi-briefcase', NULL, 65, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Comercial' AND parent_menu_id IS NULL);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT item.name, item.path, item.icon, parent.id, item.display_order, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            CROSS JOIN (
                VALUES
                    ('Clientes', '/commercial/customers/list', 'bi bi-buildings', 1),
                    ('Contatos', '/commercial/contacts/list', 'bi bi-person-lines-fill', 2),
                    ('Oportunidades', '/commercial/opportunities/list', 'bi bi-kanban', 3),
                    ('Ordens de Servico', '/commercial/service-orders/list', 'bi bi-tools', 4)
            ) AS item(name, path, icon, display_order)
            WHERE parent.name = 'Comercial'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('COMMERCIAL_CRM_SERVICE_ORDERS', 'Comercial CRM e Ordens de Servico', 'Clientes, contatos, oportunidades, pipeline comercial, ordens de servico e faturamento opcional para contas a receber.', 'Comercial', 65, false, false, NOW(), true)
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
                JOIN menu m ON cm.code = 'COMMERCIAL_CRM_SERVICE_ORDERS'
                    AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Comercial') OR
                        m.path IN (
                            '/commercial/customers/list',
                            '/commercial/contacts/list',
                            '/commercial/opportunities/list',
                            '/commercial/service-orders/list'
                        )
                    )
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao Comercial inicial: preserva acesso no ambiente atual.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
              AND cm.code = 'COMMERCIAL_CRM_SERVICE_ORDERS'
            ON CONFLICT (company_id, module_id) DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON (m.parent_menu_id IS NULL AND m.name = 'Comercial')
                OR m.path IN (
                    '/commercial/customers/list',
                    '/commercial/contacts/list',
                    '/commercial/opportunities/list',
                    '/commercial/service-orders/list'
                )
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE "user" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
            """);
    }
}
