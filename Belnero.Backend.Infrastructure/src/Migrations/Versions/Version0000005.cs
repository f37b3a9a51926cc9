/*
 * Adds a not-null display_order column to menu and numbers existing rows so that each set of
 * sibling menus gets positions 1, 2, 3 and so on in id order.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    version: 5L,
    description: "Add display order to menu table")]
public sealed class Version0000005 : VersionBase
{
    public override void Up()
    {
        // The default of 0 lets the not-null column be added to rows that already exist, before
        // the backfill below overwrites it.
        Alter.Table("menu")
            .AddColumn("display_order").AsInt64().NotNullable().WithDefaultValue(0);

        // ROW_NUMBER restarts for each parent_menu_id, so siblings with ids 12, 15 and 20 get 1, 2
        // and 3. Top-level rows share the NULL partition.
        Execute.Sql(@"
            UPDATE menu
            SET display_order = ordered.display_order
            FROM (
                SELECT
                    id,
                    ROW_NUMBER() OVER (
                        PARTITION BY parent_menu_id
                        ORDER BY id
                    ) AS display_order
                FROM menu
            ) ordered
            WHERE menu.id = ordered.id;
        ");
    }
}
