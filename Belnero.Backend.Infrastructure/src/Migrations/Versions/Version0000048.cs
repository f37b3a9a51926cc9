/*
 * Adds a nullable source_commit_sha column of up to 80 characters to devops_release; existing
 * releases get null.
 */
using FluentMigrator;
using Belnero.Backend.Infrastructure.FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(48, "Pin each DevOps release to the exact compiled commit")]
public sealed class Version0000048 : VersionBase
{
    public override void Up()
    {
        Alter.Table("devops_release")
            .AddColumn("source_commit_sha").AsString(80).Nullable();
    }
}
