/*
 * Sets missing user statuses to the status whose code is ACTIVE, then gives id_status a default of
 * 1 and makes it not null.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    version: 6L,
    description: "Normalize user status defaults")]
public sealed class Version0000006 : VersionBase
{
    public override void Up()
    {
        // The backfill must come first, because SET NOT NULL fails while any row still has a NULL
        // id_status. With no ACTIVE status, the update changes nothing.
        Execute.Sql(@"
            UPDATE ""user"" u
            SET id_status = s.id
            FROM status s
            WHERE u.id_status IS NULL
              AND s.code = 'ACTIVE';

            ALTER TABLE ""user"" ALTER COLUMN id_status SET DEFAULT 1;
            ALTER TABLE ""user"" ALTER COLUMN id_status SET NOT NULL;
        ");
    }
}
