/*
 * Creates an employee_profile table that holds an HR record for a user within a company: number,
 * employment and pay details, onboarding notes and an emergency contact. Both user_id and
 * company_id are required foreign keys with cascading deletes. A unique constraint allows at most
 * one profile per user and company pair.
 */
using System.Data;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    version: 10L,
    description: "Add employee HR profile")]
public sealed class Version0000010 : VersionBase
{
    public override void Up()
    {
        // The check covers only the table. If it already exists, the foreign keys and the unique
        // constraint below are not created either.
        if (!Schema.Table("employee_profile").Exists())
        {
            // register_date defaults to the database's current timestamp with offset, and active
            // defaults to true, so inserts may omit both.
            Create.Table("employee_profile")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("employee_number").AsString(80).Nullable()
                .WithColumn("employment_status").AsString(80).Nullable()
                .WithColumn("employment_type").AsString(80).Nullable()
                .WithColumn("work_location").AsString(160).Nullable()
                .WithColumn("pay_type").AsString(80).Nullable()
                .WithColumn("pay_schedule").AsString(80).Nullable()
                .WithColumn("onboarding_notes").AsString(2000).Nullable()
                .WithColumn("emergency_contact_name").AsString(160).Nullable()
                .WithColumn("emergency_contact_relationship").AsString(80).Nullable()
                .WithColumn("emergency_contact_phone").AsString(40).Nullable()
                .WithColumn("emergency_contact_email").AsString(160).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // With cascade, deleting a user or a company also deletes their profiles instead of
            // the delete being rejected.
            Create.ForeignKey("fk_employee_profile_user")
                .FromTable("employee_profile").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_employee_profile_company")
                .FromTable("employee_profile").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // A second insert with the same user_id and company_id fails on this constraint.
            Create.UniqueConstraint("ux_employee_profile_user_company")
                .OnTable("employee_profile")
                .Columns("user_id", "company_id");
        }
    }
}
