/*
 * Sets up commercial modules, the menus each module unlocks, and per-company subscriptions to
 * those modules, then seeds all three. Each table is created only when it is absent, and its index
 * and keys sit inside the same guard, so a table that already exists keeps whatever shape it has.
 * The SQL after the guards is not guarded. It is written to tolerate re-runs: module rows are
 * upserted by code, and link and subscription rows skip pairs that already exist. The tables are
 * created in dependency order, because both link tables hold foreign keys to commercial_module.
 */
using System.Data;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies migrations in ascending version order, so this one runs after version 19
/// and before version 21.
/// </summary>
[Migration(
    20L,
    "Add commercial modules and company subscriptions"
)]
public sealed class Version0000020 : VersionBase
{
    /// <summary>
    /// The order of steps matters: commercial_module must exist before the two tables whose foreign
    /// keys point at it, and all three tables must exist before the seeding SQL at the end runs.
    /// </summary>
    public override void Up()
    {
        // The guard covers the table and its unique index together. If the table already exists,
        // neither is created, yet the upsert further down still needs a unique constraint on code.
        if (!Schema.Table("commercial_module").Exists())
        {
            // code is the key the seed SQL matches on. When an insert omits them, display_order
            // defaults to 0 and register_date to the database's current UTC time.
            Create.Table("commercial_module")
                .WithColumn("id")
                    .AsInt64()
                    .PrimaryKey()
                    .Identity()
                .WithColumn("code")
                    .AsString(80)
                    .NotNullable()
                .WithColumn("name")
                    .AsString(160)
                    .NotNullable()
                .WithColumn("description")
                    .AsString(1000)
                    .Nullable()
                .WithColumn("category")
                    .AsString(80)
                    .Nullable()
                .WithColumn("display_order")
                    .AsInt64()
                    .WithDefaultValue(0)
                    .NotNullable()
                .WithColumn("is_core")
                    .AsBoolean()
                    .NotNullable()
                    .WithDefaultValue(false)
                .WithColumn("is_default_enabled")
                    .AsBoolean()
                    .NotNullable()
                    .WithDefaultValue(false)
                .WithColumn("register_date")
                    .AsDateTimeOffset()
                    .WithDefault(SystemMethods.CurrentUTCDateTime)
                    .NotNullable()
                .WithColumn("active")
                    .AsBoolean()
                    .WithDefaultValue(true)
                    .NotNullable();

            // The seed's ON CONFLICT (code) depends on this unique index; without a matching
            // unique constraint, PostgreSQL rejects the upsert.
            Create.Index("ux_commercial_module_code")
                .OnTable("commercial_module")
                .OnColumn("code")
                .Ascending()
                .WithOptions()
                .Unique();
        }

        // This is a many-to-many link between modules and menus, so one menu can belong to several
        // modules; the composite primary key keeps each pair to a single row.
        if (!Schema.Table("commercial_module_menu").Exists())
        {
            Create.Table("commercial_module_menu")
                .WithColumn("module_id")
                    .AsInt64()
                    .NotNullable()
                .WithColumn("menu_id")
                    .AsInt64()
                    .NotNullable();

            Create.PrimaryKey("pk_commercial_module_menu")
                .OnTable("commercial_module_menu")
                .Columns("module_id", "menu_id");

            // Deleting a module or a menu removes its link rows through the cascades. The menu key
            // needs the menu table to exist already.
            Create.ForeignKey("fk_commercial_module_menu_module")
                .FromTable("commercial_module_menu")
                .ForeignColumn("module_id")
                .ToTable("commercial_module")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_commercial_module_menu_menu")
                .FromTable("commercial_module_menu")
                .ForeignColumn("menu_id")
                .ToTable("menu")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);
        }

