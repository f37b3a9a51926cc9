/*
 * Builds the initial database schema and its seed data as a FluentMigrator migration. Up first
 * creates the entity tables for addresses, documents, users, companies, phones, emails, menus,
 * jobs, roles and claims, then the link tables that join them through composite primary keys and
 * cascading foreign keys. Once the tables exist, it inserts claims, roles, role grants, menus and
 * jobs, then a default administrator with a company, a role, a job and menu access. Seed rows find
 * each other by name, email or trade name rather than by id. The foreign keys between user,
 * company, address and document come last, after both sides of the mutual user–company reference
 * exist. Several seed steps use PostgreSQL-only SQL such as ON CONFLICT, UPDATE ... FROM, LIMIT
 * and NOW().
 */
using FluentMigrator;
using System.Data;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Version number 1 places this migration first in FluentMigrator's ordering. The runner records
/// each applied version, so Up runs once per database and is skipped on later runs.
/// </summary>
[Migration(1, "Create User, Address and Document tables")]
public class Version0000001 : VersionBase
{
    /// <summary>
    /// Steps run in dependency order. Each link table is created after the tables its foreign keys
    /// point at, because those keys are declared inside the same method. Seeds run only after every
    /// table exists, because later seeds look up earlier rows by name.
    /// </summary>
    public override void Up()
    {
        Address();
        Document();
        // User is created before Company, yet user.current_company_id and company.id_user_owner
        // point at each other. Neither of those keys is declared in the table methods;
        // UserCompanyForeignKeys adds both at the end.
        User();
        Company();
        Phone();
        // CompanyPhone needs both company and phone to exist already. The same holds for
        // UserPhone, UserEmail, CompanyEmail, RoleClaim, UserMenuRole, UserRole and UserCompanyJob
        // against their own targets.
        CompanyPhone();
        UserPhone();
        Email();
        UserEmail();
        CompanyEmail();
        Menu();
        Job();
        Role();
        Claim();
        RoleClaim();
        UserMenuRole();
        UserRole();
        UserCompanyJob();
        // Seed order matters. SeedRoleClaims joins claims and roles by name, and SeedDefaultAdmin
        // joins roles, jobs and menus by name. A seed moved ahead of the rows it looks up would
        // match nothing and insert nothing, without raising an error.
        SeedClaims();
        SeedRoles();
        SeedRoleClaims();
        SeedMenus();
        SeedJobs();
        // SeedDefaultAdmin runs before UserCompanyForeignKeys, so its user and company rows are
        // inserted without those six keys in place. PostgreSQL checks the existing rows when each
        // key is added in the next step.
        SeedDefaultAdmin();
        UserCompanyForeignKeys();
    }
    /// <summary>
    /// Keeps the user's address, document and current company as nullable ids whose foreign keys
    /// are added later. The id column those keys and the link tables target is not listed here, so
    /// the migration depends on CreateTable providing it.
    /// </summary>
    private void User()
    {
        CreateTable("user")
            .WithColumn("name").AsString(50).NotNullable()
            .WithColumn("email").AsString(50).NotNullable()
            .WithColumn("password").AsString(2000).NotNullable()
            .WithColumn("user_identifier").AsGuid().NotNullable()
            .WithColumn("id_address").AsInt64().Nullable()
            .WithColumn("id_document").AsInt64().Nullable()
            .WithColumn("context_version").AsInt32().Nullable()
            .WithColumn("current_company_id").AsInt64().Nullable();
        // The unique index means two users can never share a user_identifier Guid; an insert
        // repeating one fails.
        Create.Index("ix_user_user_identifier").OnTable("user").OnColumn("user_identifier").Unique();
    }

    /// <summary>
    /// Only complement may be null. Users and companies point here through their own id_address
    /// columns, and those keys have no cascade rule. Deleting an address that is still referenced
    /// is therefore rejected.
    /// </summary>
    private void Address()
    {
        CreateTable("address")
            .WithColumn("street").AsString(150).NotNullable()
            .WithColumn("number").AsString(10).NotNullable()
            .WithColumn("complement").AsString(50).Nullable()
            .WithColumn("neighborhood").AsString(100).NotNullable()
            .WithColumn("city").AsString(100).NotNullable()
            .WithColumn("state").AsString(50).NotNullable()
            .WithColumn("country").AsString(100).NotNullable()
            .WithColumn("zip_code").AsString(20).NotNullable();
    }

