/*
 * Startup helpers for configuration. One reads the connection string, one fails fast when required
 * settings are blank, and one registers ASP.NET Core Data Protection from the
 * Settings:DataProtection section.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Belnero.Backend.Infrastructure.Extensions;

public static class ConfigurationExtensions
{
    /// <summary>
    /// The ! does nothing at run time: a missing Connection entry still yields null, which
    /// ValidateRuntimeConfiguration reports as missing when it runs first.
    /// </summary>
    public static string ConectionString(this IConfiguration configuration) =>
        configuration.GetConnectionString("Connection")!;

    public static void ValidateRuntimeConfiguration(this IConfiguration configuration)
    {
        // Blank or whitespace-only values count as missing, and all missing keys go into one
        // message, for example both Cryptography:PasswordSalt and Settings:Redis:ConnectionString.
        var missing = new[] { "ConnectionStrings:Connection", "Cryptography:PasswordSalt", "Settings:Redis:ConnectionString" }
            .Where(key => string.IsNullOrWhiteSpace(configuration[key]))
            .ToList();

        if (missing.Count > 0)
            throw new InvalidOperationException($"Configuração obrigatória ausente: {string.Join(", ", missing)}.");
    }

    public static void AddConfiguredDataProtection(this IServiceCollection services, IConfiguration configuration)
    {
        var section = configuration.GetSection("Settings:DataProtection");
        // The defaults are the application name Belnero and a 90-day key lifetime. Data protected
        // under one application name cannot be unprotected under another.
        var builder = services.AddDataProtection()
            .SetApplicationName(section["ApplicationName"] ?? "Belnero")
            .SetDefaultKeyLifetime(TimeSpan.FromDays(section.GetValue("KeyLifetimeDays", 90)));

        // Without KeyRingPath, keys stay in the framework's default storage location.
        var keyRingPath = section["KeyRingPath"];
        if (!string.IsNullOrWhiteSpace(keyRingPath))
            builder.PersistKeysToFileSystem(new DirectoryInfo(keyRingPath));
    }
}
