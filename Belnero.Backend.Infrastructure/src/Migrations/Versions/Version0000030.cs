/*
 * Adds linked-account columns to "user", with a partial unique index so each google_subject value
 * belongs to at most one user while any number of users may leave it NULL.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(30, "Add Google authentication fields to users")]
public sealed class Version0000030 : VersionBase
{
    public override void Up()
    {
        Execute.Sql(
            """
            ALTER TABLE "user" ADD COLUMN IF NOT EXISTS google_subject VARCHAR(255);
            ALTER TABLE "user" ADD COLUMN IF NOT EXISTS google_picture_url VARCHAR(1000);
            ALTER TABLE "user" ADD COLUMN IF NOT EXISTS google_linked_at TIMESTAMPTZ;

            CREATE UNIQUE INDEX IF NOT EXISTS ix_user_google_subject
            ON "user" (google_subject)
            WHERE google_subject IS NOT NULL;
            """);
    }
}
