/*
 * Seeds a fixed set of demonstration companies, gives them module subscriptions and menus, and
 * points one administrator account at them. Up first builds an optional password assignment in C#
 * from environment variables. It then runs one PostgreSQL script whose statements execute in
 * order: insert missing companies, realign matching ones, grant the administrator role and a
 * per-company job, upsert subscriptions, derive menu grants from those subscriptions, and update
 * the administrator row. The company insert and update, the role and job grants, and the final
 * user update all filter on the administrator's email, so without that user they change nothing.
 */
using System.Security.Cryptography;
using System.Text;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator orders and records migrations by this number; this class defines only Up.
/// </summary>
[Migration(39, "Seed demonstration companies, module subscriptions and administrator access")]
public sealed class Version0000039 : VersionBase
{
    /// <summary>
    /// Identifies the administrator account in every statement below that touches it. It is spliced
    /// into the SQL as a literal, so changing it changes which existing user is matched; no user is
    /// created for it.
    /// </summary>
    private const string DemoAdministratorEmail = "admin@demo-erp.example";
    /// <summary>
    /// Names the environment variable that holds the demonstration password in plain text; when it
    /// is unset or blank, the stored password is left untouched.
    /// </summary>
    private const string DemoAdministratorPasswordEnvironmentVariable =
        "BELNERO_DEMO_ADMIN_PASSWORD";

