/*
 * Adds a status lookup table seeded with seven account states and links each user to one of them.
 * Up runs in a fixed order. The table must exist before rows go in. The user column and its
 * foreign key need that table. The backfill must fill every user before the column can become NOT
 * NULL.
 */
using FluentMigrator;
using System;

namespace Belnero.Backend.Infrastructure.Migrations.Versions
{
    [Migration(3, "Create Status table")]
    public sealed class Version0000003 : VersionBase
    {
        public override void Up()
        {
            CreateTableStatus();
            SeedTableStatus();
            UpdateTableUser();
            SeedDefaultAdminStatus();
        }

        private void CreateTableStatus()
        {
            // Code and name each get a unique constraint, so re-inserting any seeded code or name
            // fails.
            CreateTable("status")
                .WithColumn("name").AsString(100).NotNullable()
                .WithColumn("code").AsString(50).NotNullable()
                .WithColumn("description").AsString(500).NotNullable();
            Create.UniqueConstraint("ix_status_code").OnTable("status").Column("code");
            Create.UniqueConstraint("ix_status_name").OnTable("status").Column("name");
        }

        private void SeedTableStatus()
        {
            // Each of the seven rows carries a code, a Portuguese display name and a description,
            // all within the 50, 100 and 500 character limits above.
            Insert.IntoTable("status").Row(new
            {
                code = "ACTIVE",
                name = "Ativo",
                description = "Usuário ativo e com acesso liberado."
            });

            Insert.IntoTable("status").Row(new
            {
                code = "INACTIVE",
                name = "Inativo",
                description = "Usuário desativado, sem permissão de acesso."
            });

            Insert.IntoTable("status").Row(new
            {
                code = "PENDING",
                name = "Pendente",
                description = "Usuário criado, aguardando confirmação de e-mail ou aprovação."
            });

            Insert.IntoTable("status").Row(new
            {
                code = "BLOCKED",
                name = "Bloqueado",
                description = "Usuário bloqueado por tentativas inválidas ou política de segurança."
            });

            Insert.IntoTable("status").Row(new
            {
                code = "DELETED",
                name = "Excluído",
                description = "Conta removida ou marcada para exclusão permanente."
            });

            Insert.IntoTable("status").Row(new
            {
                code = "TRIAL",
                name = "Período de Teste",
                description = "Usuário em conta de teste gratuita ou avaliação temporária."
            });

            Insert.IntoTable("status").Row(new
            {
                code = "SUSPENDED",
                name = "Suspenso",
                description = "Conta temporariamente suspensa por inadimplência ou violação de termos."
            });
        }

        private void UpdateTableUser()
        {
            // The column starts out nullable so it can be added to existing user rows without a
            // value; SeedDefaultAdminStatus tightens it later.
            Alter.Table("user")
                .AddColumn("id_status").AsInt64().Nullable();

            Create.ForeignKey("fk_user_status")
                .FromTable("user").ForeignColumn("id_status")
                .ToTable("status").PrimaryColumn("id");
        }
        private void SeedDefaultAdminStatus()
        {
            // "user" is quoted because it is a reserved word in PostgreSQL. The UPDATE ... FROM
            // join gives every user still without a status the id of the ACTIVE row.
            Execute.Sql(@"
            UPDATE ""user"" u
            SET id_status = s.id
            FROM status s
            WHERE u.id_status IS NULL
              AND s.code = 'ACTIVE';
        ");

            // SET NOT NULL would fail if any null were left, which the update above prevents. The
            // default is the fixed id 1, not a lookup by code as in the update.
            Execute.Sql(@"
            ALTER TABLE ""user"" ALTER COLUMN id_status SET DEFAULT 1;
            ALTER TABLE ""user"" ALTER COLUMN id_status SET NOT NULL;
        ");
        }

    }
}
