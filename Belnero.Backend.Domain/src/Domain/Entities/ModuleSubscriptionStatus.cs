/*
 * Four subscription states; Trial is zero and so is the default value.
 */
namespace Belnero.Backend.Domain.Entities;

public enum ModuleSubscriptionStatus
{
    Trial,
    Active,
    Suspended,
    Cancelled
}
