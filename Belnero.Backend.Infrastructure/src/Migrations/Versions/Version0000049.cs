/*
 * Adds definition_stages_json to releases and copies each release's current definition stages into
 * it. The copy happens only where the column still holds the empty-array default, so reruns leave
 * filled snapshots unchanged.
 */
using FluentMigrator;
using Belnero.Backend.Infrastructure.FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(49, "Snapshot release stages so historical deployments remain immutable")]
public sealed class Version0000049 : VersionBase
{
    public override void Up()
    {
        Execute.Sql(@"
ALTER TABLE devops_release
    ADD COLUMN IF NOT EXISTS definition_stages_json JSONB NOT NULL DEFAULT '[]'::jsonb;

UPDATE devops_release release
SET definition_stages_json = definition.stages_json
FROM devops_release_definition definition
WHERE definition.id = release.release_definition_id
  AND release.definition_stages_json = '[]'::jsonb;");
    }
}
