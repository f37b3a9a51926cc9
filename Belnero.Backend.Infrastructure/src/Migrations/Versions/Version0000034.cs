/*
 * Brings an existing PostgreSQL schema to a target shape in one forward-only step. Up first
 * refuses to continue if shortening two text columns would cut data, then fills NULLs in the
 * columns about to become NOT NULL. It then changes column types and nullability and adds indexes,
 * including one for each foreign key the catalog shows as unindexed. Finally it recreates a set of
 * foreign keys as ON DELETE RESTRICT, renaming some. Each step is a raw SQL block queued with
 * Execute.Sql and run in the order Up calls them, so earlier steps set up what later ones need.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Every table altered here must already exist when version 34 runs, or its statement fails.
/// ForwardOnlyMigration supplies no down step, so reversing these type changes takes a new
/// migration.
/// </summary>
[Migration(34L, "Align PostgreSQL schema with the EF Core relational model")]
public sealed class Version0000034 : ForwardOnlyMigration
{
    public override void Up()
    {
        // Runs first, so a failing check stops the migration before any later statement runs. It
        // matters because the later type change uses an explicit cast, and in PostgreSQL that
        // truncates instead of raising an error.
        ValidateNarrowingChanges();
        // Must come before AlignColumnDefinitions, because SET NOT NULL on address.complement and
        // user.context_version fails while any row still holds NULL.
        NormalizeRequiredValues();
        // Changes types with USING expressions, which rewrites each affected table.
        AlignColumnDefinitions();
        // Runs before AlignForeignKeys, so the catalog scan for unindexed foreign keys sees the
        // constraints as they stand before those keys are dropped and re-added.
        CreateMissingIndexes();
        // Last step. Each DROP CONSTRAINT names an exact constraint without IF EXISTS, so a
        // database lacking any of those names stops the migration here.
        AlignForeignKeys();
    }

    /// <summary>
    /// Guards the two length reductions in AlignColumnDefinitions. The USING casts there to
    /// character varying(100) and (255) silently cut longer strings, so a 130-character bar_code
    /// would otherwise be kept as its first 100 characters. This check raises an error naming the
    /// column instead. A value at exactly the limit passes, because the test is length greater than
    /// the limit.
    /// </summary>
    private void ValidateNarrowingChanges()
    {
        // A DO block is needed because IF and RAISE EXCEPTION are PL/pgSQL and cannot run as plain
        // SQL statements. The raised exception fails this Execute.Sql statement and, with it, the
        // migration. A NULL bar_code or description gives a NULL length, which is not greater than
        // the limit, so such rows pass.
        Execute.Sql("""
            DO $$
            BEGIN
                IF EXISTS (SELECT 1 FROM products WHERE length(bar_code) > 100) THEN
                    RAISE EXCEPTION 'Cannot reduce products.bar_code to 100 characters: oversized values exist.';
                END IF;

                IF EXISTS (SELECT 1 FROM status WHERE length(description) > 255) THEN
                    RAISE EXCEPTION 'Cannot reduce status.description to 255 characters: oversized values exist.';
                END IF;
            END
            $$;
            """);
    }

    /// <summary>
    /// Backfills the two columns that AlignColumnDefinitions later marks NOT NULL. A missing
    /// address complement becomes an empty string, and a missing user context_version becomes 0.
    /// Rows that already hold a value are untouched, so running it again changes nothing.
    /// </summary>
    private void NormalizeRequiredValues()
    {
        // user is quoted because it is a reserved word in PostgreSQL, and unquoted it would not
        // name the table.
        Execute.Sql("""
            UPDATE address
            SET complement = ''
            WHERE complement IS NULL;

            UPDATE "user"
            SET context_version = 0
            WHERE context_version IS NULL;
            """);
    }

    /// <summary>
    /// Gives each type change an explicit USING expression that tells PostgreSQL how to map each
    /// stored value, then adjusts nullability. The closing SET NOT NULL statements depend on
    /// NormalizeRequiredValues having already removed the NULLs.
    /// </summary>
    private void AlignColumnDefinitions()
    {
        // For timestamp to timestamptz, AT TIME ZONE 'UTC' reads each stored zone-less value as
        // UTC. A stored 10:00 becomes the instant 10:00 UTC, which a session at UTC-3 then shows
        // as 07:00. The two document columns are cast to timestamp first, so a source of another
        // type, such as date, becomes midnight before that step. For work_schedule, subtracting
        // TIME '00:00:00' turns a time of day into an interval, so 08:30 becomes a duration of
        // 08:30:00. The user columns become unbounded text.
        Execute.Sql("""
            ALTER TABLE "accounting_ledger_entry" ALTER COLUMN "competence_date" TYPE timestamp with time zone USING "competence_date" AT TIME ZONE 'UTC';
            ALTER TABLE "accounting_ledger_entry" ALTER COLUMN "entry_date" TYPE timestamp with time zone USING "entry_date" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_opportunity" ALTER COLUMN "closed_at" TYPE timestamp with time zone USING "closed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_opportunity" ALTER COLUMN "expected_close_date" TYPE timestamp with time zone USING "expected_close_date" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_service_order" ALTER COLUMN "completed_at" TYPE timestamp with time zone USING "completed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_service_order" ALTER COLUMN "due_at" TYPE timestamp with time zone USING "due_at" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_service_order" ALTER COLUMN "receivable_due_date" TYPE timestamp with time zone USING "receivable_due_date" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_service_order" ALTER COLUMN "requested_at" TYPE timestamp with time zone USING "requested_at" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_service_order" ALTER COLUMN "scheduled_at" TYPE timestamp with time zone USING "scheduled_at" AT TIME ZONE 'UTC';
            ALTER TABLE "commercial_service_order" ALTER COLUMN "started_at" TYPE timestamp with time zone USING "started_at" AT TIME ZONE 'UTC';
            ALTER TABLE "document" ALTER COLUMN "birth_date" TYPE timestamp with time zone USING "birth_date"::timestamp AT TIME ZONE 'UTC';
            ALTER TABLE "document" ALTER COLUMN "issue_date" TYPE timestamp with time zone USING "issue_date"::timestamp AT TIME ZONE 'UTC';
            ALTER TABLE "employee_benefit" ALTER COLUMN "effective_date" TYPE timestamp with time zone USING "effective_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_benefit" ALTER COLUMN "end_date" TYPE timestamp with time zone USING "end_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_benefit" ALTER COLUMN "enrollment_date" TYPE timestamp with time zone USING "enrollment_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_document" ALTER COLUMN "expiration_date" TYPE timestamp with time zone USING "expiration_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_document" ALTER COLUMN "issue_date" TYPE timestamp with time zone USING "issue_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_document" ALTER COLUMN "reviewed_at" TYPE timestamp with time zone USING "reviewed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_leave_request" ALTER COLUMN "end_date" TYPE timestamp with time zone USING "end_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_leave_request" ALTER COLUMN "reviewed_at" TYPE timestamp with time zone USING "reviewed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_leave_request" ALTER COLUMN "start_date" TYPE timestamp with time zone USING "start_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_payroll_record" ALTER COLUMN "payment_date" TYPE timestamp with time zone USING "payment_date" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_work_schedule" ALTER COLUMN "effective_from" TYPE timestamp with time zone USING "effective_from" AT TIME ZONE 'UTC';
            ALTER TABLE "employee_work_schedule" ALTER COLUMN "effective_to" TYPE timestamp with time zone USING "effective_to" AT TIME ZONE 'UTC';
            ALTER TABLE "financial_payable" ALTER COLUMN "competence_date" TYPE timestamp with time zone USING "competence_date" AT TIME ZONE 'UTC';
            ALTER TABLE "financial_payable" ALTER COLUMN "due_date" TYPE timestamp with time zone USING "due_date" AT TIME ZONE 'UTC';
            ALTER TABLE "financial_payable" ALTER COLUMN "issue_date" TYPE timestamp with time zone USING "issue_date" AT TIME ZONE 'UTC';
            ALTER TABLE "financial_payable_payment" ALTER COLUMN "paid_at" TYPE timestamp with time zone USING "paid_at" AT TIME ZONE 'UTC';
            ALTER TABLE "financial_payment" ALTER COLUMN "paid_at" TYPE timestamp with time zone USING "paid_at" AT TIME ZONE 'UTC';
            ALTER TABLE "financial_receivable" ALTER COLUMN "due_date" TYPE timestamp with time zone USING "due_date" AT TIME ZONE 'UTC';
            ALTER TABLE "financial_receivable" ALTER COLUMN "issue_date" TYPE timestamp with time zone USING "issue_date" AT TIME ZONE 'UTC';
            ALTER TABLE "fiscal_document" ALTER COLUMN "authorized_at" TYPE timestamp with time zone USING "authorized_at" AT TIME ZONE 'UTC';
            ALTER TABLE "fiscal_document" ALTER COLUMN "canceled_at" TYPE timestamp with time zone USING "canceled_at" AT TIME ZONE 'UTC';
            ALTER TABLE "fiscal_document" ALTER COLUMN "issue_date" TYPE timestamp with time zone USING "issue_date" AT TIME ZONE 'UTC';
            ALTER TABLE "fiscal_integration_profile" ALTER COLUMN "last_health_check_at" TYPE timestamp with time zone USING "last_health_check_at" AT TIME ZONE 'UTC';
            ALTER TABLE "healthcare_appointment" ALTER COLUMN "receivable_due_date" TYPE timestamp with time zone USING "receivable_due_date" AT TIME ZONE 'UTC';
            ALTER TABLE "healthcare_appointment" ALTER COLUMN "scheduled_end" TYPE timestamp with time zone USING "scheduled_end" AT TIME ZONE 'UTC';
            ALTER TABLE "healthcare_appointment" ALTER COLUMN "scheduled_start" TYPE timestamp with time zone USING "scheduled_start" AT TIME ZONE 'UTC';
            ALTER TABLE "healthcare_clinical_encounter" ALTER COLUMN "encounter_date" TYPE timestamp with time zone USING "encounter_date" AT TIME ZONE 'UTC';
            ALTER TABLE "healthcare_clinical_encounter" ALTER COLUMN "signed_at" TYPE timestamp with time zone USING "signed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "healthcare_patient" ALTER COLUMN "birth_date" TYPE timestamp with time zone USING "birth_date" AT TIME ZONE 'UTC';
            ALTER TABLE "job_assignment" ALTER COLUMN "end_date" TYPE timestamp with time zone USING "end_date" AT TIME ZONE 'UTC';
            ALTER TABLE "job_assignment" ALTER COLUMN "start_date" TYPE timestamp with time zone USING "start_date" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_checklist_item" ALTER COLUMN "completed_at" TYPE timestamp with time zone USING "completed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_checklist_item" ALTER COLUMN "due_date" TYPE timestamp with time zone USING "due_date" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_document_request" ALTER COLUMN "due_date" TYPE timestamp with time zone USING "due_date" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_document_request" ALTER COLUMN "received_at" TYPE timestamp with time zone USING "received_at" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_journey_step" ALTER COLUMN "completed_at" TYPE timestamp with time zone USING "completed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_journey_step" ALTER COLUMN "scheduled_date" TYPE timestamp with time zone USING "scheduled_date" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_plan" ALTER COLUMN "admission_date" TYPE timestamp with time zone USING "admission_date" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_plan" ALTER COLUMN "completed_at" TYPE timestamp with time zone USING "completed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_plan" ALTER COLUMN "invitation_sent_at" TYPE timestamp with time zone USING "invitation_sent_at" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_policy_acceptance" ALTER COLUMN "accepted_at" TYPE timestamp with time zone USING "accepted_at" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_task" ALTER COLUMN "completed_at" TYPE timestamp with time zone USING "completed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "onboarding_task" ALTER COLUMN "due_date" TYPE timestamp with time zone USING "due_date" AT TIME ZONE 'UTC';
            ALTER TABLE "payroll_legal_table" ALTER COLUMN "effective_from" TYPE timestamp with time zone USING "effective_from" AT TIME ZONE 'UTC';
            ALTER TABLE "payroll_legal_table" ALTER COLUMN "effective_to" TYPE timestamp with time zone USING "effective_to" AT TIME ZONE 'UTC';
            ALTER TABLE "products" ALTER COLUMN "bar_code" TYPE character varying(100) USING "bar_code"::character varying(100);
            ALTER TABLE "products" ALTER COLUMN "name" TYPE character varying(200) USING "name"::character varying(200);
            ALTER TABLE "recruitment_candidate" ALTER COLUMN "available_from" TYPE timestamp with time zone USING "available_from" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_candidate" ALTER COLUMN "converted_at" TYPE timestamp with time zone USING "converted_at" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_interview" ALTER COLUMN "scheduled_at" TYPE timestamp with time zone USING "scheduled_at" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_job_opening" ALTER COLUMN "closed_at" TYPE timestamp with time zone USING "closed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_job_opening" ALTER COLUMN "opened_at" TYPE timestamp with time zone USING "opened_at" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_offer" ALTER COLUMN "accepted_at" TYPE timestamp with time zone USING "accepted_at" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_offer" ALTER COLUMN "expires_at" TYPE timestamp with time zone USING "expires_at" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_offer" ALTER COLUMN "sent_at" TYPE timestamp with time zone USING "sent_at" AT TIME ZONE 'UTC';
            ALTER TABLE "recruitment_offer" ALTER COLUMN "start_date" TYPE timestamp with time zone USING "start_date" AT TIME ZONE 'UTC';
            ALTER TABLE "sped_fiscal_batch" ALTER COLUMN "downloaded_at" TYPE timestamp with time zone USING "downloaded_at" AT TIME ZONE 'UTC';
            ALTER TABLE "sped_fiscal_batch" ALTER COLUMN "generated_at" TYPE timestamp with time zone USING "generated_at" AT TIME ZONE 'UTC';
            ALTER TABLE "sped_fiscal_batch" ALTER COLUMN "period_end" TYPE timestamp with time zone USING "period_end" AT TIME ZONE 'UTC';
            ALTER TABLE "sped_fiscal_batch" ALTER COLUMN "period_start" TYPE timestamp with time zone USING "period_start" AT TIME ZONE 'UTC';
            ALTER TABLE "status" ALTER COLUMN "description" TYPE character varying(255) USING "description"::character varying(255);
            ALTER TABLE "time_adjustment_request" ALTER COLUMN "requested_break_in" TYPE timestamp with time zone USING "requested_break_in" AT TIME ZONE 'UTC';
            ALTER TABLE "time_adjustment_request" ALTER COLUMN "requested_break_out" TYPE timestamp with time zone USING "requested_break_out" AT TIME ZONE 'UTC';
            ALTER TABLE "time_adjustment_request" ALTER COLUMN "requested_clock_in" TYPE timestamp with time zone USING "requested_clock_in" AT TIME ZONE 'UTC';
            ALTER TABLE "time_adjustment_request" ALTER COLUMN "requested_clock_out" TYPE timestamp with time zone USING "requested_clock_out" AT TIME ZONE 'UTC';
            ALTER TABLE "time_adjustment_request" ALTER COLUMN "reviewed_at" TYPE timestamp with time zone USING "reviewed_at" AT TIME ZONE 'UTC';
            ALTER TABLE "time_bank_transaction" ALTER COLUMN "reference_date" TYPE timestamp with time zone USING "reference_date" AT TIME ZONE 'UTC';
            ALTER TABLE "time_entry" ALTER COLUMN "approved_at" TYPE timestamp with time zone USING "approved_at" AT TIME ZONE 'UTC';
            ALTER TABLE "time_entry" ALTER COLUMN "break_in" TYPE timestamp with time zone USING "break_in" AT TIME ZONE 'UTC';
            ALTER TABLE "time_entry" ALTER COLUMN "break_out" TYPE timestamp with time zone USING "break_out" AT TIME ZONE 'UTC';
            ALTER TABLE "time_entry" ALTER COLUMN "clock_in" TYPE timestamp with time zone USING "clock_in" AT TIME ZONE 'UTC';
            ALTER TABLE "time_entry" ALTER COLUMN "clock_out" TYPE timestamp with time zone USING "clock_out" AT TIME ZONE 'UTC';
            ALTER TABLE "time_entry" ALTER COLUMN "entry_date" TYPE timestamp with time zone USING "entry_date" AT TIME ZONE 'UTC';
            ALTER TABLE "time_entry" ALTER COLUMN "payroll_exported_at" TYPE timestamp with time zone USING "payroll_exported_at" AT TIME ZONE 'UTC';
            ALTER TABLE "user" ALTER COLUMN "email" TYPE text USING "email"::text;
            ALTER TABLE "user" ALTER COLUMN "google_picture_url" TYPE text USING "google_picture_url"::text;
            ALTER TABLE "user" ALTER COLUMN "google_subject" TYPE text USING "google_subject"::text;
            ALTER TABLE "user" ALTER COLUMN "invitation_token_hash" TYPE text USING "invitation_token_hash"::text;
            ALTER TABLE "user" ALTER COLUMN "name" TYPE text USING "name"::text;
            ALTER TABLE "user" ALTER COLUMN "password" TYPE text USING "password"::text;
            ALTER TABLE "work_schedule" ALTER COLUMN "break_end_time" TYPE interval USING "break_end_time" - TIME '00:00:00';
            ALTER TABLE "work_schedule" ALTER COLUMN "break_start_time" TYPE interval USING "break_start_time" - TIME '00:00:00';
            ALTER TABLE "work_schedule" ALTER COLUMN "end_time" TYPE interval USING "end_time" - TIME '00:00:00';
            ALTER TABLE "work_schedule" ALTER COLUMN "start_time" TYPE interval USING "start_time" - TIME '00:00:00';

            ALTER TABLE "address" ALTER COLUMN "complement" SET NOT NULL;
            ALTER TABLE "status" ALTER COLUMN "description" DROP NOT NULL;
            ALTER TABLE "user" ALTER COLUMN "context_version" SET NOT NULL;
            """);
    }

    /// <summary>
    /// Adds four named indexes, then one index for each public-schema foreign key that no valid
    /// index covers, named IX_&lt;table&gt;_&lt;columns joined by underscores&gt;. PostgreSQL keeps
    /// only 63 bytes of an identifier, so a longer name is rebuilt as its first 54 characters, an
    /// underscore and the first 8 hex digits of its MD5: 54 + 1 + 8 = 63. Because the hash covers
    /// the full name, two long names sharing their first 54 characters still differ. A rerun also
    /// produces the same name, which IF NOT EXISTS then skips.
    /// </summary>
    private void CreateMissingIndexes()
    {
        // A foreign key counts as covered when a valid index starts with exactly its columns in
        // the same order. The query casts indkey to a zero-based smallint array and compares its
        // first cardinality(conkey) entries with conkey, so an index on (a, b, c) covers a key on
        // (a, b) but not one on (b, a). Thus uq_automation_run_frame_number already covers
        // automation_run_frame.automation_run_id, and the four indexes created just above count as
        // well. The unique product_identifier index fails if duplicate values exist. Column lists
        // are aggregated in key order and quoted with quote_ident, and names pass through format's
        // %I.
        Execute.Sql("""
            CREATE UNIQUE INDEX IF NOT EXISTS ix_product_identifier
                ON products (product_identifier);

            CREATE INDEX IF NOT EXISTS ix_recruitment_candidate_company_email
                ON recruitment_candidate (company_id, email);

            CREATE INDEX IF NOT EXISTS ix_recruitment_job_company_status
                ON recruitment_job_opening (company_id, status);

            CREATE INDEX IF NOT EXISTS ix_recruitment_stage_company_order
                ON recruitment_pipeline_stage (company_id, display_order);

            DO $$
            DECLARE
                fk RECORD;
                index_name TEXT;
                base_name TEXT;
            BEGIN
                FOR fk IN
                    SELECT
                        child.oid AS table_oid,
                        child.relname AS table_name,
                        con.conkey,
                        string_agg(quote_ident(att.attname), ', ' ORDER BY key_column.ordinality) AS quoted_columns,
                        string_agg(att.attname, '_' ORDER BY key_column.ordinality) AS index_suffix
                    FROM pg_constraint con
                    JOIN pg_class child ON child.oid = con.conrelid
                    JOIN pg_namespace schema_name ON schema_name.oid = child.relnamespace
                    CROSS JOIN LATERAL unnest(con.conkey)
                        WITH ORDINALITY AS key_column(attnum, ordinality)
                    JOIN pg_attribute att
                        ON att.attrelid = child.oid
                        AND att.attnum = key_column.attnum
                    WHERE con.contype = 'f'
                      AND schema_name.nspname = 'public'
                      AND NOT EXISTS (
                          SELECT 1
                          FROM pg_index existing_index
                          WHERE existing_index.indrelid = con.conrelid
                            AND existing_index.indisvalid
                            AND (existing_index.indkey::smallint[])[0:cardinality(con.conkey) - 1] = con.conkey
                      )
                    GROUP BY child.oid, child.relname, con.conkey
                LOOP
                    base_name := 'IX_' || fk.table_name || '_' || fk.index_suffix;
                    index_name := CASE
                        WHEN length(base_name) <= 63 THEN base_name
                        ELSE left(base_name, 54) || '_' || left(md5(base_name), 8)
                    END;

                    EXECUTE format(
                        'CREATE INDEX IF NOT EXISTS %I ON public.%I (%s)',
                        index_name,
                        fk.table_name,
                        fk.quoted_columns);
                END LOOP;
            END
            $$;
            """);
    }

    /// <summary>
    /// Replaces each listed foreign key by dropping it and adding one on the named column with ON
    /// DELETE RESTRICT, keeping either the same name or a new FK_ form. It also renames three
    /// user_menu_role constraints without changing what they enforce. With RESTRICT, deleting a
    /// still-referenced row is rejected at once, for example an address used by a company or a
    /// status used by a user.
    /// </summary>
    private void AlignForeignKeys()
    {
        // Each ADD CONSTRAINT checks all existing rows, so one non-NULL child value pointing at a
        // missing parent row stops the migration; NULL child values pass. menu and user also
        // reference themselves, so a menu with child menus, or a user whom others report to,
        // cannot be deleted while those links remain. Quoted names such as
        // "FK_menu_menu_parent_menu_id" keep their upper-case letters, while unquoted names are
        // folded to lower case.
        Execute.Sql("""
            ALTER TABLE company DROP CONSTRAINT fk_company_address;
            ALTER TABLE company ADD CONSTRAINT "FK_company_address_id_address"
                FOREIGN KEY (id_address) REFERENCES address (id) ON DELETE RESTRICT;

            ALTER TABLE company DROP CONSTRAINT fk_company_document;
            ALTER TABLE company ADD CONSTRAINT "FK_company_document_id_document"
                FOREIGN KEY (id_document) REFERENCES document (id) ON DELETE RESTRICT;

            ALTER TABLE company DROP CONSTRAINT fk_company_user_owner;
            ALTER TABLE company ADD CONSTRAINT "FK_company_user_id_user_owner"
                FOREIGN KEY (id_user_owner) REFERENCES "user" (id) ON DELETE RESTRICT;

            ALTER TABLE company_module_subscription DROP CONSTRAINT fk_company_module_subscription_module;
            ALTER TABLE company_module_subscription ADD CONSTRAINT fk_company_module_subscription_module
                FOREIGN KEY (module_id) REFERENCES commercial_module (id) ON DELETE RESTRICT;

            ALTER TABLE employee_document DROP CONSTRAINT fk_employee_document_reviewer;
            ALTER TABLE employee_document ADD CONSTRAINT fk_employee_document_reviewer
                FOREIGN KEY (reviewed_by_user_id) REFERENCES "user" (id) ON DELETE RESTRICT;

            ALTER TABLE employee_leave_request DROP CONSTRAINT fk_employee_leave_reviewer;
            ALTER TABLE employee_leave_request ADD CONSTRAINT fk_employee_leave_reviewer
                FOREIGN KEY (reviewed_by_user_id) REFERENCES "user" (id) ON DELETE RESTRICT;

            ALTER TABLE job DROP CONSTRAINT fk_job_company;
            ALTER TABLE job ADD CONSTRAINT fk_job_company
                FOREIGN KEY (id_company) REFERENCES company (id) ON DELETE RESTRICT;

            ALTER TABLE job_assignment DROP CONSTRAINT fk_job_assignment_job;
            ALTER TABLE job_assignment ADD CONSTRAINT fk_job_assignment_job
                FOREIGN KEY (id_job) REFERENCES job (id) ON DELETE RESTRICT;

            ALTER TABLE job_assignment DROP CONSTRAINT fk_job_assignment_user;
            ALTER TABLE job_assignment ADD CONSTRAINT fk_job_assignment_user
                FOREIGN KEY (id_user) REFERENCES "user" (id) ON DELETE RESTRICT;

            ALTER TABLE menu DROP CONSTRAINT fk_menu_parent;
            ALTER TABLE menu ADD CONSTRAINT "FK_menu_menu_parent_menu_id"
                FOREIGN KEY (parent_menu_id) REFERENCES menu (id) ON DELETE RESTRICT;

            ALTER TABLE recruitment_evaluation DROP CONSTRAINT fk_recruitment_evaluation_user;
            ALTER TABLE recruitment_evaluation ADD CONSTRAINT "FK_recruitment_evaluation_user_evaluator_user_id"
                FOREIGN KEY (evaluator_user_id) REFERENCES "user" (id) ON DELETE RESTRICT;

            ALTER TABLE "user" DROP CONSTRAINT fk_user_address;
            ALTER TABLE "user" ADD CONSTRAINT "FK_user_address_id_address"
                FOREIGN KEY (id_address) REFERENCES address (id) ON DELETE RESTRICT;

            ALTER TABLE "user" DROP CONSTRAINT fk_user_current_company;
            ALTER TABLE "user" ADD CONSTRAINT fk_user_current_company
                FOREIGN KEY (current_company_id) REFERENCES company (id) ON DELETE RESTRICT;

            ALTER TABLE "user" DROP CONSTRAINT fk_user_document;
            ALTER TABLE "user" ADD CONSTRAINT "FK_user_document_id_document"
                FOREIGN KEY (id_document) REFERENCES document (id) ON DELETE RESTRICT;

            ALTER TABLE "user" DROP CONSTRAINT fk_user_job;
            ALTER TABLE "user" ADD CONSTRAINT fk_user_job
                FOREIGN KEY (job_id) REFERENCES job (id) ON DELETE RESTRICT;

            ALTER TABLE "user" DROP CONSTRAINT fk_user_reports_to_user;
            ALTER TABLE "user" ADD CONSTRAINT fk_user_reports_to_user
                FOREIGN KEY (reports_to_user_id) REFERENCES "user" (id) ON DELETE RESTRICT;

            ALTER TABLE "user" DROP CONSTRAINT fk_user_status;
            ALTER TABLE "user" ADD CONSTRAINT fk_user_status
                FOREIGN KEY (id_status) REFERENCES status (id) ON DELETE RESTRICT;

            ALTER TABLE user_menu_role
                RENAME CONSTRAINT fk_usermenurole_company TO fk_user_menu_role_company;
            ALTER TABLE user_menu_role
                RENAME CONSTRAINT fk_usermenurole_menu TO fk_user_menu_role_menu;
            ALTER TABLE user_menu_role
                RENAME CONSTRAINT fk_usermenurole_role TO fk_user_menu_role_role;
            """);
    }
}
