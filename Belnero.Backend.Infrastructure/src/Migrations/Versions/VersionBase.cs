/*
 * Base class for forward-only schema migrations, with a helper that starts a table already
 * carrying the standard columns.
 */
using FluentMigrator;
using FluentMigrator.Builders.Create.Table;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

public abstract class VersionBase : ForwardOnlyMigration
{
    /// <summary>
    /// Adds a bigint identity primary key "id", a UTC "register_date" and an "active" flag that
    /// defaults to true. Callers keep chaining their own columns after these.
    /// </summary>
    protected ICreateTableColumnOptionOrWithColumnSyntax CreateTable(string table)
    {
        return Create.Table(table)
            .WithColumn("id").AsInt64().PrimaryKey().Identity()
            .WithColumn("register_date").AsCustom("timestamptz").NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
            .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);
    }
}
