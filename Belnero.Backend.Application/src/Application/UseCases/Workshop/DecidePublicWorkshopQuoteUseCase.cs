/*
 * Records a customer's approval or rejection of a workshop quote reached through its public token.
 * ValidateBusinessRules loads the quote into _quote and rejects an unknown token as not found. It
 * rejects a quote already decided, completed or cancelled, or one past its validity date, as a
 * conflict. ExecuteCore sets the decision, the timestamp, the decider's name and any added notes.
 * For an approved quote that asks for a receivable, it creates one, then commits.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class DecidePublicWorkshopQuoteUseCase : UseCaseBase<(Guid Token, RequestWorkshopQuoteDecision Decision), ResponseWorkshopQuote>, IDecidePublicWorkshopQuoteUseCase
{
    private readonly IWorkshopRepository _repository; private readonly IFinanceRepository _financeRepository; private readonly IUnityOfWork _unitOfWork; private WorkshopQuote? _quote;
    public DecidePublicWorkshopQuoteUseCase(IWorkshopRepository repository, IFinanceRepository financeRepository, IUnityOfWork unitOfWork) { _repository = repository; _financeRepository = financeRepository; _unitOfWork = unitOfWork; }
    protected override async Task ValidateBusinessRules((Guid Token, RequestWorkshopQuoteDecision Decision) request)
    {
        _quote = await _repository.GetQuoteByTokenAsync(request.Token);
        if (_quote == null) throw HttpError.NotFound("Orcamento nao encontrado.");
        // Quotes still in Draft or Sent pass this check.
        if (_quote.Status is "Approved" or "Rejected" or "Completed" or "Cancelled") throw HttpError.Conflict("Este orcamento ja possui uma decisao.");
        // A quote counts as expired once ValidUntil is earlier than the current UTC time.
        if (_quote.ValidUntil < DateTimeOffset.UtcNow) throw HttpError.Conflict("Este orcamento esta vencido.");
    }
    protected override async Task<ResponseWorkshopQuote> ExecuteCore((Guid Token, RequestWorkshopQuoteDecision Decision) request)
    {
        _quote!.Status = request.Decision.Approved ? "Approved" : "Rejected";
        _quote.DecisionAt = DateTimeOffset.UtcNow;
        _quote.DecisionBy = ListWorkshopBoardUseCase.Normalize(request.Decision.CustomerName);
        // New notes go on a new line after the existing ones. Blank parts are dropped, so empty
        // existing notes leave just the trimmed new text.
        if (!string.IsNullOrWhiteSpace(request.Decision.Notes)) _quote.Notes = string.Join(Environment.NewLine, new[] { _quote.Notes, request.Decision.Notes.Trim() }.Where(x => !string.IsNullOrWhiteSpace(x)));
        // Uses the shared receivable helper, which does nothing when a receivable for this quote
        // already exists.
        if (_quote.Status == "Approved" && _quote.GenerateReceivable) await UpdateWorkshopQuoteStatusUseCase.EnsureReceivable(_quote, _quote.CompanyId, _financeRepository);
        await _unitOfWork.CommitAsync();
        return WorkshopMapper.Map(_quote);
    }
}
