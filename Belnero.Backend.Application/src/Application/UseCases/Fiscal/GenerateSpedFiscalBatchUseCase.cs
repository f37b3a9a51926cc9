/*
 * Generates a SPED EFD ICMS/IPI text file for a period and fiscal profile of the logged user's
 * company and stores it as a SpedFiscalBatch. ValidateBusinessRules resolves the company and loads
 * the profile into fields that ExecuteCore relies on, so it must run first. ExecuteCore widens the
 * period to whole days, loads the documents and has SpedFiscalFileBuilder produce the content and
 * counts. It then saves the batch and returns it mapped.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Fiscal;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Fiscal;
using Belnero.Shared.Response.Fiscal;
using Microsoft.Extensions.Options;

namespace Belnero.Backend.Application.UseCases.Fiscal;

public sealed class GenerateSpedFiscalBatchUseCase(
    ILoggedUser loggedUser,
    IFiscalRepository repository,
    IUnityOfWork unityOfWork,
    IOptions<FiscalIntegrationOptions> options)
    : UseCaseBase<RequestGenerateSpedFiscalBatch, ResponseSpedFiscalBatch>, IGenerateSpedFiscalBatchUseCase
{
    private long _companyId;
    private FiscalIntegrationProfile? _profile;

    protected override async Task ValidateBusinessRules(RequestGenerateSpedFiscalBatch request)
    {
        _companyId = await ListFiscalBoardUseCase.CurrentCompany(loggedUser);
        // All problems are collected and thrown together as one validation error instead of
        // stopping at the first.
        var errors = new List<(string, string)>();
        if (request.PeriodStart == default) errors.Add(("PeriodStart", "Data inicial do periodo e obrigatoria."));
        if (request.PeriodEnd == default) errors.Add(("PeriodEnd", "Data final do periodo e obrigatoria."));
        // Dates compare by day only. A missing PeriodEnd with a set PeriodStart also fails this
        // check, so PeriodEnd receives two errors.
        if (request.PeriodStart.Date > request.PeriodEnd.Date) errors.Add(("PeriodEnd", "Data final deve ser maior ou igual a inicial."));
        if (request.FiscalIntegrationProfileId <= 0)
            errors.Add(("FiscalIntegrationProfileId", "Perfil fiscal do estabelecimento e obrigatorio."));
        else if ((_profile = await repository.GetProfileAsync(request.FiscalIntegrationProfileId, _companyId)) is null)
            errors.Add(("FiscalIntegrationProfileId", "Perfil fiscal nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseSpedFiscalBatch> ExecuteCore(RequestGenerateSpedFiscalBatch request)
    {
        var sped = options.Value.Sped;
        var periodStart = ListFiscalBoardUseCase.EnsureUtc(request.PeriodStart.Date);
        // The end is pushed to the last tick of its day, so documents from any time on the final
        // day fall inside the range.
        var periodEnd = ListFiscalBoardUseCase.EnsureUtc(request.PeriodEnd.Date.AddDays(1).AddTicks(-1));
        var documents = await repository.ListDocumentsForSpedFiscalAsync(_companyId, periodStart, periodEnd, request.IncludeDraftDocuments);
        var result = SpedFiscalFileBuilder.Build(_profile!, documents, request, sped);
        // The profile's tax id is reduced to digits for use in the file name.
        var taxId = new string(_profile!.IssuerTaxId.Where(char.IsDigit).ToArray());
        // PeriodKey and the file name use the start month only, so a range crossing months is
        // named after its first month. Request values for layout version and purpose win whenever
        // Normalize returns them non-null.
        var batch = new SpedFiscalBatch
        {
            CompanyId = _companyId,
            FiscalIntegrationProfileId = _profile.Id,
            PeriodStart = periodStart,
            PeriodEnd = periodEnd,
            PeriodKey = $"{periodStart:yyyyMM}",
            LayoutVersion = ListFiscalBoardUseCase.Normalize(request.LayoutVersion) ?? sped.LayoutVersion,
            GuideVersion = sped.GuideVersion,
            FilePurpose = ListFiscalBoardUseCase.Normalize(request.FilePurpose) ?? "Original",
            Status = "Generated",
            FileName = $"SPED-EFD-ICMS-IPI-{taxId}-{periodStart:yyyyMM}.txt",
            FileContent = result.Content,
            DocumentCount = result.DocumentCount,
            RecordCount = result.RecordCount,
            TotalDocumentAmount = result.TotalDocumentAmount,
            IcmsAmount = result.IcmsAmount,
            IpiAmount = result.IpiAmount,
            ValidationStatus = "PendingPva",
            ValidationMessage = "Arquivo gerado; valide no PVA antes da transmissao.",
            GeneratedAt = DateTime.UtcNow
        };
        // The batch is added and committed before it is mapped, so the response is built from the
        // saved entity.
        await repository.AddSpedFiscalBatchAsync(batch);
        await unityOfWork.CommitAsync();
        return FiscalMapper.Map(batch);
    }
}
