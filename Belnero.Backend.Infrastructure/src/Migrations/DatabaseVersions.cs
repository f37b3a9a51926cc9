/*
 * Gives each database schema step an integer, numbered 1 to 57 in declaration order with no gaps
 * or repeats. The class is abstract and holds only constants, so it is read through its type name
 * and never instantiated.
 */
namespace Belnero.Backend.Infrastructure.Migrations;

public abstract class DatabaseVersions
{
    /// <summary>
    /// These values are const, so any assembly that reads one embeds the number when it is
    /// compiled. Changing a value here reaches other assemblies only after they are rebuilt.
    /// </summary>
    public const int TABLE_USER = 1;
    public const int TABLE_PRODUCTS = 2;
    public const int TABLE_STATUS = 3;
    public const int TABLE_JOBS_UPDATE = 4;
    public const int TABLE_MENU_DISPLAY_ORDER = 5;
    /// <summary>
    /// Each name appears once and each value appears once, so no two entries share a number.
    /// </summary>
    public const int TABLE_USER_STATUS_DEFAULT = 6;
    public const int TABLE_USER_INVITATION = 7;
    public const int TABLE_COMPANY_MANAGEMENT = 8;
    public const int TABLE_HUMAN_RESOURCES_MENU = 9;
    public const int TABLE_EMPLOYEE_PROFILE = 10;
    public const int TABLE_HUMAN_RESOURCES_JOBS_MENU = 11;
    public const int TABLE_HUMAN_RESOURCES_LEAVE_REQUESTS = 12;
    public const int TABLE_HUMAN_RESOURCES_EMPLOYEE_DOCUMENTS = 13;
    public const int TABLE_HUMAN_RESOURCES_EMPLOYEE_BENEFITS = 14;
    public const int TABLE_HUMAN_RESOURCES_PAYROLL_RECORDS = 15;
    public const int TABLE_PAYROLL_SETTINGS_RUBRICS = 16;
    public const int TABLE_RECRUITMENT_SELECTION = 17;
    public const int TABLE_HUMAN_RESOURCES_ONBOARDING = 18;
    public const int TABLE_TIME_ATTENDANCE = 19;
    public const int TABLE_COMMERCIAL_MODULES = 20;
    public const int TABLE_ROLE_MENU_PERMISSIONS = 21;
    public const int TABLE_HEALTHCARE_CORE = 22;
    public const int TABLE_PDF_EXPORTS_MODULE = 23;
    public const int TABLE_FINANCE_MODULE = 24;
    public const int TABLE_FINANCE_PAYABLES = 25;
    public const int TABLE_FISCAL_ACCOUNTING_MODULE = 26;
    public const int TABLE_SPED_FISCAL_MODULE = 27;
    public const int TABLE_COMMERCIAL_CRM_SERVICE_ORDERS = 28;
    public const int TABLE_FISCAL_XML_IMPORT_ITEMS = 29;
    public const int TABLE_USER_GOOGLE_AUTH = 30;
    public const int TABLE_EXECUTIVE_DASHBOARDS = 31;
    public const int TABLE_AUTOMATIONS_MODULE = 32;
    public const int TABLE_AUTOMATION_RUN_HISTORY = 33;
    /// <summary>
    /// Names without the TABLE_ prefix continue the same single sequence; a different prefix does
    /// not start a separate numbering.
    /// </summary>
    public const int ALIGN_RELATIONAL_SCHEMA = 34;
    public const int TABLE_WORKSHOP_PRICING = 35;
    public const int COMMERCIAL_CATALOG_CHECKOUT_ROLES = 36;
    public const int COMMERCIAL_MODULE_ACCESS_ENFORCEMENT = 37;
    public const int TABLE_BELNERO_DEVOPS_REPOSITORIES = 38;
    public const int DEMO_COMPANIES_AND_ORGANIZATION_SWITCH = 39;
    public const int NORMALIZE_PDF_EXPORT_MENU_LICENSING = 40;
    public const int BELNERO_DEVOPS_PIPELINES = 41;
    public const int BELNERO_DEVOPS_DEPLOYMENT_AGENTS = 42;
    public const int BELNERO_DEVOPS_REPOSITORY_ACCESS = 43;
    public const int BELNERO_DEVOPS_RELEASES = 44;
    /// <summary>
    /// This entry sits between entries with another prefix, so the numbers follow declaration order
    /// and not grouping by name.
    /// </summary>
    public const int DEMO_ADMINISTRATOR_CREDENTIALS = 45;
    public const int BELNERO_DEVOPS_RELEASE_ENVIRONMENTS = 46;
    public const int BELNERO_DEVOPS_RELEASE_COMPONENTS = 47;
    public const int BELNERO_DEVOPS_RELEASE_IMMUTABLE_SOURCE = 48;
    public const int BELNERO_DEVOPS_RELEASE_IMMUTABLE_DEFINITION = 49;
    public const int BELNERO_DEVOPS_RELEASE_ENVIRONMENT_VARIABLES = 50;
    public const int BELNERO_DEVOPS_RELEASE_PROXY_ALLOWED_HOSTS = 51;
    public const int BELNERO_DEVOPS_INCREMENTAL_FRONTEND_DEPLOY = 52;
    public const int BELNERO_DEVOPS_DEPLOYMENT_APPROVALS = 53;
    public const int BELNERO_DEVOPS_RELEASE_STATUS_RECONCILIATION = 54;
    public const int BELNERO_DEVOPS_AGENT_AUTHENTICATION = 55;
    public const int BELNERO_DEVOPS_PUBLIC_ENDPOINTS = 56;
    /// <summary>
    /// This is the highest value. A new entry would take 58 to keep the sequence dense and
    /// ascending.
    /// </summary>
    public const int BELNERO_DEVOPS_FRONTEND_ENVIRONMENT_DEPLOY = 57;
}
