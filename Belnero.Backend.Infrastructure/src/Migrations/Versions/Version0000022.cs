/*
 * Adds a healthcare module to the schema and seeds its navigation, licensing and access data. Up
 * creates five tables for patients, appointments, clinical templates, template fields and clinical
 * encounters, in an order where every table exists before any foreign key points at it. It then
 * runs one PostgreSQL script that adds a "Saude" menu with four children, registers two commercial
 * modules, links them to those menus, subscribes active companies, grants the menus to the
 * Administrator role and bumps user context versions. Each table block and each SQL statement
 * skips or merges rows that already exist, so a partial earlier run does not make it fail on
 * duplicates.
 */
using System.Data;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// The numeric version 22 decides where this migration falls in FluentMigrator's ordering and how
/// it is recorded as applied; the text is only its description.
/// </summary>
[Migration(22L, "Add healthcare core module")]
public sealed class Version0000022 : VersionBase
{
    /// <summary>
    /// The tables must be created in this sequence: appointment references patient, template field
    /// references template, and encounter references patient, appointment and template.
    /// </summary>
    public override void Up()
    {
        // When the table already exists the whole block is skipped, including its foreign keys and
        // indexes, so a table created elsewhere without them stays without them.
        if (!Schema.Table("healthcare_patient").Exists())
        {
            // Patients belong to one company; only the name, company, register date and active
            // flag are required, and the database fills register_date with the current time and
            // active with true when an insert omits them.
            Create.Table("healthcare_patient")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("full_name").AsString(180).NotNullable()
                .WithColumn("preferred_name").AsString(120).Nullable()
                .WithColumn("document_number").AsString(40).Nullable()
                .WithColumn("birth_date").AsDateTime().Nullable()
                .WithColumn("gender").AsString(40).Nullable()
                .WithColumn("email").AsString(180).Nullable()
                .WithColumn("phone").AsString(60).Nullable()
                .WithColumn("insurance_provider").AsString(120).Nullable()
                .WithColumn("insurance_number").AsString(80).Nullable()
                .WithColumn("emergency_contact_name").AsString(180).Nullable()
                .WithColumn("emergency_contact_phone").AsString(60).Nullable()
                .WithColumn("allergies").AsString(2000).Nullable()
                .WithColumn("clinical_alerts").AsString(2000).Nullable()
                .WithColumn("notes").AsString(4000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Rule comes from System.Data; Cascade means deleting a company deletes its patients,
            // and through the patient cascades below, their appointments and encounters too.
            Create.ForeignKey("fk_healthcare_patient_company")
                .FromTable("healthcare_patient")
                .ForeignColumn("company_id")
                .ToTable("company")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // Neither patient index is unique, so two patients in one company may share a name or
            // a document number; the indexes only speed lookups scoped by company.
            Create.Index("ix_healthcare_patient_company_name")
                .OnTable("healthcare_patient")
                .OnColumn("company_id").Ascending()
                .OnColumn("full_name").Ascending();

            Create.Index("ix_healthcare_patient_company_document")
                .OnTable("healthcare_patient")
                .OnColumn("company_id").Ascending()
                .OnColumn("document_number").Ascending();
        }

        // Starts and ends are stored as plain date-times without offset, unlike register_date,
        // which keeps its offset.
        if (!Schema.Table("healthcare_appointment").Exists())
        {
            // Type and status default to "Consultation" and "Scheduled" when an insert omits them.
            Create.Table("healthcare_appointment")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("patient_id").AsInt64().NotNullable()
                .WithColumn("provider_user_id").AsInt64().Nullable()
                .WithColumn("scheduled_start").AsDateTime().NotNullable()
                .WithColumn("scheduled_end").AsDateTime().NotNullable()
                .WithColumn("appointment_type").AsString(60).NotNullable().WithDefaultValue("Consultation")
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Scheduled")
                .WithColumn("specialty").AsString(120).Nullable()
                .WithColumn("location_or_link").AsString(500).Nullable()
                .WithColumn("reason").AsString(1000).Nullable()
                .WithColumn("notes").AsString(3000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // An appointment is removed when either its company or its patient is deleted.
            Create.ForeignKey("fk_healthcare_appointment_company")
                .FromTable("healthcare_appointment")
                .ForeignColumn("company_id")
                .ToTable("company")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_healthcare_appointment_patient")
                .FromTable("healthcare_appointment")
                .ForeignColumn("patient_id")
                .ToTable("healthcare_patient")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // SetNull keeps the appointment when the provider's user row is deleted, clearing
            // provider_user_id instead, which is why that column is nullable.
            Create.ForeignKey("fk_healthcare_appointment_provider")
                .FromTable("healthcare_appointment")
                .ForeignColumn("provider_user_id")
                .ToTable("user")
                .PrimaryColumn("id")
                .OnDelete(Rule.SetNull);

            // Lets queries list a company's appointments in start order without scanning other
            // companies' rows.
            Create.Index("ix_healthcare_appointment_company_start")
                .OnTable("healthcare_appointment")
                .OnColumn("company_id").Ascending()
                .OnColumn("scheduled_start").Ascending();
        }

        if (!Schema.Table("healthcare_clinical_template").Exists())
        {
            // A template is identified by name plus version, with version defaulting to 1 and
            // is_default to false.
            Create.Table("healthcare_clinical_template")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("name").AsString(160).NotNullable()
                .WithColumn("specialty").AsString(120).NotNullable().WithDefaultValue("General")
                .WithColumn("encounter_type").AsString(80).NotNullable().WithDefaultValue("Consultation")
                .WithColumn("description").AsString(1000).Nullable()
                .WithColumn("version").AsInt32().NotNullable().WithDefaultValue(1)
                .WithColumn("is_default").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_healthcare_template_company")
                .FromTable("healthcare_clinical_template")
                .ForeignColumn("company_id")
                .ToTable("company")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // This index is not unique, so it orders lookups by company, name and version but does
            // not stop two rows from sharing all three.
            Create.Index("ix_healthcare_template_company_name_version")
                .OnTable("healthcare_clinical_template")
                .OnColumn("company_id").Ascending()
                .OnColumn("name").Ascending()
                .OnColumn("version").Ascending();
        }

        if (!Schema.Table("healthcare_clinical_template_field").Exists())
        {
            // options_json uses PostgreSQL's jsonb type through AsCustom, so this column
            // definition is tied to PostgreSQL.
            Create.Table("healthcare_clinical_template_field")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("template_id").AsInt64().NotNullable()
                .WithColumn("field_key").AsString(100).NotNullable()
                .WithColumn("label").AsString(160).NotNullable()
                .WithColumn("field_type").AsString(60).NotNullable().WithDefaultValue("LongText")
                .WithColumn("options_json").AsCustom("jsonb").Nullable()
                .WithColumn("help_text").AsString(500).Nullable()
                .WithColumn("required").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("display_order").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_healthcare_template_field_company")
                .FromTable("healthcare_clinical_template_field")
                .ForeignColumn("company_id")
                .ToTable("company")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // Deleting a template deletes its fields; fields also carry company_id and cascade
            // with the company directly.
            Create.ForeignKey("fk_healthcare_template_field_template")
                .FromTable("healthcare_clinical_template_field")
                .ForeignColumn("template_id")
                .ToTable("healthcare_clinical_template")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // Unique per template: a field_key may appear once within a template, while two
            // templates may each use the same key, and an insert repeating a key in one template
            // fails.
            Create.Index("ux_healthcare_template_field_key")
                .OnTable("healthcare_clinical_template_field")
                .OnColumn("template_id").Ascending()
                .OnColumn("field_key").Ascending()
                .WithOptions().Unique();
        }

        if (!Schema.Table("healthcare_clinical_encounter").Exists())
        {
            // Encounters start in status "Draft"; signed_at stays null until something sets it,
            // and the template's answers live in template_payload_json as jsonb.
            Create.Table("healthcare_clinical_encounter")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("patient_id").AsInt64().NotNullable()
                .WithColumn("appointment_id").AsInt64().Nullable()
                .WithColumn("provider_user_id").AsInt64().Nullable()
                .WithColumn("template_id").AsInt64().Nullable()
                .WithColumn("encounter_date").AsDateTime().NotNullable()
                .WithColumn("encounter_type").AsString(80).NotNullable().WithDefaultValue("Consultation")
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Draft")
                .WithColumn("chief_complaint").AsString(1000).Nullable()
                .WithColumn("summary").AsString(4000).Nullable()
                .WithColumn("assessment").AsString(4000).Nullable()
                .WithColumn("plan").AsString(4000).Nullable()
                .WithColumn("template_payload_json").AsCustom("jsonb").Nullable()
                .WithColumn("private_notes").AsString(4000).Nullable()
                .WithColumn("signed_at").AsDateTime().Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_healthcare_encounter_company")
                .FromTable("healthcare_clinical_encounter")
                .ForeignColumn("company_id")
                .ToTable("company")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_healthcare_encounter_patient")
                .FromTable("healthcare_clinical_encounter")
                .ForeignColumn("patient_id")
                .ToTable("healthcare_patient")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // Deleting an appointment, template or provider user keeps the encounter and only
            // clears the matching link, while deleting the patient or company removes it.
            Create.ForeignKey("fk_healthcare_encounter_appointment")
                .FromTable("healthcare_clinical_encounter")
                .ForeignColumn("appointment_id")
                .ToTable("healthcare_appointment")
                .PrimaryColumn("id")
                .OnDelete(Rule.SetNull);

            Create.ForeignKey("fk_healthcare_encounter_provider")
                .FromTable("healthcare_clinical_encounter")
                .ForeignColumn("provider_user_id")
                .ToTable("user")
                .PrimaryColumn("id")
                .OnDelete(Rule.SetNull);

            Create.ForeignKey("fk_healthcare_encounter_template")
                .FromTable("healthcare_clinical_encounter")
                .ForeignColumn("template_id")
                .ToTable("healthcare_clinical_template")
                .PrimaryColumn("id")
                .OnDelete(Rule.SetNull);

            // encounter_date is descending, so for one company and patient the index lists the
            // newest encounters first.
            Create.Index("ix_healthcare_encounter_company_patient_date")
                .OnTable("healthcare_clinical_encounter")
                .OnColumn("company_id").Ascending()
                .OnColumn("patient_id").Ascending()
                .OnColumn("encounter_date").Descending();
        }

        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Saude', '', 'bi bi-heart-pulse', NULL, 60, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Saude' AND parent_menu_id IS NULL);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT item.name, item.path, item.icon, parent.id, item.display_order, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            CROSS JOIN (
                VALUES
                    ('Pacientes', '/healthcare/patients/list', 'bi bi-person-vcard', 1),
                    ('Agenda Medica', '/healthcare/appointments/list', 'bi bi-calendar2-week', 2),
                    ('Prontuarios', '/healthcare/encounters/list', 'bi bi-journal-medical', 3),
                    ('Modelos Clinicos', '/healthcare/templates/list', 'bi bi-ui-checks-grid', 4)
            ) AS item(name, path, icon, display_order)
            WHERE parent.name = 'Saude'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu existing WHERE existing.path = item.path);

            INSERT INTO commercial_module
                (code, name, description, category, display_order, is_core, is_default_enabled, register_date, active)
            VALUES
                ('HEALTHCARE_CORE', 'Saude', 'Pacientes, agenda medica e prontuarios clinicos.', 'Saude', 60, false, false, NOW(), true),
                ('HEALTHCARE_TEMPLATES', 'Modelos Clinicos', 'Templates customizaveis por clinica, especialidade e profissional.', 'Saude', 61, false, false, NOW(), true)
            ON CONFLICT (code) DO UPDATE SET
                name = EXCLUDED.name,
                description = EXCLUDED.description,
                category = EXCLUDED.category,
                display_order = EXCLUDED.display_order,
                is_core = EXCLUDED.is_core,
                is_default_enabled = EXCLUDED.is_default_enabled,
                active = EXCLUDED.active;

            WITH module_menu AS (
                SELECT cm.id AS module_id, m.id AS menu_id
                FROM commercial_module cm
                JOIN menu m ON
                    (cm.code = 'HEALTHCARE_CORE' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Saude') OR
                        m.path IN ('/healthcare/patients/list', '/healthcare/appointments/list', '/healthcare/encounters/list')
                    ))
                    OR (cm.code = 'HEALTHCARE_TEMPLATES' AND (
                        (m.parent_menu_id IS NULL AND m.name = 'Saude') OR
                        m.path = '/healthcare/templates/list'
                    ))
            )
            INSERT INTO commercial_module_menu (module_id, menu_id)
            SELECT module_id, menu_id
            FROM module_menu
            ON CONFLICT DO NOTHING;

            INSERT INTO company_module_subscription
                (company_id, module_id, status, starts_at, currency, notes, register_date, active)
            SELECT c.id, cm.id, 'Active', NOW(), 'BRL', 'Migracao healthcare inicial: preserva acesso no ambiente atual.', NOW(), true
            FROM company c
            CROSS JOIN commercial_module cm
            WHERE c.active = true
              AND cm.code IN ('HEALTHCARE_CORE', 'HEALTHCARE_TEMPLATES')
            ON CONFLICT (company_id, module_id) DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            JOIN menu m ON m.name = 'Saude'
                OR m.path IN ('/healthcare/patients/list', '/healthcare/appointments/list', '/healthcare/encounters/list', '/healthcare/templates/list')
            WHERE r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
