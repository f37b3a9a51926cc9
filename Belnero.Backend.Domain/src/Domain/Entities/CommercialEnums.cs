/*
 * Four enums that each have a single member, which is also each enum's default value.
 */
namespace Belnero.Backend.Domain.Entities;

public enum CommercialOpportunityStage { Qualification }

public enum CommercialOpportunitySource { Manual }

public enum CommercialServiceOrderPriority { Normal }

public enum CommercialServiceOrderStatus { Open }
