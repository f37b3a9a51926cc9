/*
 * Adds per-line item storage for fiscal documents and updates the descriptions of the fiscal
 * documents and SPED modules. No menu, subscription or permission rows change here, so access
 * stays as those modules already grant it.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Runs as version 29, after every lower-numbered migration under FluentMigrator's ordering.
/// </summary>
[Migration(29, "Add fiscal XML import and document item support")]
public sealed class Version0000029 : VersionBase
{
    /// <summary>
    /// Items are deleted together with their fiscal_document, and item_number must be unique within
    /// one document, so inserting the same line number twice for a document fails. Precision
    /// differs by column: quantity keeps 4 decimals, unit_amount 6, totals and tax amounts 2, and
    /// rates 4.
    /// </summary>
    public override void Up()
    {
        // Each UPDATE matches by module code and changes nothing when that row is absent. The cfop
        // and icms_cst index covers items of all documents, not one company's.
        Execute.Sql(
            """
            CREATE TABLE IF NOT EXISTS fiscal_document_item (
                id BIGSERIAL PRIMARY KEY,
                fiscal_document_id BIGINT NOT NULL REFERENCES fiscal_document(id) ON DELETE CASCADE,
                item_number INTEGER NOT NULL,
                product_code VARCHAR(120) NOT NULL,
                ean VARCHAR(80),
                description VARCHAR(500) NOT NULL,
                ncm VARCHAR(20),
                cest VARCHAR(20),
                cfop VARCHAR(4) NOT NULL,
                icms_cst VARCHAR(3),
                icms_csosn VARCHAR(4),
                ipi_cst VARCHAR(2),
                unit VARCHAR(20) NOT NULL,
                quantity NUMERIC(18,4) NOT NULL DEFAULT 0,
                unit_amount NUMERIC(18,6) NOT NULL DEFAULT 0,
                total_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                icms_base_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                icms_rate NUMERIC(9,4) NOT NULL DEFAULT 0,
                icms_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                ipi_base_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                ipi_rate NUMERIC(9,4) NOT NULL DEFAULT 0,
                ipi_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                pis_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                cofins_amount NUMERIC(18,2) NOT NULL DEFAULT 0,
                register_date TIMESTAMPTZ NOT NULL DEFAULT NOW(),
                active BOOLEAN NOT NULL DEFAULT TRUE,
                CONSTRAINT ux_fiscal_document_item_document_number UNIQUE (fiscal_document_id, item_number)
            );

            CREATE INDEX IF NOT EXISTS ix_fiscal_document_item_document_number ON fiscal_document_item(fiscal_document_id, item_number);
            CREATE INDEX IF NOT EXISTS ix_fiscal_document_item_cfop_cst ON fiscal_document_item(cfop, icms_cst);

            UPDATE commercial_module
            SET description = 'NF-e, NFC-e, NFS-e, importacao XML, itens fiscais, SPED Fiscal, eventos, perfis de integracao, XML, DANFE e retorno de orgaos competentes.'
            WHERE code = 'FISCAL_DOCUMENTS';

            UPDATE commercial_module
            SET description = 'Geracao profissional de EFD ICMS/IPI com importacao XML, itens fiscais, pre-apuracao e TXT para validacao no PVA SPED Fiscal.'
            WHERE code = 'SPED_FISCAL_EFD_ICMS_IPI';
            """);
    }
}
