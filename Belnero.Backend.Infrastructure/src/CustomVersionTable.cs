/*
 * Tells FluentMigrator to record applied migrations in a table named version_migration_info, with
 * version, description and applied_on columns, created with a primary key. AddMigration in
 * DependencyInjection passes an instance of it to the runner.
 */
using FluentMigrator.Runner.VersionTableInfo;

public class CustomVersionTable : IVersionTableMetaData
{
    public string SchemaName => string.Empty;
    public bool OwnsSchema => false;
    public string TableName => "version_migration_info";
    public string ColumnName => "version";
    public string DescriptionColumnName => "description";
    public string AppliedOnColumnName => "applied_on";
    public string VersionColumnName => "version";
    public string UniqueIndexName => string.Empty;
    public bool CreateWithPrimaryKey => true;

    public object ApplicationContext { get; set; } = new object();
}
