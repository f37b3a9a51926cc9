/*
 * Adds nullable columns to user for an invitation token hash, its expiry time and its acceptance
 * time, then indexes the hash column. Each step first checks the live schema, so anything already
 * present is skipped rather than causing an error.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    version: 7L,
    description: "Add user invitation confirmation fields")]
public sealed class Version0000007 : VersionBase
{
    public override void Up()
    {
        // Each column is checked separately, so a database that has only some of the columns gets
        // just the missing ones.
        if (!Schema.Table("user").Column("invitation_token_hash").Exists())
        {
            Alter.Table("user")
                .AddColumn("invitation_token_hash").AsString(128).Nullable();
        }

        if (!Schema.Table("user").Column("invitation_expires_at").Exists())
        {
            Alter.Table("user")
                .AddColumn("invitation_expires_at").AsDateTimeOffset().Nullable();
        }

        if (!Schema.Table("user").Column("invitation_accepted_at").Exists())
        {
            Alter.Table("user")
                .AddColumn("invitation_accepted_at").AsDateTimeOffset().Nullable();
        }

        // The index is plain and ascending, so it does not stop two users from holding the same
        // hash.
        if (!Schema.Table("user").Index("ix_user_invitation_token_hash").Exists())
        {
            Create.Index("ix_user_invitation_token_hash")
                .OnTable("user")
                .OnColumn("invitation_token_hash").Ascending();
        }
    }
}