    /// <summary>
    /// Holds one identity document per row, with type, number, state and country required and
    /// issuer, issue_date and birth_date optional. Users and companies reference documents, not the
    /// reverse, so one document row can back several of them.
    /// </summary>
    private void Document()
    {
        CreateTable("document")
            .WithColumn("type").AsString(50).NotNullable()
            .WithColumn("number").AsString(50).NotNullable()
            .WithColumn("issuer").AsString(100).Nullable()
            .WithColumn("issue_date").AsDate().Nullable()
            .WithColumn("birth_date").AsDate().Nullable()
            .WithColumn("state").AsString(50).NotNullable()
            .WithColumn("country").AsString(100).NotNullable();
    }

    /// <summary>
    /// Besides the company_phone and company_email link tables, company keeps one inline email and
    /// phone of its own. id_user_owner names the owning user; its foreign key is added by
    /// UserCompanyForeignKeys once user exists.
    /// </summary>
    private void Company()
    {
        CreateTable("company")
            .WithColumn("corporate_name").AsString(200).NotNullable()
            .WithColumn("trade_name").AsString(200).NotNullable()
            .WithColumn("email").AsString(100).Nullable()
            .WithColumn("phone").AsString(20).Nullable()
            .WithColumn("website").AsString(200).Nullable()
            .WithColumn("id_address").AsInt64().Nullable()
            .WithColumn("id_document").AsInt64().Nullable()
            .WithColumn("id_user_owner").AsInt64().Nullable();
    }

    /// <summary>
    /// Phone numbers are stored as rows of their own that users and companies reach through link
    /// tables, so one number can serve several owners.
    /// </summary>
    private void Phone()
    {
        CreateTable("phone")
            .WithColumn("number").AsString(20).NotNullable()
            .WithColumn("extension").AsString(10).Nullable();
        // The constraint spans number and extension, so one number may appear with several
        // extensions. PostgreSQL treats NULLs as distinct by default, so rows repeating a number
        // with a null extension do not collide under this constraint.
        Create.UniqueConstraint("uq_phone_number_extension").OnTable("phone").Columns(new[] { "number", "extension" });
    }

