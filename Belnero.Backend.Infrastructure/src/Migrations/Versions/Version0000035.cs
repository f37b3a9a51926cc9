/*
 * Adds the workshop pricing and quoting schema and seeds it for existing data, all through one raw
 * PostgreSQL script run from Up. The script first creates tables in dependency order: cost
 * settings, price tables, customers, vehicles, mechanics, a service-time catalog, quotes and quote
 * lines, each scoped by company_id. It then gives every active company default cost settings, a
 * default price table and eight catalog services. Next it adds a parent menu with child entries
 * and registers a commercial module linked to those menus. It subscribes active companies to the
 * module, grants the menus to the Administrator role, and finally increments active users'
 * context_version.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies migrations in ascending number and records each applied number in its
/// version table. This script therefore runs after all lower-numbered migrations and is skipped
/// once recorded, and the text is stored as its description. Changing the number would make a
/// database that already applied 35 run the script again under the new number.
/// </summary>
[Migration(35, "Add workshop pricing, service-time catalog, quotes and audit module")]
public sealed class Version0000035 : VersionBase
{
    /// <summary>
    /// Everything goes through raw SQL rather than the fluent builder, so it is
    /// PostgreSQL-specific: BIGSERIAL, TIMESTAMPTZ, UUID and the EXTRACT(EPOCH ...)::bigint cast.
    /// It expects company, menu, role, "user", commercial_module, commercial_module_menu,
    /// company_module_subscription and role_menu_permission to exist already, because the script
    /// only reads, inserts into or updates them. Under FluentMigrator's default per-migration
    /// transaction, a failing statement rolls back the whole script, since PostgreSQL runs DDL
    /// transactionally.
    /// </summary>
    public override void Up()
    {
        // Tables are created parent-first because of their foreign keys. workshop_vehicle needs
        // workshop_customer, workshop_quote needs customer, vehicle, mechanic and price table, and
        // workshop_quote_line needs quote and service, so moving a CREATE above its parent fails.
        // Deleting a company cascades through every table here, while RESTRICT blocks deleting a
        // referenced customer, vehicle, mechanic, price table or service. Uniques allow one
        // cost-settings row per company, unique names, plates, codes and quote numbers per
        // company, and approval_token unique across companies. quote_line.product_id has no
        // foreign key.
        const string sql = """
CREATE TABLE IF NOT EXISTS workshop_cost_settings (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    technician_count INTEGER NOT NULL DEFAULT 1,
    working_days_per_month NUMERIC(8,2) NOT NULL DEFAULT 22,
    hours_per_day NUMERIC(8,2) NOT NULL DEFAULT 8,
    productivity_percent NUMERIC(8,2) NOT NULL DEFAULT 75,
    fixed_costs NUMERIC(18,2) NOT NULL DEFAULT 0,
    payroll_costs NUMERIC(18,2) NOT NULL DEFAULT 0,
    variable_costs NUMERIC(18,2) NOT NULL DEFAULT 0,
    other_costs NUMERIC(18,2) NOT NULL DEFAULT 0,
    tax_percent NUMERIC(8,2) NOT NULL DEFAULT 0,
    desired_margin_percent NUMERIC(8,2) NOT NULL DEFAULT 20,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_workshop_cost_settings_company UNIQUE (company_id)
);

CREATE TABLE IF NOT EXISTS workshop_price_table (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    name VARCHAR(120) NOT NULL,
    segment VARCHAR(60) NOT NULL,
    hourly_rate NUMERIC(18,2) NOT NULL DEFAULT 0,
    parts_markup_percent NUMERIC(8,2) NOT NULL DEFAULT 30,
    default_discount_percent NUMERIC(8,2) NOT NULL DEFAULT 0,
    is_default BOOLEAN NOT NULL DEFAULT FALSE,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_workshop_price_table_company_name UNIQUE (company_id, name)
);

CREATE TABLE IF NOT EXISTS workshop_customer (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    name VARCHAR(180) NOT NULL,
    type VARCHAR(40) NOT NULL DEFAULT 'Individual',
    document VARCHAR(30) NULL,
    email VARCHAR(220) NULL,
    phone VARCHAR(30) NULL,
    notes VARCHAR(1000) NULL,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE INDEX IF NOT EXISTS ix_workshop_customer_company_name
    ON workshop_customer(company_id, name);
CREATE INDEX IF NOT EXISTS ix_workshop_customer_company_document
    ON workshop_customer(company_id, document);

CREATE TABLE IF NOT EXISTS workshop_vehicle (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    customer_id BIGINT NOT NULL REFERENCES workshop_customer(id) ON DELETE RESTRICT,
    plate VARCHAR(12) NOT NULL,
    brand VARCHAR(80) NOT NULL,
    model VARCHAR(120) NOT NULL,
    year INTEGER NULL,
    segment VARCHAR(60) NOT NULL,
    vin VARCHAR(40) NULL,
    mileage INTEGER NULL,
    notes VARCHAR(1000) NULL,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_workshop_vehicle_company_plate UNIQUE (company_id, plate)
);

CREATE TABLE IF NOT EXISTS workshop_mechanic (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    name VARCHAR(180) NOT NULL,
    specialty VARCHAR(120) NULL,
    commission_percent NUMERIC(8,2) NOT NULL DEFAULT 0,
    productivity_target_percent NUMERIC(8,2) NOT NULL DEFAULT 80,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE INDEX IF NOT EXISTS ix_workshop_mechanic_company_name
    ON workshop_mechanic(company_id, name);

CREATE TABLE IF NOT EXISTS workshop_service (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    code VARCHAR(40) NOT NULL,
    name VARCHAR(220) NOT NULL,
    category VARCHAR(80) NOT NULL,
    segment VARCHAR(60) NOT NULL,
    brand VARCHAR(80) NULL,
    model VARCHAR(120) NULL,
    standard_hours NUMERIC(10,2) NOT NULL,
    complexity VARCHAR(40) NOT NULL DEFAULT 'Normal',
    source VARCHAR(80) NOT NULL DEFAULT 'Propria',
    notes VARCHAR(1000) NULL,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_workshop_service_company_code UNIQUE (company_id, code)
);

CREATE INDEX IF NOT EXISTS ix_workshop_service_search
    ON workshop_service(company_id, segment, brand, model);

CREATE TABLE IF NOT EXISTS workshop_quote (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    quote_number VARCHAR(40) NOT NULL,
    customer_id BIGINT NOT NULL REFERENCES workshop_customer(id) ON DELETE RESTRICT,
    vehicle_id BIGINT NULL REFERENCES workshop_vehicle(id) ON DELETE RESTRICT,
    mechanic_id BIGINT NULL REFERENCES workshop_mechanic(id) ON DELETE RESTRICT,
    price_table_id BIGINT NULL REFERENCES workshop_price_table(id) ON DELETE RESTRICT,
    issued_at TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    valid_until TIMESTAMPTZ NOT NULL,
    status VARCHAR(30) NOT NULL DEFAULT 'Draft',
    services_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
    parts_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
    discount_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
    total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
    estimated_cost NUMERIC(18,2) NOT NULL DEFAULT 0,
    gross_profit NUMERIC(18,2) NOT NULL DEFAULT 0,
    generate_receivable BOOLEAN NOT NULL DEFAULT TRUE,
    approval_token UUID NOT NULL,
    decision_at TIMESTAMPTZ NULL,
    decision_by VARCHAR(180) NULL,
    notes VARCHAR(2000) NULL,
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE,
    CONSTRAINT uq_workshop_quote_company_number UNIQUE (company_id, quote_number),
    CONSTRAINT uq_workshop_quote_approval_token UNIQUE (approval_token)
);

CREATE INDEX IF NOT EXISTS ix_workshop_quote_company_status_date
    ON workshop_quote(company_id, status, issued_at DESC);

CREATE TABLE IF NOT EXISTS workshop_quote_line (
    id BIGSERIAL PRIMARY KEY,
    company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
    quote_id BIGINT NOT NULL REFERENCES workshop_quote(id) ON DELETE CASCADE,
    item_type VARCHAR(20) NOT NULL,
    service_id BIGINT NULL REFERENCES workshop_service(id) ON DELETE RESTRICT,
    product_id BIGINT NULL,
    description VARCHAR(240) NOT NULL,
    quantity NUMERIC(12,3) NOT NULL DEFAULT 1,
    standard_hours NUMERIC(10,2) NOT NULL DEFAULT 0,
    hourly_rate NUMERIC(18,2) NOT NULL DEFAULT 0,
    unit_cost NUMERIC(18,2) NOT NULL DEFAULT 0,
    unit_price NUMERIC(18,2) NOT NULL DEFAULT 0,
    markup_percent NUMERIC(8,2) NOT NULL DEFAULT 0,
    discount_percent NUMERIC(8,2) NOT NULL DEFAULT 0,
    discount_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
    total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
    benchmark_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
    deviation_percent NUMERIC(10,2) NOT NULL DEFAULT 0,
    audit_status VARCHAR(20) NOT NULL DEFAULT 'Ok',
    register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
    active BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE INDEX IF NOT EXISTS ix_workshop_quote_line_quote
    ON workshop_quote_line(quote_id);

INSERT INTO workshop_cost_settings (company_id)
SELECT id FROM company WHERE active = TRUE
ON CONFLICT (company_id) DO NOTHING;

INSERT INTO workshop_price_table
    (company_id, name, segment, hourly_rate, parts_markup_percent, default_discount_percent, is_default)
SELECT id, 'Referencia inicial', 'Automoveis', 150, 30, 0, TRUE
FROM company
WHERE active = TRUE
ON CONFLICT (company_id, name) DO NOTHING;

INSERT INTO workshop_service
    (company_id, code, name, category, segment, standard_hours, complexity, source)
SELECT company.id, seed.code, seed.name, seed.category, seed.segment, seed.hours, seed.complexity, 'Catalogo demonstrativo Leon Hub'
FROM company
CROSS JOIN (
    VALUES
        ('AUTO-DIAG-001', 'Diagnostico eletronico inicial', 'Diagnostico', 'Automoveis', 1.00, 'Normal'),
        ('AUTO-OLEO-001', 'Troca de oleo e filtro', 'Motor', 'Automoveis', 0.70, 'Baixa'),
        ('AUTO-FREIO-001', 'Substituicao de pastilhas dianteiras', 'Freios', 'Automoveis', 1.50, 'Normal'),
        ('AUTO-SUSP-001', 'Substituicao de amortecedores dianteiros', 'Suspensao', 'Automoveis', 3.00, 'Alta'),
        ('MOTO-REV-001', 'Revisao preventiva basica', 'Revisao', 'Motocicletas', 1.50, 'Normal'),
        ('PESADO-DIAG-001', 'Diagnostico de sistema diesel', 'Diagnostico', 'Caminhoes e Vans', 2.00, 'Alta'),
        ('RET-MOTOR-001', 'Inspecao e medicao de cabecote', 'Retifica', 'Retifica', 2.50, 'Alta'),
        ('AGRO-REV-001', 'Revisao preventiva de maquina agricola', 'Revisao', 'Tratores e Maquinas', 4.00, 'Alta')
) AS seed(code, name, category, segment, hours, complexity)
WHERE company.active = TRUE
ON CONFLICT (company_id, code) DO NOTHING;

INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT 'Oficina', '', 'bi bi-wrench-adjustable-circle', NULL, 68, EXTRACT(EPOCH FROM NOW())::bigint, TRUE, NOW()
WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Oficina' AND parent_menu_id IS NULL);

INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT item.name, item.path, item.icon, parent.id, item.display_order, EXTRACT(EPOCH FROM NOW())::bigint, TRUE, NOW()
FROM menu parent
CROSS JOIN (
    VALUES
        ('Painel da Oficina', '/workshop/dashboard', 'bi bi-speedometer2', 1),
        ('Custo Homem-Hora', '/workshop/hourly-cost', 'bi bi-calculator', 2),
        ('Tabelas de Preco', '/workshop/price-tables', 'bi bi-tags', 3),
        ('Servicos e Tempos', '/workshop/services', 'bi bi-stopwatch', 4),
        ('Clientes e Veiculos', '/workshop/customers', 'bi bi-car-front', 5),
        ('Mecanicos', '/workshop/mechanics', 'bi bi-person-gear', 6),
        ('Orcamentos', '/workshop/quotes', 'bi bi-receipt-cutoff', 7),
        ('Auditoria', '/workshop/audit', 'bi bi-clipboard2-check', 8)
) AS item(name, path, icon, display_order)
WHERE parent.name = 'Oficina'
  AND parent.parent_menu_id IS NULL
  AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

INSERT INTO commercial_module
    (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
VALUES
    ('WORKSHOP_PRICING_QUOTES', 'Oficina, Precificacao e Orcamentos', 'Custo homem-hora, tabelas de preco, tempos tecnicos, clientes, veiculos, mecanicos, orcamentos, aprovacao e auditoria.', 'Oficina', 68, FALSE, TRUE, NOW(), TRUE)
ON CONFLICT (code) DO UPDATE SET
    name = EXCLUDED.name,
    description = EXCLUDED.description,
    category = EXCLUDED.category,
    display_order = EXCLUDED.display_order,
    is_default_enabled = EXCLUDED.is_default_enabled,
    active = TRUE;

WITH module_menu AS (
    SELECT cm.id AS module_id, m.id AS menu_id
    FROM commercial_module cm
    JOIN menu m ON cm.code = 'WORKSHOP_PRICING_QUOTES'
        AND (
            (m.parent_menu_id IS NULL AND m.name = 'Oficina') OR
            m.path LIKE '/workshop/%'
        )
)
INSERT INTO commercial_module_menu (module_id, menu_id)
SELECT module_id, menu_id FROM module_menu
ON CONFLICT DO NOTHING;

INSERT INTO company_module_subscription
    (company_id, module_id, status, starts_at, currency, notes, register_date, active)
SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Modulo Oficina habilitado na migracao inicial.', NOW(), TRUE
FROM company c
CROSS JOIN commercial_module cm
WHERE c.active = TRUE AND cm.code = 'WORKSHOP_PRICING_QUOTES'
ON CONFLICT (company_id, module_id) DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON (menu.parent_menu_id IS NULL AND menu.name = 'Oficina')
    OR menu.path LIKE '/workshop/%'
WHERE role.name = 'Administrator'
ON CONFLICT DO NOTHING;

UPDATE "user"
SET context_version = COALESCE(context_version, 0) + 1
WHERE active = TRUE;
""";

        // Statements run in written order, and the seeds rely on it. Child menus find their parent
        // by the name 'Oficina' with a NULL parent, so the parent insert must come first, and the
        // module-menu links need both. Seeds reach only companies active at run time; with three
        // active companies the catalog insert adds 3 × 8 = 24 service rows. Module links and
        // Administrator permissions match the parent plus any menu whose path starts with
        // /workshop/. Each CREATE and INSERT is guarded against duplicates, but the final UPDATE
        // is not: every run adds 1 to each active user's context_version, turning NULL into 1.
        base.Execute.Sql(sql);
    }
}
