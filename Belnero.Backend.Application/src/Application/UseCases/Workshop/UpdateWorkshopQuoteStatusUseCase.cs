/*
 * Changes the status of one of the current company's workshop quotes and, on approval, creates the
 * matching financial receivable. Validation resolves the company and loads the quote into _quote.
 * It rejects an unknown quote, or a status that isn't one of six names checked case-insensitively.
 * ExecuteCore normalizes the name, stamps DecisionAt for approvals and rejections and ensures the
 * receivable when the quote asks for one. It then commits and returns the quote read again from
 * the repository, or the in-memory quote if that read finds nothing. The public decision use case
 * also calls EnsureReceivable.
 */
using Belnero.Backend.Application.UseCases.Finance;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class UpdateWorkshopQuoteStatusUseCase : UseCaseBase<RequestWorkshopQuoteStatus, ResponseWorkshopQuote>, IUpdateWorkshopQuoteStatusUseCase
{
    private readonly ILoggedUser _loggedUser; private readonly IWorkshopRepository _repository; private readonly IFinanceRepository _financeRepository; private readonly IUnityOfWork _unitOfWork;
    private long _companyId; private WorkshopQuote? _quote;
    public UpdateWorkshopQuoteStatusUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IFinanceRepository financeRepository, IUnityOfWork unitOfWork) { _loggedUser = loggedUser; _repository = repository; _financeRepository = financeRepository; _unitOfWork = unitOfWork; }
    protected override async Task ValidateBusinessRules(RequestWorkshopQuoteStatus request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(_loggedUser);
        _quote = await _repository.GetQuoteAsync(request.QuoteId, _companyId, CancellationToken.None);
        var statuses = new[] { "Draft", "Sent", "Approved", "Rejected", "Completed", "Cancelled" };
        if (_quote == null) throw HttpError.UnprocessableEntity(new List<(string, string)> { ("QuoteId", "Orcamento nao encontrado.") }, "Falha na validacao");
        // The check ignores case, so approved passes here and NormalizeStatus turns it into
        // Approved.
        if (!statuses.Contains(request.Status, StringComparer.OrdinalIgnoreCase)) throw HttpError.UnprocessableEntity(new List<(string, string)> { ("Status", "Status de orcamento invalido.") }, "Falha na validacao");
    }
    protected override async Task<ResponseWorkshopQuote> ExecuteCore(RequestWorkshopQuoteStatus request)
    {
        var status = NormalizeStatus(request.Status);
        _quote!.Status = status;
        // Any other status leaves an earlier DecisionAt in place.
        if (status is "Approved" or "Rejected") _quote.DecisionAt = DateTimeOffset.UtcNow;
        if (status == "Approved" && _quote.GenerateReceivable) await EnsureReceivable(_quote, _companyId, _financeRepository);
        await _unitOfWork.CommitAsync();
        return WorkshopMapper.Map(await _repository.GetQuoteAsync(_quote.Id, _companyId) ?? _quote);
    }
    internal static async Task EnsureReceivable(WorkshopQuote quote, long companyId, IFinanceRepository financeRepository)
    {
        // A receivable already linked to this quote as its source ends the method, so approving
        // twice creates only one receivable.
        var existing = await financeRepository.GetReceivableBySourceAsync(companyId, "WorkshopQuote", quote.Id);
        if (existing != null) return;
        // The due date is the quote's validity date in UTC, and the receivable number is the quote
        // number prefixed with OF-.
        var receivable = new FinancialReceivable { CompanyId = companyId, ReceivableNumber = "OF-" + quote.QuoteNumber, SourceType = "WorkshopQuote", SourceId = quote.Id, CustomerType = "WorkshopCustomer", CustomerId = quote.CustomerId, CustomerName = quote.Customer.Name, CustomerDocument = quote.Customer.Document, IssueDate = DateTime.UtcNow, DueDate = quote.ValidUntil.UtcDateTime, Description = "Orcamento de oficina " + quote.QuoteNumber, Currency = "BRL", PaymentTerms = "Conforme orcamento aprovado", Notes = quote.Notes };
        // Only active lines are copied. A service line's quantity is its quantity times its
        // standard hours, counting at least one hour, priced at the hourly rate. For example, 2
        // units at 1.5 hours and a rate of 100 give quantity 3 and a unit amount of 100. The line
        // total is copied from the quote, not recomputed.
        foreach (var line in quote.Lines.Where(x => x.Active)) receivable.Lines.Add(new FinancialReceivableLine { CompanyId = companyId, Description = line.Description, Quantity = line.ItemType == "Service" ? line.Quantity * Math.Max(line.StandardHours, 1) : line.Quantity, UnitAmount = line.ItemType == "Service" ? line.HourlyRate : line.UnitPrice, TotalAmount = line.TotalAmount, SourceType = "WorkshopQuoteLine", SourceId = line.Id });
        // A positive discount becomes one negative line, for example quantity 1 with a unit amount
        // and total of -50 for a discount of 50.
        if (quote.DiscountAmount > 0) receivable.Lines.Add(new FinancialReceivableLine { CompanyId = companyId, Description = "Desconto do orcamento", Quantity = 1, UnitAmount = -quote.DiscountAmount, TotalAmount = -quote.DiscountAmount, SourceType = "WorkshopQuote", SourceId = quote.Id });
        // Totals are recalculated only after all lines, the discount line included, have been
        // added.
        SaveFinancialReceivableUseCase.Recalculate(receivable);
        await financeRepository.AddReceivableAsync(receivable);
    }
    /// <summary>
    /// Any value not listed maps to Draft, and draft itself arrives here too; validation has
    /// already limited values to the six accepted names.
    /// </summary>
    private static string NormalizeStatus(string value) => value.Trim().ToLowerInvariant() switch { "sent" => "Sent", "approved" => "Approved", "rejected" => "Rejected", "completed" => "Completed", "cancelled" => "Cancelled", _ => "Draft" };
}
