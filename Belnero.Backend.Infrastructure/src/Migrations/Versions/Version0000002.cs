/*
 * Creates the products table with three length-capped text columns and a GUID product identifier,
 * none of which may be null.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions
{
    [Migration(2, "Create products table")]
    public class Version0000002 : VersionBase
    {
        public override void Up()
        {
            // An insert must supply all four values, or the database rejects it.
            CreateTable("products")
                .WithColumn("name").AsString(50).NotNullable()
                .WithColumn("description").AsString(500).NotNullable()
                .WithColumn("bar_code").AsString(2000).NotNullable()
                .WithColumn("product_identifier").AsGuid().NotNullable();
        }
    }
}
