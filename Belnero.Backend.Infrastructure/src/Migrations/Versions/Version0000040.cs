/*
 * Removes the links from the PDF-export module to two root menus matched by name, leaving its
 * other menu links in place. It then increments context_version, counting NULL as 0, for each user
 * attached to at least one company through user_company_job.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(40, "Keep PDF exports as a cross-cutting feature without provisioning unrelated root menus")]
public sealed class Version0000040 : VersionBase
{
    public override void Up()
    {
        Execute.Sql("""
DELETE FROM commercial_module_menu module_menu
USING commercial_module module, menu
WHERE module_menu.module_id = module.id
  AND module_menu.menu_id = menu.id
  AND module.code = 'PDF_EXPORTS'
  AND menu.parent_menu_id IS NULL
  AND menu.name IN ('Departamento Pessoal', 'Saude');

UPDATE "user" user_account
SET context_version = COALESCE(user_account.context_version, 0) + 1
WHERE EXISTS (
    SELECT 1
    FROM user_company_job company_link
    WHERE company_link.user_id = user_account.id
);
""");
    }
}
