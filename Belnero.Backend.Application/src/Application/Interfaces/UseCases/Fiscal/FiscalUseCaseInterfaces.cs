/*
 * Declares an empty internal static class with no members in this namespace.
 */
namespace Belnero.Backend.Application.Interfaces.UseCases.Fiscal;

internal static class FiscalUseCaseInterfaces;
