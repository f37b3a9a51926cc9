/*
 * Hashes a password into a lowercase hexadecimal SHA-512 digest of the password with one
 * configured salt appended. The constructor reads the salt once from Cryptography:PasswordSalt and
 * throws if that key is missing. Every later call reuses that salt, so equal passwords always give
 * the same 128-character string: 64 digest bytes, two hex digits each.
 */
using Belnero.Backend.Domain.Security.Cryptography;
using Microsoft.Extensions.Configuration;
using System.Security.Cryptography;
using System.Text;
namespace Belnero.Backend.Application.Services.Cryptography;
public class SHA512PasswordEncripter : IPasswordEncripter

{
    private readonly string _salt;
    public SHA512PasswordEncripter(IConfiguration configuration)
    {
        _salt = configuration["Cryptography:PasswordSalt"] ?? throw new ArgumentNullException("PasswordSalt is not configured");
    }

    public string EncryptSHA512(string password)
    {
        var newPassword = password + _salt;
        var bytes = Encoding.UTF8.GetBytes(newPassword);
        var hashBytes = SHA512.HashData(bytes);
        return StringBytes(hashBytes);
    }
    private static string StringBytes(byte[] bytes)
    {
        var sb = new StringBuilder();
        foreach (byte b in bytes)
        {
            // "x2" writes each byte as exactly two lowercase hex digits, keeping the leading zero,
            // so byte 10 becomes "0a" and 255 becomes "ff".
            var hex = b.ToString("x2");
            sb.Append(hex);
        }
        return sb.ToString();
    }
}
