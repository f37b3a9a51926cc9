/*
 * Mutable data holder pairing a numeric quote id with status text.
 */
namespace Belnero.Shared.Request.Workshop
{
    public sealed class RequestWorkshopQuoteStatus
    {
        public long QuoteId { get; set; }
        /// <summary>
        /// Starts empty, so it is non-null until assigned.
        /// </summary>
        public string Status { get; set; } = string.Empty;
    }
}