    /// <summary>
    /// Joins companies to phones. phone_type sits on the link rather than on the phone, so a shared
    /// number can be typed differently for each company.
    /// </summary>
    private void CompanyPhone()
    {
        Create
          .Table("company_phone")
          .WithColumn("company_id").AsInt64().NotNullable()
          .WithColumn("phone_id").AsInt64().NotNullable()
          .WithColumn("phone_type").AsString(50).Nullable();
        // The composite key allows a given company–phone pair only once. A second row for the same
        // pair with another phone_type is rejected as a duplicate.
        Create.PrimaryKey("pk_company_phone").OnTable("company_phone").Columns("company_id", "phone_id");

        // Both keys cascade on delete and update. Deleting a company or a phone removes its link
        // rows, but deleting a company leaves the phone row in place.
        Create
            .ForeignKey("fk_companyphone_company")
            .FromTable("company_phone").ForeignColumn("company_id")
            .ToTable("company").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_companyphone_phone")
            .FromTable("company_phone").ForeignColumn("phone_id")
            .ToTable("phone").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);
    }

    /// <summary>
    /// Joins users to phones the same way CompanyPhone joins companies, with the type kept on the
    /// link row.
    /// </summary>
    private void UserPhone()
    {
        Create
          .Table("user_phone")
          .WithColumn("user_id").AsInt64().NotNullable()
          .WithColumn("phone_id").AsInt64().NotNullable()
          .WithColumn("phone_type").AsString(50).Nullable();
        // The composite key allows each user–phone pair once, whatever phone_type it carries.
        Create.PrimaryKey("pk_user_phone").OnTable("user_phone").Columns("user_id", "phone_id");

        // Cascading removes a deleted user's phone links. The phone rows themselves stay, since
        // other users or companies may still link to them.
        Create
            .ForeignKey("fk_userphone_user")
            .FromTable("user_phone").ForeignColumn("user_id")
            .ToTable("user").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_userphone_phone")
            .FromTable("user_phone").ForeignColumn("phone_id")
            .ToTable("phone").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);
    }

    /// <summary>
    /// Email addresses are rows of their own, reached through user_email and company_email, so one
    /// address can belong to several users and companies.
    /// </summary>
    private void Email()
    {
        CreateTable("email")
            .WithColumn("address").AsString(100).NotNullable();
        // Because address is unique, inserting an address that already exists fails. Callers have
        // to reuse the existing row's id for the new link.
        Create.UniqueConstraint("uq_email_address").OnTable("email").Column("address");
    }

    /// <summary>
    /// Joins users to email rows; email_type lives on the link, so the same address can carry a
    /// different type per user.
    /// </summary>
    private void UserEmail()
    {
        Create
          .Table("user_email")
          .WithColumn("user_id").AsInt64().NotNullable()
          .WithColumn("email_id").AsInt64().NotNullable()
          .WithColumn("email_type").AsString(50).Nullable();
        // Each user–email pair can be linked once.
        Create.PrimaryKey("pk_user_email").OnTable("user_email").Columns("user_id", "email_id");

        // Deleting a user or an email row removes the matching link rows through the cascade.
        Create
            .ForeignKey("fk_useremail_user")
            .FromTable("user_email").ForeignColumn("user_id")
            .ToTable("user").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_useremail_email")
            .FromTable("user_email").ForeignColumn("email_id")
            .ToTable("email").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);
    }

    /// <summary>
    /// Mirrors UserEmail for companies: a composite key over company and email, and a type stored
    /// on the link.
    /// </summary>
    private void CompanyEmail()
    {
        Create
          .Table("company_email")
          .WithColumn("company_id").AsInt64().NotNullable()
          .WithColumn("email_id").AsInt64().NotNullable()
          .WithColumn("email_type").AsString(50).Nullable();
        Create.PrimaryKey("pk_company_email").OnTable("company_email").Columns("company_id", "email_id");

        // The cascade from company removes only its email links, not the shared email rows.
        Create
            .ForeignKey("fk_companyemail_company")
            .FromTable("company_email").ForeignColumn("company_id")
            .ToTable("company").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_companyemail_email")
            .FromTable("company_email").ForeignColumn("email_id")
            .ToTable("email").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);
    }

    /// <summary>
    /// Holds a menu tree in which each row points at its parent. In the seeds, top-level rows have
    /// null parent_menu_id and null path, while children carry a route path.
    /// </summary>
    private void Menu()
    {
        CreateTable("menu")
            .WithColumn("name").AsString(100).NotNullable()
            .WithColumn("path").AsString(200).Nullable()
            .WithColumn("icon").AsString(100).Nullable()
            .WithColumn("parent_menu_id").AsInt64().Nullable()
            .WithColumn("context_version").AsInt64().Nullable();

        // The self-reference has no cascade rule. Deleting a menu that still has children is
        // rejected until the children are removed or moved to another parent.
        Create
            .ForeignKey("fk_menu_parent")
            .FromTable("menu").ForeignColumn("parent_menu_id")
            .ToTable("menu").PrimaryColumn("id");
    }

    /// <summary>
    /// Links companies to menus with one row per pair. Both keys cascade, so deleting either side
    /// removes the link.
    /// </summary>
    private void CompanyMenu()
    {
        Create
            .Table("company_menu")
            .WithColumn("company_id").AsInt64().NotNullable()
            .WithColumn("menu_id").AsInt64().NotNullable();

        Create.PrimaryKey("pk_company_menu").OnTable("company_menu").Columns("company_id", "menu_id");

        Create
            .ForeignKey("fk_companymenu_company")
            .FromTable("company_menu").ForeignColumn("company_id")
            .ToTable("company").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_companymenu_menu")
            .FromTable("company_menu").ForeignColumn("menu_id")
            .ToTable("menu").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);
    }

    /// <summary>
    /// Job titles must be unique. SeedJobs fails on a repeated name, and SeedDefaultAdmin finds its
    /// job by exact name.
    /// </summary>
    private void Job()
    {
        CreateTable("job").WithColumn("name").AsString(100).NotNullable();
        Create.UniqueConstraint("uq_job_name").OnTable("job").Column("name");
    }

    /// <summary>
    /// Role names are unique, which lets SeedRoleClaims and SeedDefaultAdmin pick a single role by
    /// name.
    /// </summary>
    private void Role()
    {
        CreateTable("role").WithColumn("name").AsString(100).NotNullable();
        Create.UniqueConstraint("uq_role_name").OnTable("role").Column("name");
    }

    /// <summary>
    /// Claim names are unique and follow a resource.action pattern, up to 150 characters.
    /// </summary>
    private void Claim()
    {
        CreateTable("claim").WithColumn("name").AsString(150).NotNullable();
        Create.UniqueConstraint("uq_claim_name").OnTable("claim").Column("name");
    }

    /// <summary>
    /// Many-to-many grants between roles and claims. The composite key means a claim is granted to
    /// a role at most once.
    /// </summary>
    private void RoleClaim()
    {
        Create
          .Table("role_claim")
          .WithColumn("role_id").AsInt64().NotNullable()
          .WithColumn("claim_id").AsInt64().NotNullable();
        Create.PrimaryKey("pk_role_claim").OnTable("role_claim").Columns("role_id", "claim_id");

        // Deleting a role or a claim drops its grant rows through the cascade.
        Create
            .ForeignKey("fk_roleclaim_role")
            .FromTable("role_claim").ForeignColumn("role_id")
            .ToTable("role").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_roleclaim_claim")
            .FromTable("role_claim").ForeignColumn("claim_id")
            .ToTable("claim").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);
    }

    /// <summary>
    /// Each row grants a role on a menu within a company. The three-column key allows a given
    /// triple once, while a company can grant several roles on the same menu.
    /// </summary>
    private void UserMenuRole()
    {
        Create
          .Table("user_menu_role")
          .WithColumn("company_id").AsInt64().NotNullable()
          .WithColumn("menu_id").AsInt64().NotNullable()
          .WithColumn("role_id").AsInt64().NotNullable();
        Create.PrimaryKey("pk_user_menu_role").OnTable("user_menu_role")
          .Columns("company_id", "menu_id", "role_id");

        // All three keys cascade, so removing a company, a menu or a role removes every grant that
        // mentions it.
        Create
            .ForeignKey("fk_usermenurole_company")
            .FromTable("user_menu_role").ForeignColumn("company_id")
            .ToTable("company").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_usermenurole_menu")
            .FromTable("user_menu_role").ForeignColumn("menu_id")
            .ToTable("menu").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_usermenurole_role")
            .FromTable("user_menu_role").ForeignColumn("role_id")
            .ToTable("role").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        // Supports reading all grant rows for one company.
        Create.Index("ix_umr_user_company").OnTable("user_menu_role")
            .OnColumn("company_id").Ascending();
        // Supports reading the roles granted on a given menu within a given company, matching on
        // company first and then menu.
        Create.Index("ix_umr_company_menu").OnTable("user_menu_role")
            .OnColumn("company_id").Ascending()
            .OnColumn("menu_id").Ascending();
    }

    /// <summary>
    /// Assigns roles to users. The composite key lets a user hold many roles but each role only
    /// once.
    /// </summary>
    private void UserRole()
    {
        Create
          .Table("user_role")
          .WithColumn("user_id").AsInt64().NotNullable()
          .WithColumn("role_id").AsInt64().NotNullable();
        // SeedDefaultAdmin's ON CONFLICT DO NOTHING depends on this key to skip a user–role pair
        // that already exists.
        Create.PrimaryKey("pk_user_role").OnTable("user_role").Columns("user_id", "role_id");

        Create
            .ForeignKey("fk_userrole_user")
            .FromTable("user_role").ForeignColumn("user_id")
            .ToTable("user").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_userrole_role")
            .FromTable("user_role").ForeignColumn("role_id")
            .ToTable("role").PrimaryColumn("id").OnDeleteOrUpdate(Rule.Cascade);
    }

    /// <summary>
    /// Inserts 89 claims, one row per call, each named resource.action, for example invoice.create.
    /// register_date comes from DateTime.UtcNow on the application side and is read anew for every
    /// row. register_date and active are not declared in Claim, so they must come from CreateTable.
    /// A repeated name would break uq_claim_name and abort the migration.
    /// </summary>
    private void SeedClaims()
    {
        Insert.IntoTable("claim").Row(new { name = "user.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "user.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "user.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "user.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "role.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "role.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "role.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "role.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "claim.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "claim.assign", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "audit.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "audit.export", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "settings.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "invoice.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "invoice.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "invoice.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "invoice.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "payment.register", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "payment.refund", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "expense.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "expense.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "expense.approve", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "expense.reject", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "bankaccount.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "bankaccount.reconcile", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ledger.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ledger.close", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ledger.export", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "tax.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "tax.submit", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "product.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "product.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "product.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "product.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "stock.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "stock.adjust", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "warehouse.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "warehouse.transfer", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "purchaseorder.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "purchaseorder.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "purchaseorder.approve", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "purchaseorder.cancel", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "supplier.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "supplier.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "supplier.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "supplier.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "lead.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "lead.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "lead.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "lead.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "opportunity.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "opportunity.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "opportunity.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "opportunity.closewon", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "opportunity.closelost", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "customer.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "customer.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "customer.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "customer.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "contract.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "contract.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "contract.renew", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "contract.cancel", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "project.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "project.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "project.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "project.delete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "task.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "task.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "task.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "task.complete", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "timesheet.log", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "timesheet.approve", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "resource.allocate", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ticket.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ticket.create", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ticket.update", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ticket.close", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "ticket.reopen", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "sla.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "sla.configure", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "knowledgebase.view", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "knowledgebase.create", register_date = DateTime.UtcNow, active = true });
        // SeedRoleClaims grants none of the report claims to any role except Administrator, which
        // receives them through its cross join.
        Insert.IntoTable("claim").Row(new { name = "report.finance", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "report.sales", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "report.inventory", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "report.projects", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "report.support", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("claim").Row(new { name = "report.custom", register_date = DateTime.UtcNow, active = true });
    }

    /// <summary>
    /// Inserts 39 job titles. "Administrador" is the one SeedDefaultAdmin links to by exact name,
    /// so renaming it here leaves the admin without a job row.
    /// </summary>
    private void SeedJobs()
    {
        Insert.IntoTable("job").Row(new { name = "Treinamento", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Administrador", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Advogado", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Agrônomo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Analista de Sistemas", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Arquiteto", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Assistente Social", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Bibliotecário", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Biólogo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Contador", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Dentista", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Designer Gráfico", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Desenvolvedor de Software", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Economista", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Educador Físico", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Engenheiro Civil", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Engenheiro Eletricista", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Farmacêutico", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Fisioterapeuta", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Fonoaudiólogo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Geógrafo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Geólogo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Jornalista", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Médico", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Médico Veterinário", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Nutricionista", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Odontologista", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Pedagogo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Psicólogo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Publicitário", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Químico", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Recepcionista", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Redator", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = " Secretario Executivo", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Técnico em Enfermagem", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Técnico em Informática", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Terapeuta Ocupacional", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Veterinário", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("job").Row(new { name = "Zootecnista", register_date = DateTime.UtcNow, active = true });
    }

    /// <summary>
    /// Runs one PostgreSQL script that creates or reconciles the default administrator. It inserts
    /// the user only when its email is absent. It inserts an owned company only when no company has
    /// the same upper-cased trade name, then updates the lowest-id such company and points the
    /// user's current_company_id at a company with that trade name. Role, job and menu rows rely on
    /// the composite primary keys through ON CONFLICT DO NOTHING. The final insert grants
    /// Administrator on every active menu: the seven menus SeedMenus inserts, hence seven rows.
    /// </summary>
    private void SeedDefaultAdmin()
    {
        // Admin user
        Execute.Sql(@"
            INSERT INTO ""user"" (name, email, password, user_identifier, context_version, active, register_date)
            SELECT
                'Ana Souza',
                'admin@mail.example',
                '<ADMIN_PASSWORD_HASH>',
                '4bcd522b-24d4-4fb8-b46d-1f51ac738cd1',
                1,
                true,
                NOW()
            WHERE NOT EXISTS (
                SELECT 1 FROM ""user"" WHERE email = 'admin@mail.example'
            );

            INSERT INTO company (corporate_name, trade_name, email, id_user_owner, active, register_date)
            SELECT
                'BELNERO',
                'BELNERO',
                'admin@mail.example',
                u.id,
                true,
                NOW()
            FROM ""user"" u
            WHERE u.email = 'admin@mail.example'
              AND NOT EXISTS (
                  SELECT 1 FROM company WHERE UPPER(trade_name) = 'BELNERO'
              );

            UPDATE company c
            SET corporate_name = 'BELNERO',
                trade_name = 'BELNERO',
                email = 'admin@mail.example',
                id_user_owner = u.id
            FROM ""user"" u
            WHERE u.email = 'admin@mail.example'
              AND c.id = (
                  SELECT id
                  FROM company
                  WHERE UPPER(trade_name) = 'BELNERO'
                  ORDER BY id
                  LIMIT 1
              );

            UPDATE ""user"" u
            SET current_company_id = c.id,
                context_version = 1
            FROM company c
            WHERE u.email = 'admin@mail.example'
              AND UPPER(c.trade_name) = 'BELNERO';

            INSERT INTO user_role (user_id, role_id)
            SELECT u.id, r.id
            FROM ""user"" u
            JOIN role r ON r.name = 'Administrator'
            WHERE u.email = 'admin@mail.example'
            ON CONFLICT DO NOTHING;

            INSERT INTO user_company_job (user_id, company_id, job_id)
            SELECT u.id, c.id, j.id
            FROM ""user"" u
            JOIN company c ON UPPER(c.trade_name) = 'BELNERO'
            JOIN job j ON j.name = 'Administrador'
            WHERE u.email = 'admin@mail.example'
            ON CONFLICT DO NOTHING;

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.active = true
            JOIN role r ON r.name = 'Administrator'
            WHERE UPPER(c.trade_name) = 'BELNERO'
            ON CONFLICT DO NOTHING;
        ");
    }

    /// <summary>
    /// Inserts 17 roles. In this migration only Administrator and Sales Agent receive claims
    /// through SeedRoleClaims; Administrator is also the role SeedDefaultAdmin assigns and grants
    /// on menus.
    /// </summary>
    private void SeedRoles()
    {
        Insert.IntoTable("role").Row(new { name = "Administrator", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Security Manager", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Finance Manager", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Accountant", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Auditor", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Inventory Manager", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Warehouse Clerk", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Sales Manager", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Sales Agent", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Customer Success", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Project Manager", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Team Member", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Support Manager", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Support Agent", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Knowledgebase Contributor", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Data Analyst", register_date = DateTime.UtcNow, active = true });
        Insert.IntoTable("role").Row(new { name = "Report Viewer", register_date = DateTime.UtcNow, active = true });
    }

    private void SeedRoleClaims()
    {
        // The cross join, filtered to Administrator, pairs that role with every claim present at
        // this point: 89 rows after SeedClaims. Claims inserted after this step are not granted by
        // it.
        Execute.Sql(@"
        INSERT INTO role_claim (role_id, claim_id)
        SELECT r.id, c.id
        FROM role r CROSS JOIN claim c
        WHERE r.name = 'Administrator';
    ");

        // Sales Agent gets exactly the five listed claims. A listed name with no matching claim
        // row is skipped silently, since the join finds nothing for it.
        Execute.Sql(@"
        INSERT INTO role_claim (role_id, claim_id)
        SELECT r.id, c.id
        FROM role r
        JOIN claim c ON c.name IN ('lead.view','lead.create','opportunity.create','opportunity.update','customer.view')
        WHERE r.name = 'Sales Agent';
    ");
    }

    /// <summary>
    /// Adds the six foreign keys that tie user and company to address, document and each other.
    /// None has a cascade rule, so deleting a referenced address, document, company or owning user
    /// is rejected while the reference remains.
    /// </summary>
    private void UserCompanyForeignKeys()
    {
        Create
            .ForeignKey("fk_user_address")
            .FromTable("user").ForeignColumn("id_address")
            .ToTable("address").PrimaryColumn("id");

        Create
            .ForeignKey("fk_user_document")
            .FromTable("user").ForeignColumn("id_document")
            .ToTable("document").PrimaryColumn("id");

        // Together with fk_company_user_owner this forms a cycle between user and company.
        // Deleting either row first requires clearing the other row's reference to it.
        Create
            .ForeignKey("fk_user_current_company")
            .FromTable("user").ForeignColumn("current_company_id")
            .ToTable("company").PrimaryColumn("id");

        Create
            .ForeignKey("fk_company_address")
            .FromTable("company").ForeignColumn("id_address")
            .ToTable("address").PrimaryColumn("id");

        Create
            .ForeignKey("fk_company_document")
            .FromTable("company").ForeignColumn("id_document")
            .ToTable("document").PrimaryColumn("id");

        Create
            .ForeignKey("fk_company_user_owner")
            .FromTable("company").ForeignColumn("id_user_owner")
            .ToTable("user").PrimaryColumn("id");
    }

    /// <summary>
    /// Inserts seven menus in three groups. The top-level Dashboard, Products and Administrar rows
    /// have a null path and an image file as icon. The children that follow each have a route path
    /// and a "bi bi-" icon class.
    /// </summary>
    private void SeedMenus()
    {
        Execute.Sql(@"
        INSERT INTO menu (name, path, icon, parent_menu_id, active, register_date)
        VALUES ('Dashboard', null, '/dashboard.png', null, true, NOW());
    ");

        // The parent id comes from a scalar subquery on name, so the parent has to be inserted
        // first; otherwise parent_menu_id ends up null. Since menu names are not unique, a second
        // "Dashboard" row would make the subquery return several rows and PostgreSQL would abort
        // the statement.
        Execute.Sql(@"
        INSERT INTO menu (name, path, icon, parent_menu_id, active, register_date)
        VALUES (
            'Financial Dashboard',
            '/dashboard/financial',
            'bi bi-cash-coin',
            (SELECT id FROM menu WHERE name = 'Dashboard'),
            true,
            NOW()
        );
    ");

        Execute.Sql(@"
        INSERT INTO menu (name, path, icon, parent_menu_id, active, register_date)
        VALUES ('Products', null, '/products.svg', null, true, NOW());
    ");

        // List is attached under Products through the same name lookup, with its own route and
        // icon.
        Execute.Sql(@"
        INSERT INTO menu (name, path, icon, parent_menu_id, active, register_date)
        VALUES (
            'List',
            '/products',
            'bi bi-list',
            (SELECT id FROM menu WHERE name = 'Products'),
            true,
            NOW()
        );
    ");

        Execute.Sql(@"
        INSERT INTO menu (name, path, icon, parent_menu_id, active, register_date)
        VALUES ('Administrar', null, '/admin.png', null, true, NOW());
    ");

        // Usuários and the Menus entry below both find Administrar by name, so that group ends
        // with two children.
        Execute.Sql(@"
        INSERT INTO menu (name, path, icon, parent_menu_id, active, register_date)
        VALUES (
            'Usuários',
            '/admin/users/list',
            'bi bi-people',
            (SELECT id FROM menu WHERE name = 'Administrar'),
            true,
            NOW()
        );
    ");

        Execute.Sql(@"
        INSERT INTO menu (name, path, icon, parent_menu_id, active, register_date)
        VALUES (
            'Menus',
            '/admin/menus/list',
            'bi bi-list',
            (SELECT id FROM menu WHERE name = 'Administrar'),
            true,
            NOW()
        );
    ");
    }

    /// <summary>
    /// Records which job a user holds in a company. The key over all three columns lets a user hold
    /// several jobs in one company, and the same job in several companies, but each triple only
    /// once.
    /// </summary>
    private void UserCompanyJob()
    {
        Create
            .Table("user_company_job")
            .WithColumn("user_id").AsInt64().NotNullable()
            .WithColumn("company_id").AsInt64().NotNullable()
            .WithColumn("job_id").AsInt64().NotNullable();

        Create.PrimaryKey("pk_user_company_job")
            .OnTable("user_company_job")
            .Columns("user_id", "company_id", "job_id");

        // The key to user cascades, as do the keys to company and job below, so deleting a user, a
        // company or a job removes the matching rows here.
        Create
            .ForeignKey("fk_ucj_user")
            .FromTable("user_company_job").ForeignColumn("user_id")
            .ToTable("user").PrimaryColumn("id")
            .OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_ucj_company")
            .FromTable("user_company_job").ForeignColumn("company_id")
            .ToTable("company").PrimaryColumn("id")
            .OnDeleteOrUpdate(Rule.Cascade);

        Create
            .ForeignKey("fk_ucj_job")
            .FromTable("user_company_job").ForeignColumn("job_id")
            .ToTable("job").PrimaryColumn("id")
            .OnDeleteOrUpdate(Rule.Cascade);
    }
}