    /// <summary>
    /// Later statements read rows written by earlier ones: the menu grants come from the
    /// subscriptions upserted just before them, and the last update looks up the DevOps demo
    /// company that the first insert may have created. The role, job and menu grants use ON
    /// CONFLICT DO NOTHING with no target, so any unique violation is skipped. The last update sets
    /// current_company_id to the lowest-id company with the DevOps reference, keeps the old value
    /// when none exists, and adds one to context_version, counting NULL as 0.
    /// </summary>
    public override void Up()
    {
        // The value is read once per run; only its hash ever reaches the database.
        var demoPassword = Environment.GetEnvironmentVariable(
            DemoAdministratorPasswordEnvironmentVariable);
        // The salt comes from the first of two variables that is set. The double-underscore name
        // is how .NET configuration spells the nested key Cryptography:PasswordSalt as an
        // environment variable. If neither variable is set, an empty string is appended.
        var passwordSalt = Environment.GetEnvironmentVariable(
                               "Cryptography__PasswordSalt") ??
                           Environment.GetEnvironmentVariable("BELNERO_PASSWORD_SALT") ??
                           string.Empty;
        // This stays empty unless a password is supplied, so the final UPDATE's SET list then
        // begins at current_company_id.
        var passwordUpdateClause = string.Empty;

        // IsNullOrWhiteSpace makes an empty or blank password count as absent rather than hashed.
        if (!string.IsNullOrWhiteSpace(demoPassword))
        {
            // SHA-512 over the UTF-8 bytes of password followed by salt gives 64 bytes, rendered
            // as 128 hex characters. Convert.ToHexString emits uppercase, so ToLowerInvariant
            // fixes the stored casing, and any verifier has to produce the same form to match.
            var passwordHash = Convert.ToHexString(
                SHA512.HashData(Encoding.UTF8.GetBytes(demoPassword + passwordSalt)))
                .ToLowerInvariant();
            // The trailing comma is needed because this fragment is placed ahead of
            // current_company_id inside one SET list.
            passwordUpdateClause = $"password = '{passwordHash}',";
        }

        // The demo_company CTE is repeated because a WITH clause belongs to a single statement.
        // The insert adds a company only if none shares its external reference or,
        // case-insensitively, its trade name. The update picks one row per demo entry, preferring
        // a reference match and then the lowest id, and overwrites it, so an existing company with
        // the same trade name is adopted and relabelled. Subscriptions upsert on (company_id,
        // module_id), keep the earlier starts_at and clear ends_at. Plan rows whose company or
        // module is missing drop out of the inner joins. CONCAT builds demo:<reference>:<code>,
        // both lowercased.
        Execute.Sql($$"""
WITH demo_company (
    external_reference,
    corporate_name,
    trade_name,
    email,
    website
) AS (
    VALUES
        ('DEMO_BELNERO_DEVOPS', 'BELNERO TECNOLOGIA E DEVOPS LTDA', 'Belnero - DevOps', 'devops@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'BELNERO SOLUCOES AUTOMOTIVAS LTDA', 'Belnero - Automotivo', 'automotivo@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_COMERCIAL', 'BELNERO GESTAO COMERCIAL LTDA', 'Belnero - Comercial', 'comercial@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_PESSOAS', 'BELNERO GESTAO DE PESSOAS LTDA', 'Belnero - Gestão de Pessoas', 'pessoas@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_SAUDE', 'BELNERO SAUDE INTEGRADA LTDA', 'Belnero - Saúde', 'saude@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_FINANCEIRO', 'BELNERO FINANCAS E CONTABILIDADE LTDA', 'Belnero - Financeiro e Contábil', 'financeiro@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_AUTOMACAO', 'BELNERO AUTOMACAO EMPRESARIAL LTDA', 'Belnero - Automação', 'automacao@demo-erp.example', 'https://www.demo-erp.example')
)
INSERT INTO company (
    corporate_name,
    trade_name,
    email,
    website,
    external_reference,
    subscription_status,
    subscription_provider,
    subscription_provider_id,
    id_user_owner,
    active,
    register_date
)
SELECT
    demo.corporate_name,
    demo.trade_name,
    demo.email,
    demo.website,
    demo.external_reference,
    'Active',
    'DemoSeed',
    demo.external_reference,
    administrator.id,
    TRUE,
    NOW()
FROM demo_company demo
JOIN "user" administrator ON administrator.email = '{{DemoAdministratorEmail}}'
WHERE NOT EXISTS (
    SELECT 1
    FROM company existing
    WHERE existing.external_reference = demo.external_reference
       OR UPPER(existing.trade_name) = UPPER(demo.trade_name)
);

WITH demo_company (
    external_reference,
    corporate_name,
    trade_name,
    email,
    website
) AS (
    VALUES
        ('DEMO_BELNERO_DEVOPS', 'BELNERO TECNOLOGIA E DEVOPS LTDA', 'Belnero - DevOps', 'devops@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'BELNERO SOLUCOES AUTOMOTIVAS LTDA', 'Belnero - Automotivo', 'automotivo@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_COMERCIAL', 'BELNERO GESTAO COMERCIAL LTDA', 'Belnero - Comercial', 'comercial@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_PESSOAS', 'BELNERO GESTAO DE PESSOAS LTDA', 'Belnero - Gestão de Pessoas', 'pessoas@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_SAUDE', 'BELNERO SAUDE INTEGRADA LTDA', 'Belnero - Saúde', 'saude@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_FINANCEIRO', 'BELNERO FINANCAS E CONTABILIDADE LTDA', 'Belnero - Financeiro e Contábil', 'financeiro@demo-erp.example', 'https://www.demo-erp.example'),
        ('DEMO_BELNERO_AUTOMACAO', 'BELNERO AUTOMACAO EMPRESARIAL LTDA', 'Belnero - Automação', 'automacao@demo-erp.example', 'https://www.demo-erp.example')
)
UPDATE company target
SET corporate_name = demo.corporate_name,
    trade_name = demo.trade_name,
    email = demo.email,
    website = demo.website,
    external_reference = demo.external_reference,
    subscription_status = 'Active',
    subscription_provider = 'DemoSeed',
    subscription_provider_id = demo.external_reference,
    id_user_owner = administrator.id,
    active = TRUE
FROM demo_company demo
JOIN "user" administrator ON administrator.email = '{{DemoAdministratorEmail}}'
WHERE target.id = (
    SELECT existing.id
    FROM company existing
    WHERE existing.external_reference = demo.external_reference
       OR UPPER(existing.trade_name) = UPPER(demo.trade_name)
    ORDER BY
        CASE WHEN existing.external_reference = demo.external_reference THEN 0 ELSE 1 END,
        existing.id
    LIMIT 1
);

INSERT INTO user_role (user_id, role_id)
SELECT administrator.id, role.id
FROM "user" administrator
JOIN role ON role.name = 'Administrator'
WHERE administrator.email = '{{DemoAdministratorEmail}}'
ON CONFLICT DO NOTHING;

INSERT INTO user_company_job (user_id, company_id, job_id)
SELECT administrator.id, company.id, job.id
FROM "user" administrator
JOIN company ON company.external_reference LIKE 'DEMO_BELNERO_%'
JOIN job ON job.name = 'Administrador'
WHERE administrator.email = '{{DemoAdministratorEmail}}'
ON CONFLICT DO NOTHING;

WITH module_plan (company_reference, module_code) AS (
    VALUES
        ('DEMO_BELNERO_DEVOPS', 'CORE_PLATFORM'),
        ('DEMO_BELNERO_DEVOPS', 'BELNERO_DEVOPS'),
        ('DEMO_BELNERO_DEVOPS', 'AUTOMATION_CORE'),

        ('DEMO_BELNERO_AUTOMOTIVO', 'CORE_PLATFORM'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'PRODUCTS'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'COMMERCIAL_CRM_SERVICE_ORDERS'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'WORKSHOP_PRICING_QUOTES'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'FINANCE_CORE'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'FISCAL_DOCUMENTS'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'ACCOUNTING_CORE'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'SPED_FISCAL_EFD_ICMS_IPI'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'PDF_EXPORTS'),
        ('DEMO_BELNERO_AUTOMOTIVO', 'AUTOMATION_CORE'),

        ('DEMO_BELNERO_COMERCIAL', 'CORE_PLATFORM'),
        ('DEMO_BELNERO_COMERCIAL', 'PRODUCTS'),
        ('DEMO_BELNERO_COMERCIAL', 'COMMERCIAL_CRM_SERVICE_ORDERS'),
        ('DEMO_BELNERO_COMERCIAL', 'FINANCE_CORE'),
        ('DEMO_BELNERO_COMERCIAL', 'PDF_EXPORTS'),
        ('DEMO_BELNERO_COMERCIAL', 'AUTOMATION_CORE'),

        ('DEMO_BELNERO_PESSOAS', 'CORE_PLATFORM'),
        ('DEMO_BELNERO_PESSOAS', 'HR_CORE'),
        ('DEMO_BELNERO_PESSOAS', 'RECRUITMENT'),
        ('DEMO_BELNERO_PESSOAS', 'ONBOARDING'),
        ('DEMO_BELNERO_PESSOAS', 'PAYROLL'),
        ('DEMO_BELNERO_PESSOAS', 'TIME_ATTENDANCE'),
        ('DEMO_BELNERO_PESSOAS', 'PDF_EXPORTS'),
        ('DEMO_BELNERO_PESSOAS', 'AUTOMATION_CORE'),

        ('DEMO_BELNERO_SAUDE', 'CORE_PLATFORM'),
        ('DEMO_BELNERO_SAUDE', 'HEALTHCARE_CORE'),
        ('DEMO_BELNERO_SAUDE', 'HEALTHCARE_TEMPLATES'),
        ('DEMO_BELNERO_SAUDE', 'FINANCE_CORE'),
        ('DEMO_BELNERO_SAUDE', 'FISCAL_DOCUMENTS'),
        ('DEMO_BELNERO_SAUDE', 'PDF_EXPORTS'),
        ('DEMO_BELNERO_SAUDE', 'AUTOMATION_CORE'),

        ('DEMO_BELNERO_FINANCEIRO', 'CORE_PLATFORM'),
        ('DEMO_BELNERO_FINANCEIRO', 'FINANCE_CORE'),
        ('DEMO_BELNERO_FINANCEIRO', 'ACCOUNTING_CORE'),
        ('DEMO_BELNERO_FINANCEIRO', 'FISCAL_DOCUMENTS'),
        ('DEMO_BELNERO_FINANCEIRO', 'SPED_FISCAL_EFD_ICMS_IPI'),
        ('DEMO_BELNERO_FINANCEIRO', 'PDF_EXPORTS'),
        ('DEMO_BELNERO_FINANCEIRO', 'AUTOMATION_CORE'),

        ('DEMO_BELNERO_AUTOMACAO', 'CORE_PLATFORM'),
        ('DEMO_BELNERO_AUTOMACAO', 'AUTOMATION_CORE')
)
INSERT INTO company_module_subscription (
    company_id,
    module_id,
    status,
    starts_at,
    currency,
    external_reference,
    notes,
    register_date,
    active
)
SELECT
    company.id,
    module.id,
    'Active',
    NOW(),
    'BRL',
    CONCAT('demo:', LOWER(company.external_reference), ':', LOWER(module.code)),
    'Assinatura de demonstracao criada pela migration de ambientes comerciais.',
    NOW(),
    TRUE
FROM module_plan plan
JOIN company ON company.external_reference = plan.company_reference
JOIN commercial_module module ON module.code = plan.module_code
ON CONFLICT (company_id, module_id) DO UPDATE SET
    status = 'Active',
    starts_at = LEAST(company_module_subscription.starts_at, EXCLUDED.starts_at),
    ends_at = NULL,
    currency = 'BRL',
    external_reference = EXCLUDED.external_reference,
    notes = EXCLUDED.notes,
    active = TRUE;

INSERT INTO user_menu_role (company_id, menu_id, role_id)
SELECT DISTINCT
    company.id,
    module_menu.menu_id,
    role.id
FROM company
JOIN company_module_subscription subscription
    ON subscription.company_id = company.id
   AND subscription.active = TRUE
   AND subscription.status = 'Active'
JOIN commercial_module_menu module_menu
    ON module_menu.module_id = subscription.module_id
JOIN role ON role.name = 'Administrator'
WHERE company.external_reference LIKE 'DEMO_BELNERO_%'
ON CONFLICT DO NOTHING;

UPDATE "user" administrator
SET
    {{passwordUpdateClause}}
    current_company_id = COALESCE(
        (
            SELECT company.id
            FROM company
            WHERE company.external_reference = 'DEMO_BELNERO_DEVOPS'
            ORDER BY company.id
            LIMIT 1
        ),
        administrator.current_company_id
    ),
    context_version = COALESCE(administrator.context_version, 0) + 1
WHERE administrator.email = '{{DemoAdministratorEmail}}';
""");
    }
}
