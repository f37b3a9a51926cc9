/*
 * Builds a SPED Fiscal preview for the current company over a date range and writes nothing.
 * ValidateBusinessRules stores the company id in a field and checks the period and profile.
 * ExecuteCore reads that field, so it depends on validation having run first. It widens the period
 * to whole days, loads the matching documents and passes them to SpedFiscalPreviewBuilder.
 */
namespace Belnero.Backend.Application.UseCases.Fiscal;

using System.Threading.Tasks;
using Belnero.Backend.Domain.Repositories.Fiscal;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Fiscal;
using Belnero.Shared.Response.Fiscal;
using Belnero.Shared.Validation;

public sealed class PreviewSpedFiscalUseCase :
    UseCaseBase<RequestGenerateSpedFiscalBatch, ResponseSpedFiscalPreview>,
    IPreviewSpedFiscalUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IFiscalRepository _repository;
    private long _companyId;

    public PreviewSpedFiscalUseCase(ILoggedUser loggedUser, IFiscalRepository repository)
    {
        _loggedUser = loggedUser;
        _repository = repository;
    }

    protected override async Task ValidateBusinessRules(RequestGenerateSpedFiscalBatch request)
    {
        _companyId = await ListFiscalBoardUseCase.CurrentCompany(_loggedUser);
        var errors = new List<(string field, string message)>();
        if (request.PeriodStart == default) errors.Add(("PeriodStart", "Data inicial do periodo e obrigatoria."));
        if (request.PeriodEnd == default) errors.Add(("PeriodEnd", "Data final do periodo e obrigatoria."));
        // Only the dates are compared, so start and end on the same day pass. If only PeriodEnd is
        // missing, a set start is later than the default end, and PeriodEnd gets this error as
        // well as the required-field one.
        if (request.PeriodStart.Date > request.PeriodEnd.Date)
        {
            errors.Add(("PeriodEnd", "Data final deve ser maior ou igual a inicial."));
        }
        if (request.FiscalIntegrationProfileId <= 0)
        {
            errors.Add(("FiscalIntegrationProfileId", "Perfil fiscal do estabelecimento e obrigatorio."));
        }
        else
        {
            // The profile is only checked for existence. The document query in ExecuteCore
            // receives the company, period and draft flag.
            var profile = await _repository.GetProfileAsync(request.FiscalIntegrationProfileId, _companyId);
            if (profile is null)
            {
                errors.Add(("FiscalIntegrationProfileId", "Perfil fiscal nao encontrado."));
            }
        }
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseSpedFiscalPreview> ExecuteCore(RequestGenerateSpedFiscalBatch request)
    {
        var periodStart = ListFiscalBoardUseCase.EnsureUtc(request.PeriodStart.Date);
        // Adding one day and subtracting one tick turns the end date into its last instant, so a
        // period ending on the 31st closes at 23:59:59.9999999 of that day and includes all of it.
        var periodEnd = ListFiscalBoardUseCase.EnsureUtc(request.PeriodEnd.Date.AddDays(1).AddTicks(-1));
        var documents = await _repository.ListDocumentsForSpedFiscalAsync(
            _companyId,
            periodStart,
            periodEnd,
            request.IncludeDraftDocuments);

        return SpedFiscalPreviewBuilder.Build(documents, periodStart, periodEnd);
    }
}
