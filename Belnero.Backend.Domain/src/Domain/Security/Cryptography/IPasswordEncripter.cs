/*
 * Turns a password string into another string; the method name gives SHA-512.
 */
namespace Belnero.Backend.Domain.Security.Cryptography;

public interface IPasswordEncripter
{
    string EncryptSHA512(string password);
}
