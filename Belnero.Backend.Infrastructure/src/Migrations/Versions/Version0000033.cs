/*
 * Creates two PostgreSQL tables: one for automation runs per company and one for the numbered
 * image frames recorded during each run, stored by file path. The tables are linked by
 * automation_run_id. Deleting a company cascades to its runs, and deleting a run cascades to its
 * frames.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator applies migrations in ascending order of this number, after any lower-numbered
/// version, and records it once it has been applied.
/// </summary>
[Migration(33L, "Add automation run history and recording frames")]
public sealed class Version0000033 : VersionBase
{
    public override void Up()
    {
        // Each statement uses IF NOT EXISTS, so a rerun against a database that already has these
        // objects succeeds and leaves an existing table as it is. The unique run_guid index
        // rejects a second run with the same GUID. The (company_id, started_at DESC) index serves
        // newest-first run lists per company. The (automation_run_id, frame_number) index keeps
        // each frame number unique within one run. logs_json defaults to an empty JSON array and
        // recording_frame_count to 0, so an insert may omit both.
        Execute.Sql("""
            CREATE TABLE IF NOT EXISTS automation_run (
                id BIGSERIAL PRIMARY KEY,
                run_guid UUID NOT NULL,
                company_id BIGINT NOT NULL REFERENCES company(id) ON DELETE CASCADE,
                user_identifier UUID NULL,
                user_email VARCHAR(220) NULL,
                automation_type VARCHAR(80) NOT NULL,
                status VARCHAR(40) NOT NULL,
                city VARCHAR(180) NOT NULL,
                input_json TEXT NULL,
                temperature VARCHAR(40) NULL,
                condition VARCHAR(120) NULL,
                location VARCHAR(220) NULL,
                summary VARCHAR(500) NULL,
                source VARCHAR(120) NULL,
                error_message VARCHAR(2000) NULL,
                container_id VARCHAR(120) NULL,
                container_name VARCHAR(120) NULL,
                selenium_endpoint VARCHAR(260) NULL,
                live_viewer_url VARCHAR(500) NULL,
                logs_json TEXT NOT NULL DEFAULT '[]',
                recording_frame_count INTEGER NOT NULL DEFAULT 0,
                started_at TIMESTAMPTZ NOT NULL,
                completed_at TIMESTAMPTZ NULL,
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE UNIQUE INDEX IF NOT EXISTS uq_automation_run_guid
                ON automation_run(run_guid);

            CREATE INDEX IF NOT EXISTS ix_automation_run_company_started
                ON automation_run(company_id, started_at DESC);

            CREATE TABLE IF NOT EXISTS automation_run_frame (
                id BIGSERIAL PRIMARY KEY,
                automation_run_id BIGINT NOT NULL REFERENCES automation_run(id) ON DELETE CASCADE,
                frame_number INTEGER NOT NULL,
                captured_at TIMESTAMPTZ NOT NULL,
                caption VARCHAR(260) NOT NULL,
                file_path VARCHAR(700) NOT NULL,
                content_type VARCHAR(80) NOT NULL DEFAULT 'image/png',
                byte_size BIGINT NOT NULL DEFAULT 0,
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE
            );

            CREATE UNIQUE INDEX IF NOT EXISTS uq_automation_run_frame_number
                ON automation_run_frame(automation_run_id, frame_number);
        """);
    }
}
