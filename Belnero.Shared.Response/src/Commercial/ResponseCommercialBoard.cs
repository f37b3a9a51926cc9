namespace Belnero.Shared.Response.Commercial;

public sealed class ResponseCommercialBoard
{
    public List<ResponseCommercialCustomer> Customers { get; set; } = [];
    public List<ResponseCommercialContact> Contacts { get; set; } = [];
    public List<ResponseCommercialOpportunity> Opportunities { get; set; } = [];
    public List<ResponseCommercialServiceOrder> ServiceOrders { get; set; } = [];
    public decimal OpenPipelineAmount { get; set; }
    public int OpenServiceOrderCount { get; set; }
}
