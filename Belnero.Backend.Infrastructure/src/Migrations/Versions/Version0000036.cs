/*
 * Extends the commercial module and role tables, then seeds catalog data, module dependencies,
 * system roles, module-to-role links and menu grants in one SQL batch run by Up. Most seeding
 * finds rows by their code columns through joins, so a module or role code that is not in the
 * database drops that row rather than failing. Every CREATE and INSERT is guarded by IF NOT
 * EXISTS, NOT EXISTS or ON CONFLICT, so running the batch again adds no duplicate rows. The batch
 * ends by incrementing context_version on every active user.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies migrations in ascending version order, so version 36 runs before
/// Version0000037. That migration deletes COMPANY_ADMIN grants on the companies-list and menus-list
/// paths, which the first role_menu_permission insert here already skips.
/// </summary>
[Migration(36, "Add sellable module catalog, dependencies and professional access profiles")]
public sealed class Version0000036 : VersionBase
{
    /// <summary>
    /// The statement order matters. Role codes must be set by the role upsert and by the
    /// Administrator and Finance Manager updates before commercial_module_role is filled, because
    /// that insert joins on role.code; without them FINANCE_CORE would get no manager. Module-role
    /// links must exist before the module-wide menu grant reads them. WORKSHOP_ADVISOR and
    /// WORKSHOP_AUDITOR are left out of that grant and get explicit lists of five and three
    /// workshop paths. The 'Planos e Modulos' menu is created after the COMPANY_ADMIN all-menus
    /// grant, so it needs its own grant to PLATFORM_ADMIN and COMPANY_ADMIN.
    /// </summary>
    public override void Up()
    {
        // The partial unique index lets any number of roles keep a NULL code but rejects two equal
        // codes. Dependency rows cascade away when the dependent module is deleted, but RESTRICT
        // blocks deleting a required one: HR_CORE cannot go while PAYROLL lists it, and the CHECK
        // rejects self-dependency. The catalog UPDATE touches only existing codes, so PAYROLL gets
        // 129.00 monthly, 1290.00 annual and its feature text cast to jsonb. The role upsert on
        // name keeps register_date. COALESCE keeps menus with a NULL path in the COMPANY_ADMIN
        // grant, since NULL NOT IN yields NULL and would drop them.
        Execute.Sql("""
ALTER TABLE commercial_module ADD COLUMN IF NOT EXISTS icon VARCHAR(80);
ALTER TABLE commercial_module ADD COLUMN IF NOT EXISTS is_public BOOLEAN NOT NULL DEFAULT TRUE;
ALTER TABLE commercial_module ADD COLUMN IF NOT EXISTS is_featured BOOLEAN NOT NULL DEFAULT FALSE;
ALTER TABLE commercial_module ADD COLUMN IF NOT EXISTS monthly_price NUMERIC(18,2) NOT NULL DEFAULT 0;
ALTER TABLE commercial_module ADD COLUMN IF NOT EXISTS annual_price NUMERIC(18,2) NOT NULL DEFAULT 0;
ALTER TABLE commercial_module ADD COLUMN IF NOT EXISTS features_json JSONB NOT NULL DEFAULT '[]'::jsonb;

ALTER TABLE role ADD COLUMN IF NOT EXISTS code VARCHAR(80);
ALTER TABLE role ADD COLUMN IF NOT EXISTS display_name VARCHAR(160);
ALTER TABLE role ADD COLUMN IF NOT EXISTS description VARCHAR(500);
ALTER TABLE role ADD COLUMN IF NOT EXISTS category VARCHAR(80);
ALTER TABLE role ADD COLUMN IF NOT EXISTS is_system BOOLEAN NOT NULL DEFAULT FALSE;
CREATE UNIQUE INDEX IF NOT EXISTS uq_role_code ON role(code) WHERE code IS NOT NULL;

CREATE TABLE IF NOT EXISTS commercial_module_dependency (
    module_id BIGINT NOT NULL REFERENCES commercial_module(id) ON DELETE CASCADE,
    required_module_id BIGINT NOT NULL REFERENCES commercial_module(id) ON DELETE RESTRICT,
    CONSTRAINT pk_commercial_module_dependency PRIMARY KEY (module_id, required_module_id),
    CONSTRAINT ck_commercial_module_dependency_self CHECK (module_id <> required_module_id)
);

CREATE TABLE IF NOT EXISTS commercial_module_role (
    module_id BIGINT NOT NULL REFERENCES commercial_module(id) ON DELETE CASCADE,
    role_id BIGINT NOT NULL REFERENCES role(id) ON DELETE CASCADE,
    access_level VARCHAR(40) NOT NULL DEFAULT 'Manager',
    is_recommended BOOLEAN NOT NULL DEFAULT FALSE,
    CONSTRAINT pk_commercial_module_role PRIMARY KEY (module_id, role_id)
);

UPDATE commercial_module module
SET icon = catalog.icon,
    monthly_price = catalog.monthly_price,
    annual_price = catalog.annual_price,
    is_public = catalog.is_public,
    is_featured = catalog.is_featured,
    features_json = catalog.features::jsonb
FROM (
    VALUES
        ('CORE_PLATFORM', 'bi bi-grid-1x2', 0.00, 0.00, TRUE, FALSE,
         '["Gestao de usuarios e empresas","Controle de acesso por perfis","Painel e configuracoes essenciais"]'),
        ('PRODUCTS', 'bi bi-box-seam', 49.00, 490.00, TRUE, FALSE,
         '["Cadastro de produtos","Organizacao do catalogo","Base para estoque e vendas"]'),
        ('HR_CORE', 'bi bi-people', 99.00, 990.00, TRUE, TRUE,
         '["Colaboradores e cargos","Ausencias e documentos","Beneficios e historico funcional"]'),
        ('PAYROLL', 'bi bi-cash-stack', 129.00, 1290.00, TRUE, FALSE,
         '["Folha de pagamento","Rubricas configuraveis","Tabelas legais"]'),
        ('RECRUITMENT', 'bi bi-person-search', 79.00, 790.00, TRUE, FALSE,
         '["Vagas e candidatos","Entrevistas e avaliacoes","Propostas e funil de selecao"]'),
        ('ONBOARDING', 'bi bi-person-check', 49.00, 490.00, TRUE, FALSE,
         '["Jornadas de admissao","Tarefas e documentos","Acompanhamento do onboarding"]'),
        ('TIME_ATTENDANCE', 'bi bi-clock-history', 89.00, 890.00, TRUE, FALSE,
         '["Jornadas e marcacoes","Ajustes e aprovacoes","Banco de horas"]'),
        ('HEALTHCARE_CORE', 'bi bi-heart-pulse', 179.00, 1790.00, TRUE, TRUE,
         '["Pacientes e agenda","Prontuario clinico","Atendimentos e historico"]'),
        ('HEALTHCARE_TEMPLATES', 'bi bi-journal-medical', 49.00, 490.00, TRUE, FALSE,
         '["Modelos por especialidade","Documentos clinicos","Padronizacao de atendimento"]'),
        ('PDF_EXPORTS', 'bi bi-file-earmark-pdf', 29.00, 290.00, TRUE, FALSE,
         '["Documentos profissionais","Holerites e relatorios","Exportacao segura em PDF"]'),
        ('FINANCE_CORE', 'bi bi-graph-up-arrow', 129.00, 1290.00, TRUE, TRUE,
         '["Contas a pagar e receber","Baixas e fluxo financeiro","Aging e integracao operacional"]'),
        ('FISCAL_DOCUMENTS', 'bi bi-receipt', 149.00, 1490.00, TRUE, FALSE,
         '["Documentos fiscais","XML e eventos","Integracao fiscal"]'),
        ('ACCOUNTING_CORE', 'bi bi-calculator', 149.00, 1490.00, TRUE, FALSE,
         '["Partidas dobradas","Centros de custo","Lancamentos por competencia"]'),
        ('SPED_FISCAL_EFD_ICMS_IPI', 'bi bi-file-earmark-ruled', 99.00, 990.00, TRUE, FALSE,
         '["Geracao EFD ICMS/IPI","Validacoes fiscais","Historico de lotes"]'),
        ('COMMERCIAL_CRM_SERVICE_ORDERS', 'bi bi-briefcase', 129.00, 1290.00, TRUE, TRUE,
         '["CRM e oportunidades","Pipeline comercial","Ordens de servico"]'),
        ('AUTOMATION_CORE', 'bi bi-robot', 199.00, 1990.00, TRUE, FALSE,
         '["Automacoes isoladas","Historico de execucao","Monitoramento operacional"]'),
        ('WORKSHOP_PRICING_QUOTES', 'bi bi-wrench-adjustable-circle', 149.00, 1490.00, TRUE, TRUE,
         '["Custo homem-hora","Servicos e tempos tecnicos","Orcamentos, aprovacao e auditoria"]')
) AS catalog(code, icon, monthly_price, annual_price, is_public, is_featured, features)
WHERE module.code = catalog.code;

INSERT INTO commercial_module_dependency (module_id, required_module_id)
SELECT module.id, required.id
FROM (
    VALUES
        ('PAYROLL', 'HR_CORE'),
        ('RECRUITMENT', 'HR_CORE'),
        ('ONBOARDING', 'HR_CORE'),
        ('TIME_ATTENDANCE', 'HR_CORE'),
        ('HEALTHCARE_TEMPLATES', 'HEALTHCARE_CORE'),
        ('SPED_FISCAL_EFD_ICMS_IPI', 'FISCAL_DOCUMENTS')
) dependency(module_code, required_code)
JOIN commercial_module module ON module.code = dependency.module_code
JOIN commercial_module required ON required.code = dependency.required_code
ON CONFLICT DO NOTHING;

INSERT INTO role (name, code, display_name, description, category, is_system, register_date, active)
VALUES
    ('Company Administrator', 'COMPANY_ADMIN', 'Administrador da Empresa', 'Administra usuarios, perfis, assinatura e todos os modulos contratados.', 'Administracao', TRUE, NOW(), TRUE),
    ('Product Manager', 'PRODUCT_MANAGER', 'Gestor de Produtos', 'Gerencia catalogo de produtos e operacoes relacionadas.', 'Operacao', TRUE, NOW(), TRUE),
    ('People Manager', 'PEOPLE_MANAGER', 'Gestor de Pessoas', 'Gerencia colaboradores, cargos, documentos, ausencias e beneficios.', 'Pessoas', TRUE, NOW(), TRUE),
    ('Payroll Manager', 'PAYROLL_MANAGER', 'Gestor de Folha', 'Configura e processa folha de pagamento e rubricas.', 'Pessoas', TRUE, NOW(), TRUE),
    ('Recruitment Manager', 'RECRUITMENT_MANAGER', 'Gestor de Recrutamento', 'Gerencia vagas, candidatos, entrevistas e propostas.', 'Pessoas', TRUE, NOW(), TRUE),
    ('Onboarding Manager', 'ONBOARDING_MANAGER', 'Gestor de Onboarding', 'Gerencia jornadas de admissao e integracao.', 'Pessoas', TRUE, NOW(), TRUE),
    ('Time Attendance Manager', 'TIME_ATTENDANCE_MANAGER', 'Gestor de Ponto', 'Gerencia jornadas, marcacoes, ajustes e banco de horas.', 'Pessoas', TRUE, NOW(), TRUE),
    ('Healthcare Manager', 'HEALTHCARE_MANAGER', 'Gestor de Saude', 'Administra a operacao clinica e os prontuarios.', 'Saude', TRUE, NOW(), TRUE),
    ('Fiscal Manager', 'FISCAL_MANAGER', 'Gestor Fiscal', 'Gerencia documentos, eventos e obrigacoes fiscais.', 'Fiscal e Contabil', TRUE, NOW(), TRUE),
    ('Accounting Manager', 'ACCOUNTING_MANAGER', 'Gestor Contabil', 'Gerencia lancamentos, conciliacoes e centros de custo.', 'Fiscal e Contabil', TRUE, NOW(), TRUE),
    ('Commercial Manager', 'COMMERCIAL_MANAGER', 'Gestor Comercial', 'Gerencia CRM, oportunidades e ordens de servico.', 'Comercial', TRUE, NOW(), TRUE),
    ('Automation Manager', 'AUTOMATION_MANAGER', 'Gestor de Automacoes', 'Configura, executa e acompanha automacoes.', 'Automacoes', TRUE, NOW(), TRUE),
    ('Workshop Manager', 'WORKSHOP_MANAGER', 'Gestor de Oficina', 'Administra precificacao, equipe, catalogo e resultados da oficina.', 'Oficina', TRUE, NOW(), TRUE),
    ('Workshop Service Advisor', 'WORKSHOP_ADVISOR', 'Consultor de Servicos', 'Atende clientes e prepara orcamentos da oficina.', 'Oficina', TRUE, NOW(), TRUE),
    ('Workshop Auditor', 'WORKSHOP_AUDITOR', 'Auditor de Oficina', 'Consulta orcamentos, referencias e desvios de precificacao.', 'Oficina', TRUE, NOW(), TRUE)
ON CONFLICT (name) DO UPDATE SET
    code = EXCLUDED.code,
    display_name = EXCLUDED.display_name,
    description = EXCLUDED.description,
    category = EXCLUDED.category,
    is_system = TRUE,
    active = TRUE;

UPDATE role SET code = 'PLATFORM_ADMIN', display_name = 'Administrador da Plataforma',
    description = 'Perfil tecnico com acesso administrativo integral.', category = 'Administracao', is_system = TRUE
WHERE name = 'Administrator';
UPDATE role SET code = 'FINANCE_MANAGER', display_name = 'Gestor Financeiro',
    description = 'Gerencia contas a pagar e receber, baixas e fluxo financeiro.', category = 'Financeiro', is_system = TRUE
WHERE name = 'Finance Manager';

INSERT INTO commercial_module_role (module_id, role_id, access_level, is_recommended)
SELECT module.id, role.id, relation.access_level, relation.is_recommended
FROM (
    VALUES
        ('PRODUCTS', 'PRODUCT_MANAGER', 'Manager', TRUE),
        ('HR_CORE', 'PEOPLE_MANAGER', 'Manager', TRUE),
        ('PAYROLL', 'PAYROLL_MANAGER', 'Manager', TRUE),
        ('RECRUITMENT', 'RECRUITMENT_MANAGER', 'Manager', TRUE),
        ('ONBOARDING', 'ONBOARDING_MANAGER', 'Manager', TRUE),
        ('TIME_ATTENDANCE', 'TIME_ATTENDANCE_MANAGER', 'Manager', TRUE),
        ('HEALTHCARE_CORE', 'HEALTHCARE_MANAGER', 'Manager', TRUE),
        ('HEALTHCARE_TEMPLATES', 'HEALTHCARE_MANAGER', 'Manager', TRUE),
        ('FINANCE_CORE', 'FINANCE_MANAGER', 'Manager', TRUE),
        ('FISCAL_DOCUMENTS', 'FISCAL_MANAGER', 'Manager', TRUE),
        ('SPED_FISCAL_EFD_ICMS_IPI', 'FISCAL_MANAGER', 'Manager', TRUE),
        ('ACCOUNTING_CORE', 'ACCOUNTING_MANAGER', 'Manager', TRUE),
        ('COMMERCIAL_CRM_SERVICE_ORDERS', 'COMMERCIAL_MANAGER', 'Manager', TRUE),
        ('AUTOMATION_CORE', 'AUTOMATION_MANAGER', 'Manager', TRUE),
        ('WORKSHOP_PRICING_QUOTES', 'WORKSHOP_MANAGER', 'Manager', TRUE),
        ('WORKSHOP_PRICING_QUOTES', 'WORKSHOP_ADVISOR', 'Operator', FALSE),
        ('WORKSHOP_PRICING_QUOTES', 'WORKSHOP_AUDITOR', 'Viewer', FALSE)
) relation(module_code, role_code, access_level, is_recommended)
JOIN commercial_module module ON module.code = relation.module_code
JOIN role ON role.code = relation.role_code
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
CROSS JOIN menu
WHERE role.code = 'COMPANY_ADMIN'
  AND menu.active = TRUE
  AND COALESCE(menu.path, '') NOT IN ('/admin/companies/list', '/admin/menus/list')
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT relation.role_id, module_menu.menu_id
FROM commercial_module_role relation
JOIN commercial_module_menu module_menu ON module_menu.module_id = relation.module_id
JOIN role ON role.id = relation.role_id
WHERE role.code NOT IN ('WORKSHOP_ADVISOR', 'WORKSHOP_AUDITOR')
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON menu.path IN (
    '/workshop/dashboard', '/workshop/services', '/workshop/customers',
    '/workshop/mechanics', '/workshop/quotes'
)
WHERE role.code = 'WORKSHOP_ADVISOR'
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON menu.path IN ('/workshop/dashboard', '/workshop/quotes', '/workshop/audit')
WHERE role.code = 'WORKSHOP_AUDITOR'
ON CONFLICT DO NOTHING;

INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
SELECT 'Planos e Modulos', '/admin/subscription/modules', 'bi bi-bag-check',
       parent.id, 90, EXTRACT(EPOCH FROM NOW())::bigint, TRUE, NOW()
FROM menu parent
WHERE parent.name = 'Administrar' AND parent.parent_menu_id IS NULL
  AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/admin/subscription/modules');

INSERT INTO commercial_module_menu (module_id, menu_id)
SELECT module.id, menu.id
FROM commercial_module module
JOIN menu ON menu.path = '/admin/subscription/modules'
WHERE module.code = 'CORE_PLATFORM'
ON CONFLICT DO NOTHING;

INSERT INTO role_menu_permission (role_id, menu_id)
SELECT role.id, menu.id
FROM role
JOIN menu ON menu.path = '/admin/subscription/modules'
WHERE role.code IN ('PLATFORM_ADMIN', 'COMPANY_ADMIN')
ON CONFLICT DO NOTHING;

UPDATE "user"
SET context_version = COALESCE(context_version, 0) + 1
WHERE active = TRUE;
""");
    }
}
