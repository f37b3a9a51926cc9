/*
 * Declares an empty generic class that has no members and no type constraints.
 */
namespace Belnero.Shared.Response.PagedResult;

public class PagedResult<T>;
