namespace Belnero.Backend.Domain.Attributes;

// WorkshopQuote imports this namespace; the mapping attributes themselves live in Belnero.Backend.Domain,
// where the generator in Belnero.Shared.Mapping looks for them.
internal static class AttributesNamespace;
