/*
 * Workshop view that groups settings, catalog lists and quotes with five summary figures. The
 * figures are stored values and are not computed here from the Quotes list.
 */
namespace Belnero.Shared.Response.Workshop;

public sealed class ResponseWorkshopBoard
{
    /// <summary>
    /// Settings starts as a new object and each list starts empty, so none of them is null on a
    /// fresh board.
    /// </summary>
    public ResponseWorkshopCostSettings Settings { get; set; } = new();
    public List<ResponseWorkshopPriceTable> PriceTables { get; set; } = [];
    public List<ResponseWorkshopCustomer> Customers { get; set; } = [];
    public List<ResponseWorkshopVehicle> Vehicles { get; set; } = [];
    public List<ResponseWorkshopMechanic> Mechanics { get; set; } = [];
    public List<ResponseWorkshopService> Services { get; set; } = [];
    public List<ResponseWorkshopQuote> Quotes { get; set; } = [];
    public int OpenQuoteCount { get; set; }
    public decimal OpenQuoteAmount { get; set; }
    public decimal ApprovedThisMonthAmount { get; set; }
    public decimal AverageTicket { get; set; }
    public decimal ApprovalRatePercent { get; set; }
}
