/*
 * Removes COMPANY_ADMIN's permissions on the companies-list and menus-list pages, then increments
 * context_version on every active user, counting NULL as 0.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(37, "Tighten company administrator access for modular licensing")]
public sealed class Version0000037 : VersionBase
{
    public override void Up() => Execute.Sql("""
DELETE FROM role_menu_permission permission
USING role, menu
WHERE permission.role_id = role.id
  AND permission.menu_id = menu.id
  AND role.code = 'COMPANY_ADMIN'
  AND menu.path IN ('/admin/companies/list', '/admin/menus/list');

UPDATE "user"
SET context_version = COALESCE(context_version, 0) + 1
WHERE active = TRUE;
""");
}
