/*
 * Encrypts and decrypts pipeline variable values under a Data Protection purpose of their own, so
 * values protected under another purpose cannot be unprotected here. Changing the purpose string
 * makes stored values unreadable.
 */
using Belnero.Backend.Domain.Services.DevOps;
using Microsoft.AspNetCore.DataProtection;

namespace Belnero.Backend.Infrastructure.Services.DevOps;

public sealed class DevOpsVariableProtector(IDataProtectionProvider provider) : IDevOpsVariableProtector
{
    private readonly IDataProtector _protector = provider.CreateProtector("Belnero.DevOps.PipelineVariables");

    public string Protect(string value) => _protector.Protect(value);

    public string Unprotect(string value) => _protector.Unprotect(value);
}
