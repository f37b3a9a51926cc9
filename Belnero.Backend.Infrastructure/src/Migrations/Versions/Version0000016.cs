/*
 * Creates PostgreSQL tables for payroll rubrics, legal tables and their brackets, then seeds
 * shared rubrics, three legal tables with their brackets, a three-level menu path, and
 * Administrator access to that path. Each step is built to survive a re-run: a table's creation is
 * skipped when the table exists, and the seed SQL relies on unique indexes with ON CONFLICT or on
 * NOT EXISTS checks. The table and index creation must come before the raw SQL, because the
 * inserts target those tables and their conflict handling depends on the indexes. Last, users
 * linked to a company get their context_version raised.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies migrations in ascending number order and records each applied number, so
/// this Up runs after version 15 and is not repeated once recorded.
/// </summary>
[Migration(16, "Add payroll settings rubrics and Brazil legal tables")]
public sealed class Version0000016 : VersionBase
{
    /// <summary>
    /// Steps run in a fixed order: the rubric, legal table and bracket tables first, then one SQL
    /// batch whose later statements read rows that earlier ones insert. Brackets read the new legal
    /// table ids, and submenus read their parent menu rows.
    /// </summary>
    public override void Up()
    {
        // The existence check turns the whole block into a no-op when the table is already there,
        // so the foreign key and unique index inside it are skipped as well.
        if (!Schema.Table("payroll_rubric").Exists())
        {
            // The boolean columns have defaults, so an insert that lists only the required columns
            // still yields a complete row: affects_net_pay and active default to true, and every
            // other flag defaults to false. A null company_id is what the seed rows use, and the
            // partial index in the SQL batch keeps those rows unique by code alone.
            Create.Table("payroll_rubric")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().Nullable()
                .WithColumn("code").AsString(40).NotNullable()
                .WithColumn("name").AsString(160).NotNullable()
                .WithColumn("rubric_type").AsString(40).NotNullable()
                .WithColumn("calculation_type").AsString(40).NotNullable()
                .WithColumn("is_system").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("is_mandatory").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("is_tax").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("affects_net_pay").AsBoolean().NotNullable().WithDefaultValue(true)
                .WithColumn("incides_inss").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("incides_irrf").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("incides_fgts").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("incides_thirteenth_salary").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("incides_vacation").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("esocial_nature_code").AsString(40).Nullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // With Cascade, deleting a company also deletes the rubrics whose company_id points at
            // it. Rows with a null company_id reference no company and are not affected.
            Create.ForeignKey("fk_payroll_rubric_company").FromTable("payroll_rubric").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);

            // In PostgreSQL, nulls do not compare equal in a unique index, so this index alone
            // would let two rows with a null company_id share a code. The partial index
            // ux_payroll_rubric_shared_code, created at the start of the SQL batch, covers that
            // case. Without it, a re-run of the rubric seed would find no conflict for ON CONFLICT
            // DO NOTHING to catch and would duplicate every shared rubric.
            Create.Index("ux_payroll_rubric_company_code").OnTable("payroll_rubric").OnColumn("company_id").Ascending().OnColumn("code").Ascending().WithOptions().Unique();
        }

        if (!Schema.Table("payroll_legal_table").Exists())
        {
            // Money amounts use two decimal places and rates use four. Rates are stored as
            // percentages such as 7.5000 or 8.0000, not as fractions. effective_to may be null,
            // and all three seeded tables leave it null.
            Create.Table("payroll_legal_table")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("code").AsString(40).NotNullable()
                .WithColumn("name").AsString(160).NotNullable()
                .WithColumn("country").AsString(2).NotNullable().WithDefaultValue("BR")
                .WithColumn("effective_from").AsDateTime().NotNullable()
                .WithColumn("effective_to").AsDateTime().Nullable()
                .WithColumn("dependent_deduction").AsDecimal(12, 2).Nullable()
                .WithColumn("simplified_discount_limit").AsDecimal(12, 2).Nullable()
                .WithColumn("fixed_rate").AsDecimal(8, 4).Nullable()
                .WithColumn("source_name").AsString(200).NotNullable()
                .WithColumn("source_url").AsString(500).NotNullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // The INSS and IRRF inserts name this column set as their ON CONFLICT target, and
            // PostgreSQL requires a matching unique index or constraint for that clause, so
            // changing this index breaks those statements. Several rows with one code can coexist
            // when their effective_from differs. The FGTS insert uses an untargeted ON CONFLICT,
            // which skips the row on a violation of any unique index.
            Create.Index("ux_payroll_legal_table_code_country_effective")
                .OnTable("payroll_legal_table")
                .OnColumn("code").Ascending()
                .OnColumn("country").Ascending()
                .OnColumn("effective_from").Ascending()
                .WithOptions().Unique();
        }

        if (!Schema.Table("payroll_legal_bracket").Exists())
        {
            // upper_limit may be null, as in the last IRRF row, which leaves that bracket with no
            // stored upper bound. display_order numbers each table's brackets from 1. The seeded
            // limits step by one cent between rows, for example 1621.00 then 1621.01, so no two
            // brackets overlap. deduction defaults to 0.
            Create.Table("payroll_legal_bracket")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("payroll_legal_table_id").AsInt64().NotNullable()
                .WithColumn("lower_limit").AsDecimal(12, 2).NotNullable()
                .WithColumn("upper_limit").AsDecimal(12, 2).Nullable()
                .WithColumn("rate").AsDecimal(8, 4).NotNullable()
                .WithColumn("deduction").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("display_order").AsInt32().NotNullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Cascade removes a legal table's brackets along with it. The seed inserts INSS and
            // IRRF brackets through a CTE: the legal table insert returns an id only when its row
            // is new. On a conflict, RETURNING yields nothing, so the bracket SELECTs produce no
            // rows and existing brackets are not duplicated.
            Create.ForeignKey("fk_payroll_legal_bracket_table")
                .FromTable("payroll_legal_bracket").ForeignColumn("payroll_legal_table_id")
                .ToTable("payroll_legal_table").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
        }

        // Menu rows go in parent first, then the child joined to the parent, then the leaf joined
        // to the child, each guarded by NOT EXISTS. Their context_version is set from the current
        // epoch seconds. Access rows pair every company with the Administrator role and every menu
        // that matches these names or this path, and ON CONFLICT skips any pair that hits a unique
        // constraint. The final update raises context_version by one for users with at least one
        // user_company_job row, treating null as 0.
        Execute.Sql(
            """
            CREATE UNIQUE INDEX IF NOT EXISTS ux_payroll_rubric_shared_code ON payroll_rubric (code) WHERE company_id IS NULL;

            INSERT INTO payroll_rubric
                (company_id, code, name, rubric_type, calculation_type, is_system, is_mandatory, is_tax, affects_net_pay,
                 incides_inss, incides_irrf, incides_fgts, incides_thirteenth_salary, incides_vacation, esocial_nature_code, notes, register_date, active)
            VALUES
                (NULL, 'SAL_BASE', 'Salario base', 'Earning', 'Manual', true, true, false, true, true, true, true, true, true, '1000', 'Remuneracao fixa mensal contratual.', NOW(), true),
                (NULL, 'HORA_EXTRA', 'Hora extra', 'Earning', 'Manual', true, false, false, true, true, true, true, true, true, '1003', 'Horas extraordinarias pagas na competencia.', NOW(), true),
                (NULL, 'BONUS', 'Bonus', 'Earning', 'Manual', true, false, false, true, true, true, true, false, false, NULL, 'Premios, bonus ou gratificacoes eventuais conforme politica interna.', NOW(), true),
                (NULL, 'VALE_TRANSP', 'Vale transporte', 'Deduction', 'Manual', true, false, false, true, false, false, false, false, false, NULL, 'Desconto operacional de vale transporte.', NOW(), true),
                (NULL, 'CONV_MEDICO', 'Convenio medico', 'Deduction', 'Manual', true, false, false, true, false, false, false, false, false, NULL, 'Desconto de assistencia medica ou coparticipacao.', NOW(), true),
                (NULL, 'INSS', 'INSS empregado', 'Deduction', 'ProgressiveTable', true, true, true, true, false, false, false, true, true, NULL, 'Contribuicao previdenciaria do segurado empregado, empregado domestico e trabalhador avulso.', NOW(), true),
                (NULL, 'IRRF', 'IRRF', 'Deduction', 'ProgressiveTable', true, true, true, true, false, false, false, false, false, NULL, 'Imposto de renda retido na fonte sobre rendimentos tributaveis.', NOW(), true),
                (NULL, 'FGTS', 'FGTS', 'EmployerCharge', 'FixedRate', true, true, true, false, false, false, false, true, true, NULL, 'Deposito do empregador em conta vinculada do FGTS; nao reduz liquido do colaborador.', NOW(), true),
                (NULL, 'DESC_SIND', 'Desconto sindical', 'Deduction', 'Manual', true, false, false, true, false, false, false, false, false, NULL, 'Desconto sindical ou assistencial quando aplicavel.', NOW(), true),
                (NULL, 'FALTAS', 'Faltas', 'Deduction', 'Manual', true, false, false, true, false, true, true, true, true, NULL, 'Desconto por faltas/ausencias nao remuneradas.', NOW(), true),
                (NULL, 'ADIANTAMENTO', 'Adiantamento salarial', 'Deduction', 'Manual', true, false, false, true, false, false, false, false, false, NULL, 'Compensacao de adiantamento salarial.', NOW(), true),
                (NULL, 'OUTROS_PROV_DESC', 'Outros proventos/descontos', 'Mixed', 'Manual', true, false, false, true, false, false, false, false, false, NULL, 'Rubrica generica para ajustes manuais auditaveis.', NOW(), true)
            ON CONFLICT DO NOTHING;

            WITH inss AS (
                INSERT INTO payroll_legal_table
                    (code, name, country, effective_from, effective_to, dependent_deduction, simplified_discount_limit, fixed_rate, source_name, source_url, notes, register_date, active)
                VALUES
                    ('INSS_EMPLOYEE_2026', 'INSS empregado, empregado domestico e trabalhador avulso - 2026', 'BR', DATE '2026-01-01', NULL, NULL, NULL, NULL,
                     'INSS - Tabela de contribuicao mensal, atualizada em 13/01/2026',
                     'https://www.gov.br/inss/pt-br/direitos-e-deveres/inscricao-e-contribuicao/tabela-de-contribuicao-mensal',
                     'Valores extraidos da Portaria Interministerial MPS/MF No 13, de 09/01/2026, aplicaveis a partir da competencia janeiro/2026.',
                     NOW(), true)
                ON CONFLICT (code, country, effective_from) DO NOTHING
                RETURNING id
            )
            INSERT INTO payroll_legal_bracket
                (payroll_legal_table_id, lower_limit, upper_limit, rate, deduction, display_order, register_date, active)
            SELECT id, 0.00, 1621.00, 7.5000, 0.00, 1, NOW(), true FROM inss
            UNION ALL SELECT id, 1621.01, 2902.84, 9.0000, 0.00, 2, NOW(), true FROM inss
            UNION ALL SELECT id, 2902.85, 4354.27, 12.0000, 0.00, 3, NOW(), true FROM inss
            UNION ALL SELECT id, 4354.28, 8475.55, 14.0000, 0.00, 4, NOW(), true FROM inss;

            WITH irrf AS (
                INSERT INTO payroll_legal_table
                    (code, name, country, effective_from, effective_to, dependent_deduction, simplified_discount_limit, fixed_rate, source_name, source_url, notes, register_date, active)
                VALUES
                    ('IRRF_MONTHLY_2026', 'IRRF tabela progressiva mensal - 2026', 'BR', DATE '2026-01-01', NULL, 189.59, 607.20, NULL,
                     'Receita Federal - Tributacao de 2026, incidencia mensal',
                     'https://www.gov.br/receitafederal/pt-br/assuntos/meu-imposto-de-renda/tabelas/2026',
                     'Tabela de incidencia mensal a partir de janeiro de 2026. Inclui deducao mensal por dependente e limite mensal de desconto simplificado.',
                     NOW(), true)
                ON CONFLICT (code, country, effective_from) DO NOTHING
                RETURNING id
            )
            INSERT INTO payroll_legal_bracket
                (payroll_legal_table_id, lower_limit, upper_limit, rate, deduction, display_order, register_date, active)
            SELECT id, 0.00, 2428.80, 0.0000, 0.00, 1, NOW(), true FROM irrf
            UNION ALL SELECT id, 2428.81, 2826.65, 7.5000, 182.16, 2, NOW(), true FROM irrf
            UNION ALL SELECT id, 2826.66, 3751.05, 15.0000, 394.16, 3, NOW(), true FROM irrf
            UNION ALL SELECT id, 3751.06, 4664.68, 22.5000, 675.49, 4, NOW(), true FROM irrf
            UNION ALL SELECT id, 4664.69, NULL, 27.5000, 908.73, 5, NOW(), true FROM irrf;

            INSERT INTO payroll_legal_table
                (code, name, country, effective_from, effective_to, dependent_deduction, simplified_discount_limit, fixed_rate, source_name, source_url, notes, register_date, active)
            VALUES
                ('FGTS_CLT_2026', 'FGTS empregado CLT - aliquota padrao', 'BR', DATE '2026-01-01', NULL, NULL, NULL, 8.0000,
                 'Ministerio do Trabalho e Emprego - FGTS',
                 'https://www.gov.br/trabalho-e-emprego/pt-br/servicos/trabalhador/fgts/fundo-de-garantia-do-tempo-de-servico-fgts',
                 'Regra geral: deposito do empregador correspondente a 8% da remuneracao paga ou devida no mes anterior. Aprendiz possui aliquota propria de 2%.',
                 NOW(), true)
            ON CONFLICT DO NOTHING;

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Departamento Pessoal', '', 'bi bi-briefcase', NULL, 5, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Departamento Pessoal' AND parent_menu_id IS NULL);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Configuracoes da Folha', '', 'bi bi-sliders', parent.id, 1, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Departamento Pessoal'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Configuracoes da Folha' AND parent_menu_id = parent.id);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Rubricas da Folha', '/payroll/settings/rubrics', 'bi bi-list-check', settings.id, 1, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu settings
            JOIN menu parent ON parent.id = settings.parent_menu_id
            WHERE parent.name = 'Departamento Pessoal'
              AND settings.name = 'Configuracoes da Folha'
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/payroll/settings/rubrics');

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.name IN ('Departamento Pessoal', 'Configuracoes da Folha') OR m.path = '/payroll/settings/rubrics'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE "user" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
            """);
    }
}
