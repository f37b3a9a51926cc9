/*
 * Holds Redis settings: connection string, key prefix, database number, compression flag and a
 * default one-hour lifetime.
 */
namespace Belnero.Backend.Domain.Entities;

public class RedisOptions
{
    public string ConnectionString { get; set; } = string.Empty;
    /// <summary>
    /// 3600 seconds is one hour.
    /// </summary>
    public int DefaultTtlSeconds { get; set; } = 3600;
    public string KeyPrefix { get; set; } = "belnero:";
    public int Database { get; set; } = 0;
    public bool UseCompression { get; set; } = false;
}
