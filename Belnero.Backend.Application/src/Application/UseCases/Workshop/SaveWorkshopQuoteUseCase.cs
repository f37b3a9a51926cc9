/*
 * Creates or edits a workshop quote and prices each of its lines. ValidateBusinessRules resolves
 * the company, loads the customer, vehicle, mechanic, price table, existing quote, cost settings
 * and service catalogue into fields, and gathers every problem before throwing one
 * unprocessable-entity error. ExecuteCore relies on those fields, so it must follow validation on
 * the same instance. It rebuilds the lines, prices them through WorkshopCalculator, totals the
 * quote, commits, and returns the quote as read back from the repository.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.Domain.Services.Workshop;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class SaveWorkshopQuoteUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork) : UseCaseBase<RequestWorkshopQuote, ResponseWorkshopQuote>, ISaveWorkshopQuoteUseCase
{
    private long _companyId;
    private WorkshopQuote? _existing;
    private WorkshopCustomer? _customer;
    private WorkshopVehicle? _vehicle;
    private WorkshopMechanic? _mechanic;
    private WorkshopPriceTable? _priceTable;
    /// <summary>
    /// Assigned during validation; the null-forgiving value only covers the time before that.
    /// </summary>
    private WorkshopCostSettings _settings = null!;
    private Dictionary<long, WorkshopService> _services = [];

    protected override async Task ValidateBusinessRules(RequestWorkshopQuote request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(loggedUser);
        // Errors are collected rather than thrown one by one, so a single response lists every
        // invalid field.
        var errors = new List<(string Field, string Message)>();
        _customer = await repository.GetCustomerAsync(request.CustomerId, _companyId);
        if (_customer is null) errors.Add((nameof(request.CustomerId), "Cliente nao encontrado."));
        if (request.VehicleId is not null)
        {
            _vehicle = await repository.GetVehicleAsync(request.VehicleId.Value, _companyId);
            // The vehicle must exist and belong to the requested customer; both failures give the
            // same message.
            if (_vehicle is null || _vehicle.CustomerId != request.CustomerId) errors.Add((nameof(request.VehicleId), "Veiculo nao pertence ao cliente informado."));
        }
        if (request.MechanicId is not null && (_mechanic = await repository.GetMechanicAsync(request.MechanicId.Value, _companyId)) is null) errors.Add((nameof(request.MechanicId), "Mecanico nao encontrado."));
        if (request.PriceTableId is not null && (_priceTable = await repository.GetPriceTableAsync(request.PriceTableId.Value, _companyId)) is null) errors.Add((nameof(request.PriceTableId), "Tabela de preco nao encontrada."));
        if (request.Id > 0)
        {
            _existing = await repository.GetQuoteAsync(request.Id, _companyId);
            if (_existing is null) errors.Add((nameof(request.Id), "Orcamento nao encontrado."));
            else if (_existing.Status is "Approved" or "Completed" or "Rejected" or "Cancelled") errors.Add((nameof(request.Status), "Somente orcamentos em rascunho ou enviados podem ser editados."));
        }
        if (request.Lines.Count == 0) errors.Add((nameof(request.Lines), "Informe ao menos um servico ou peca."));
        // With no stored settings, defaults are built for the company so pricing can still
        // proceed.
        _settings = await repository.GetSettingsAsync(_companyId) ?? ListWorkshopBoardUseCase.NewDefaultSettings(_companyId);
        _services = (await repository.ListServicesAsync(_companyId)).ToDictionary(x => x.Id);
        // Only service lines that carry a ServiceId are checked against the catalogue; parts and
        // service lines without an id pass.
        foreach (var line in request.Lines.Where(x => x.ItemType == "Service" && x.ServiceId.HasValue))
            if (!_services.ContainsKey(line.ServiceId!.Value)) errors.Add((nameof(request.Lines), $"Servico {line.ServiceId} nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseWorkshopQuote> ExecuteCore(RequestWorkshopQuote request)
    {
        var item = _existing ?? new WorkshopQuote
        {
            CompanyId = _companyId,
            QuoteNumber = $"ORC-{DateTime.UtcNow:yyyyMMdd}-{Guid.NewGuid():N}".Substring(0, 19).ToUpperInvariant(),
            IssuedAt = DateTimeOffset.UtcNow,
            ApprovalToken = Guid.NewGuid()
        };
        item.CustomerId = request.CustomerId;
        item.Customer = _customer;
        item.VehicleId = request.VehicleId;
        item.Vehicle = _vehicle;
        item.MechanicId = request.MechanicId;
        item.Mechanic = _mechanic;
        item.PriceTableId = request.PriceTableId;
        item.PriceTable = _priceTable;
        item.ValidUntil = ToUtc(request.ValidUntil);
        // Any status other than "Sent", including "Approved", is stored as "Draft".
        item.Status = request.Status == "Sent" ? "Sent" : "Draft";
        item.DiscountAmount = request.DiscountAmount;
        item.GenerateReceivable = request.GenerateReceivable;
        item.Notes = ListWorkshopBoardUseCase.Normalize(request.Notes);

        // Earlier lines are marked inactive instead of removed, and a new line is appended for
        // every request line.
        foreach (var old in item.Lines)
            old.Active = false;

        var calc = WorkshopCalculator.Calculate(_settings);
        // Without a chosen price table, the company's default table is used; it may be null.
        var priceTable = _priceTable ?? (await repository.ListPriceTablesAsync(_companyId)).FirstOrDefault(x => x.IsDefault);
        // The table's hourly rate wins only when above zero; otherwise the calculator's suggested
        // rate is used.
        var hourlyRate = priceTable is { HourlyRate: > 0 } ? priceTable.HourlyRate : calc.SuggestedHourlyRate;
        foreach (var lineRequest in request.Lines)
        {
            var service = lineRequest.ServiceId is null ? null : _services.GetValueOrDefault(lineRequest.ServiceId.Value);
            var line = new WorkshopQuoteLine
            {
                CompanyId = _companyId,
                ItemType = lineRequest.ItemType == "Part" ? "Part" : "Service",
                ServiceId = service?.Id,
                ProductId = lineRequest.ProductId,
                Description = !string.IsNullOrWhiteSpace(lineRequest.Description) ? lineRequest.Description.Trim() : service?.Name ?? string.Empty,
                Quantity = lineRequest.Quantity,
                StandardHours = lineRequest.StandardHours > 0 ? lineRequest.StandardHours : service?.StandardHours ?? 0,
                HourlyRate = lineRequest.HourlyRate > 0 ? lineRequest.HourlyRate : hourlyRate,
                UnitCost = lineRequest.UnitCost,
                UnitPrice = lineRequest.UnitPrice,
                MarkupPercent = lineRequest.MarkupPercent > 0 ? lineRequest.MarkupPercent : priceTable?.PartsMarkupPercent ?? 0,
                DiscountPercent = lineRequest.DiscountPercent > 0 ? lineRequest.DiscountPercent : priceTable?.DefaultDiscountPercent ?? 0
            };
            // The quote-level hourly rate is passed here, not the line's own HourlyRate.
            WorkshopCalculator.CalculateLine(line, calc.CostPerHour, hourlyRate);
            item.Lines.Add(line);
        }

        // Quote totals are computed from item.Lines, which at this point also holds the
        // deactivated earlier lines.
        WorkshopCalculator.CalculateQuote(item);
        if (_existing is null) await repository.AddAsync(item);
        await unitOfWork.CommitAsync();
        // The quote is read back after the commit; if that returns null, the in-memory item is
        // mapped instead.
        var saved = await repository.GetQuoteAsync(item.Id, _companyId);
        return WorkshopMapper.Map(saved ?? item);
    }

    /// <summary>
    /// A default date becomes seven days from now. SpecifyKind only relabels the kind as UTC and
    /// does not shift the clock time.
    /// </summary>
    private static DateTimeOffset ToUtc(DateTime value) => new(DateTime.SpecifyKind(value == default ? DateTime.UtcNow.AddDays(7) : value, DateTimeKind.Utc));
}
