namespace Belnero.Shared.Request.Workshop;

public sealed class RequestWorkshopServiceImport
{
    public string CsvContent { get; set; } = string.Empty;
}
