/*
 * Sets the demo administrator's stored password to the lowercase hex SHA-512 of an
 * environment-supplied password followed by a salt, and also reactivates that user and bumps its
 * context version.
 */
using System.Security.Cryptography;
using System.Text;
using FluentMigrator;
using Belnero.Backend.Infrastructure.FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(45, "Apply the protected demonstration administrator credential")]
public sealed class Version0000045 : VersionBase
{
    private const string AdministratorEmail = "admin@mail.example";
    private const string PasswordEnvironmentVariable = "BELNERO_DEMO_ADMIN_PASSWORD";

    public override void Up()
    {
        var password = Environment.GetEnvironmentVariable(PasswordEnvironmentVariable);
        // Without the variable the migration changes nothing, yet it is still recorded as applied.
        if (string.IsNullOrWhiteSpace(password))
        {
            return;
        }

        var salt = Environment.GetEnvironmentVariable("Cryptography__PasswordSalt")
                   ?? Environment.GetEnvironmentVariable("BELNERO_PASSWORD_SALT")
                   ?? string.Empty;
        var hash = Convert.ToHexString(
            SHA512.HashData(Encoding.UTF8.GetBytes($"{password}{salt}"))).ToLowerInvariant();

        Execute.Sql($@"
UPDATE ""user""
SET password = '{hash}',
    active = TRUE,
    context_version = COALESCE(context_version, 0) + 1
WHERE email = '{AdministratorEmail}';");
    }
}