        // Each row is one company's subscription to one module, carrying status, a validity
        // window, billing and price data; ends_at may stay null.
        if (!Schema.Table("company_module_subscription").Exists())
        {
            // status defaults to Active and currency to BRL, with currency three characters wide.
            // price allows 16 integer digits and 2 decimals, for example 1234.50.
            Create.Table("company_module_subscription")
                .WithColumn("id")
                    .AsInt64()
                    .PrimaryKey()
                    .Identity()
                .WithColumn("company_id")
                    .AsInt64()
                    .NotNullable()
                .WithColumn("module_id")
                    .AsInt64()
                    .NotNullable()
                .WithColumn("status")
                    .AsString(40)
                    .NotNullable()
                    .WithDefaultValue("Active")
                .WithColumn("starts_at")
                    .AsDateTimeOffset()
                    .WithDefault(SystemMethods.CurrentUTCDateTime)
                    .NotNullable()
                .WithColumn("ends_at")
                    .AsDateTimeOffset()
                    .Nullable()
                .WithColumn("billing_cycle")
                    .AsString(40)
                    .Nullable()
                .WithColumn("price")
                    .AsDecimal(18, 2)
                    .Nullable()
                .WithColumn("currency")
                    .AsString(3)
                    .NotNullable()
                    .WithDefaultValue("BRL")
                .WithColumn("external_reference")
                    .AsString(120)
                    .Nullable()
                .WithColumn("notes")
                    .AsString(2000)
                    .Nullable()
                .WithColumn("register_date")
                    .AsDateTimeOffset()
                    .WithDefault(SystemMethods.CurrentUTCDateTime)
                    .NotNullable()
                .WithColumn("active")
                    .AsBoolean()
                    .WithDefaultValue(true)
                    .NotNullable();

            // The seed's ON CONFLICT (company_id, module_id) targets this unique pair, which also
            // limits each company to one subscription row per module.
            Create.Index("ux_company_module_subscription_company_module")
                .OnTable("company_module_subscription")
                .OnColumn("company_id")
                .Ascending()
                .OnColumn("module_id")
                .Ascending()
                .WithOptions()
                .Unique();

            // Deleting a company removes its subscriptions along with it.
            Create.ForeignKey("fk_company_module_subscription_company")
                .FromTable("company_module_subscription")
                .ForeignColumn("company_id")
                .ToTable("company")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // There is no cascade here, so, unlike the menu links, a module that still has
            // subscriptions cannot be deleted.
            Create.ForeignKey("fk_company_module_subscription_module")
                .FromTable("company_module_subscription")
                .ForeignColumn("module_id")
                .ToTable("commercial_module")
                .PrimaryColumn("id")
                .OnDelete(Rule.None);
        }

        // Four statements run in order. The upsert writes seven modules; on a re-run it overwrites
        // their descriptive columns but keeps register_date. The CTE pairs each module with menus
        // matched by top-level name or by path, so the top-level 'Recursos Humanos' links to
        // HR_CORE, PAYROLL, RECRUITMENT and ONBOARDING, and a name or path with no menu row adds
        // nothing. Every active company is then subscribed to every module row, not only these
        // seven: 3 companies and 7 modules give 21 rows, with existing pairs skipped. Last, each
        // user with a user_company_job row has context_version raised by one, with null counted as
        // 0.
        Execute.Sql(@"
            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('CORE_PLATFORM', 'Plataforma base', 'Administracao, configuracoes essenciais e menus base da plataforma.', 'Core', 1, true, true, NOW(), true),
                ('PRODUCTS', 'Produtos', 'Cadastro e gestao de produtos.', 'Operacao', 2, false, false, NOW(), true),
                ('HR_CORE', 'Recursos Humanos', 'Colaboradores, cargos, ausencias, documentos e beneficios.', 'RH', 10, false, false, NOW(), true),
                ('PAYROLL', 'Folha de Pagamento', 'Folha, rubricas e tabelas legais.', 'Departamento Pessoal', 20, false, false, NOW(), true),
                ('RECRUITMENT', 'Recrutamento e Selecao', 'Vagas, candidatos, entrevistas, avaliacoes e propostas.', 'RH', 30, false, false, NOW(), true),
                ('ONBOARDING', 'Onboarding', 'Planos, documentos, tarefas e jornadas de onboarding.', 'RH', 40, false, false, NOW(), true),
                ('TIME_ATTENDANCE', 'Ponto e Frequencia', 'Jornadas, registros de ponto, ajustes e banco de horas.', 'Departamento Pessoal', 50, false, false, NOW(), true)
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
                JOIN menu m ON
                    (cm.code = 'CORE_PLATFORM' AND (
                        (m.parent_menu_id IS NULL AND m.name IN ('Dashboard', 'Administrar')) OR
                        m.path IN ('/dashboard/financial', '/admin/users/list', '/admin/menus/list', '/admin/companies/list')
                    ))
                    OR (cm.code = 'PRODUCTS' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Products') OR
                        m.path = '/products'
                    ))
                    OR (cm.code = 'HR_CORE' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Recursos Humanos') OR
                        m.path IN ('/hr/employees/list', '/hr/jobs/list', '/hr/leaves/list', '/hr/documents/list', '/hr/benefits/list')
                    ))
                    OR (cm.code = 'PAYROLL' AND (
                        (m.parent_menu_id IS NULL AND m.name IN ('Recursos Humanos', 'Departamento Pessoal')) OR
                        m.name = 'Configuracoes da Folha' OR
                        m.path IN ('/hr/payroll/list', '/payroll/settings/rubrics')
                    ))
                    OR (cm.code = 'RECRUITMENT' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Recursos Humanos') OR
                        m.path = '/hr/recruitment/list'
                    ))
                    OR (cm.code = 'ONBOARDING' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Recursos Humanos') OR
                        m.path = '/hr/onboarding/list'
                    ))
                    OR (cm.code = 'TIME_ATTENDANCE' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Departamento Pessoal') OR
                        m.path = '/hr/time-attendance/list'
                    ))
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao inicial: preserva acesso ja existente.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
            ON CONFLICT (company_id, module_id) DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
