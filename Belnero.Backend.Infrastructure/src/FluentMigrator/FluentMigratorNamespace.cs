namespace Belnero.Backend.Infrastructure.FluentMigrator;

// Migrations 44-49 import this namespace; none of them uses a member of it.
internal static class FluentMigratorNamespace;
