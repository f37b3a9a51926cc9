/*
 * Declares an empty, non-sealed class that has no members of its own.
 */
namespace Belnero.Shared.Response;

public class ResponseError;
