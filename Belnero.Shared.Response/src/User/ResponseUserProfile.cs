/*
 * Declares a subclass of ResponseUser that adds no members of its own.
 */
namespace Belnero.Shared.Response.User;

public class ResponseUserProfile : ResponseUser;
