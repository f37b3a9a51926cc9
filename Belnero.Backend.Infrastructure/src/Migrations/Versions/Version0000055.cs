/*
 * Adds an authentication type to deployment agents with SshPrivateKey as the default. Active FTPS
 * agents, and active agents at one fixed host, are switched to Password.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(55, "Add explicit deployment agent authentication type")]
public sealed class Version0000055 : VersionBase
{
    public override void Up()
    {
        // Only the fixed-host agents also get credential_reference set to VPS_SSH_PASSWORD; other
        // FTPS agents keep their existing reference.
        Execute.Sql("""
            ALTER TABLE devops_deployment_agent
            ADD COLUMN IF NOT EXISTS authentication_type VARCHAR(30) NOT NULL DEFAULT 'SshPrivateKey';

            UPDATE devops_deployment_agent
            SET authentication_type = 'Password',
                credential_reference = CASE
                    WHEN deployment_host = '203.0.113.10' THEN 'VPS_SSH_PASSWORD'
                    ELSE credential_reference
                END
            WHERE active = TRUE
              AND (
                    deployment_protocol = 'FTPS'
                    OR deployment_host = '203.0.113.10'
                  );
            """);
    }
}
