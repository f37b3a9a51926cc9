/*
 * Five access levels as a plain enum, so User is 0 and Viewer is 4, and reordering the members
 * changes their numbers.
 */
namespace Belnero.Backend.Domain.Entities;

public enum AccessLevelType
{
    User,
    Manager,
    Administrator,
    Operator,
    Viewer
}
