/*
 * Brings a PostgreSQL database up to date in two ordered steps: the database is created if it is
 * missing, then the FluentMigrator runner taken from the service provider applies any pending
 * migrations.
 */
using Dapper;
using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace Belnero.Backend.Infrastructure.Migrations;

public class DatabaseMigration
{
    public static void Migrate(string conectionString, IServiceProvider serviceProvider)
    {
        EnsureDatabaseCreated(conectionString);

        MigrationDatabase(serviceProvider);
    }

    private static void EnsureDatabaseCreated(
        string conectionString)
    {
        var builder = new NpgsqlConnectionStringBuilder(conectionString);

        var databaseName = builder.Database;

        // The target database may not exist yet, so the existence check and the creation run
        // against the server's postgres maintenance database instead.
        builder.Database = "postgres";

        using var connection =
            new NpgsqlConnection(builder.ConnectionString);

        const string sqlVerifyDatabase =
            "SELECT 1 FROM pg_database WHERE datname = @name";

        var exists =
            connection.QueryFirstOrDefault<int?>(
                sqlVerifyDatabase,
                new { name = databaseName });

        if (!exists.HasValue)
        {
            // A database name cannot be bound as a parameter, so it is wrapped in double quotes
            // with any inner quote doubled.
            connection.Execute(
                $"CREATE DATABASE \"{databaseName?.Replace("\"", "\"\"")}\"");
        }
    }

    private static void MigrationDatabase(IServiceProvider serviceProvider)
    {
        var runner = serviceProvider.GetRequiredService<IMigrationRunner>();

        runner.ListMigrations();

        runner.MigrateUp();
    }

}
