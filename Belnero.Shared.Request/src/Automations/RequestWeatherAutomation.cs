/*
 * Request carrying a city and a delay in seconds, defaulting to 12.
 */
namespace Belnero.Shared.Request.Automations;

public sealed class RequestWeatherAutomation
{
    public string City { get; set; } = string.Empty;

    public int DelaySeconds { get; set; } = 12;
}
