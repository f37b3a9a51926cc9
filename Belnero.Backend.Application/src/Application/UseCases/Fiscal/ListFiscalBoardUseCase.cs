/*
 * Builds the fiscal board for the logged user's company. ValidateBusinessRules resolves the
 * company id. ExecuteCore then reads profiles, documents, ledger entries and SPED fiscal batches
 * for that id, maps each with FiscalMapper and adds the integration settings from configuration.
 * ExecuteCore relies on ValidateBusinessRules having stored the company id first.
 */
using Belnero.Backend.Domain.Repositories.Fiscal;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.Fiscal;
using Microsoft.Extensions.Options;

namespace Belnero.Backend.Application.UseCases.Fiscal;

public sealed class ListFiscalBoardUseCase(
    ILoggedUser loggedUser,
    IFiscalRepository repository,
    IOptions<FiscalIntegrationOptions> options)
    : UseCaseBaseWithoutRequest<ResponseFiscalBoard>, IListFiscalBoardUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(loggedUser);

    /// <summary>
    /// The awaits in this initializer run in order, so the four repository reads happen one after
    /// another and never concurrently.
    /// </summary>
    protected override async Task<ResponseFiscalBoard> ExecuteCore() => new()
    {
        Settings = FiscalMapper.Map(options.Value),
        Profiles = (await repository.ListProfilesAsync(_companyId)).Select(FiscalMapper.Map).ToList(),
        Documents = (await repository.ListDocumentsAsync(_companyId)).Select(FiscalMapper.Map).ToList(),
        LedgerEntries = (await repository.ListLedgerEntriesAsync(_companyId)).Select(FiscalMapper.Map).ToList(),
        SpedFiscalBatches = (await repository.ListSpedFiscalBatchesAsync(_companyId)).Select(FiscalMapper.Map).ToList()
    };

    /// <summary>
    /// These helpers forward to the workshop and recruitment use cases, so fiscal code in this
    /// assembly can reach them through this class.
    /// </summary>
    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => Workshop.ListWorkshopBoardUseCase.CurrentCompany(loggedUser);

    internal static string? Normalize(string? value) => Workshop.ListWorkshopBoardUseCase.Normalize(value);

    internal static DateTime EnsureUtc(DateTime value) => HumanResources.Recruitment.ListRecruitmentBoardUseCase.EnsureUtc(value);
}
