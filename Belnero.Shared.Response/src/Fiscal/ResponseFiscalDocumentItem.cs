namespace Belnero.Shared.Response.Fiscal;

public sealed class ResponseFiscalDocumentItem
{
    public long Id { get; set; }
    public int ItemNumber { get; set; }
    public string ProductCode { get; set; } = string.Empty;
    public string? Ean { get; set; }
    public string Description { get; set; } = string.Empty;
    public string? Ncm { get; set; }
    public string? Cest { get; set; }
    public string Cfop { get; set; } = string.Empty;
    public string? IcmsCst { get; set; }
    public string? IcmsCsosn { get; set; }
    public string? IpiCst { get; set; }
    public string Unit { get; set; } = string.Empty;
    public decimal Quantity { get; set; }
    public decimal UnitAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal IcmsBaseAmount { get; set; }
    public decimal IcmsRate { get; set; }
    public decimal IcmsAmount { get; set; }
    public decimal IpiBaseAmount { get; set; }
    public decimal IpiRate { get; set; }
    public decimal IpiAmount { get; set; }
    public decimal PisAmount { get; set; }
    public decimal CofinsAmount { get; set; }
}
