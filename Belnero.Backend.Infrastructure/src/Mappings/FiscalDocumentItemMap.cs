/*
 * Maps the FiscalDocumentItem entity onto the fiscal_document_item table for Entity Framework
 * Core, naming each column, limiting string lengths and fixing decimal precision. It also ties
 * each item to its parent FiscalDocument and adds two indexes. The base map's setup runs first,
 * then this class adds its own settings.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class FiscalDocumentItemMap : BaseEntityMap<FiscalDocumentItem>
{
    public override void Configure(EntityTypeBuilder<FiscalDocumentItem> builder)
    {
        // Called first so that the settings below, given later for the same property, take
        // precedence over any the base map made.
        base.Configure(builder);

        builder.ToTable("fiscal_document_item");

        builder.Property(x => x.FiscalDocumentId)
            .HasColumnName("fiscal_document_id")
            .IsRequired();

        builder.Property(x => x.ItemNumber)
            .HasColumnName("item_number")
            .IsRequired();

        builder.Property(x => x.ProductCode)
            .HasColumnName("product_code")
            .HasMaxLength(120)
            .IsRequired();

        // Properties without IsRequired, such as this one, keep whatever nullability their CLR
        // type gives them.
        builder.Property(x => x.Ean)
            .HasColumnName("ean")
            .HasMaxLength(80);

        builder.Property(x => x.Description)
            .HasColumnName("description")
            .HasMaxLength(500)
            .IsRequired();

        builder.Property(x => x.Ncm)
            .HasColumnName("ncm")
            .HasMaxLength(20);

        builder.Property(x => x.Cest)
            .HasColumnName("cest")
            .HasMaxLength(20);

        builder.Property(x => x.Cfop)
            .HasColumnName("cfop")
            .HasMaxLength(4)
            .IsRequired();

        builder.Property(x => x.IcmsCst)
            .HasColumnName("icms_cst")
            .HasMaxLength(3);

        builder.Property(x => x.IcmsCsosn)
            .HasColumnName("icms_csosn")
            .HasMaxLength(4);

        builder.Property(x => x.IpiCst)
            .HasColumnName("ipi_cst")
            .HasMaxLength(2);

        builder.Property(x => x.Unit)
            .HasColumnName("unit")
            .HasMaxLength(20)
            .IsRequired();

        // Quantity keeps 4 decimals, UnitAmount 6 and TotalAmount 2, so a product such as 2.5 ×
        // 3.333333 = 8.3333325 has more decimals than total_amount holds.
        builder.Property(x => x.Quantity)
            .HasColumnName("quantity")
            .HasPrecision(18, 4)
            .IsRequired();

        builder.Property(x => x.UnitAmount)
            .HasColumnName("unit_amount")
            .HasPrecision(18, 6)
            .IsRequired();

        builder.Property(x => x.TotalAmount)
            .HasColumnName("total_amount")
            .HasPrecision(18, 2)
            .IsRequired();

        builder.Property(x => x.IcmsBaseAmount)
            .HasColumnName("icms_base_amount")
            .HasPrecision(18, 2)
            .IsRequired();

        // Precision 9 with scale 4 leaves 5 integer digits, so the largest storable rate is
        // 99999.9999.
        builder.Property(x => x.IcmsRate)
            .HasColumnName("icms_rate")
            .HasPrecision(9, 4)
            .IsRequired();

        builder.Property(x => x.IcmsAmount)
            .HasColumnName("icms_amount")
            .HasPrecision(18, 2)
            .IsRequired();

        builder.Property(x => x.IpiBaseAmount)
            .HasColumnName("ipi_base_amount")
            .HasPrecision(18, 2)
            .IsRequired();

        builder.Property(x => x.IpiRate)
            .HasColumnName("ipi_rate")
            .HasPrecision(9, 4)
            .IsRequired();

        builder.Property(x => x.IpiAmount)
            .HasColumnName("ipi_amount")
            .HasPrecision(18, 2)
            .IsRequired();

        builder.Property(x => x.PisAmount)
            .HasColumnName("pis_amount")
            .HasPrecision(18, 2)
            .IsRequired();

        builder.Property(x => x.CofinsAmount)
            .HasColumnName("cofins_amount")
            .HasPrecision(18, 2)
            .IsRequired();

        // Items are linked to their document through fiscal_document_id, and deleting a
        // FiscalDocument also deletes its items.
        builder.HasOne(x => x.FiscalDocument)
            .WithMany(x => x.Items)
            .HasForeignKey(x => x.FiscalDocumentId)
            .OnDelete(DeleteBehavior.Cascade);

        // ItemNumber may repeat across documents but not within one, so saving a second item 1 for
        // the same document fails at the database.
        builder.HasIndex(x => new { x.FiscalDocumentId, x.ItemNumber })
            .IsUnique()
            .HasDatabaseName("ix_fiscal_document_item_document_number");

        // This index is not unique; with Cfop as its leading column, it helps queries filtering by
        // Cfop alone or by Cfop with IcmsCst.
        builder.HasIndex(x => new { x.Cfop, x.IcmsCst })
            .HasDatabaseName("ix_fiscal_document_item_cfop_cst");
    }
}
