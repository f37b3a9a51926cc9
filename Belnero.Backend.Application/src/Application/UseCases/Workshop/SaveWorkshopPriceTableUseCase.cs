/*
 * Creates or updates a price table of the current company. Validation resolves the company and,
 * for a positive Id, loads the table within that company. ExecuteCore applies the request, trims
 * the text, adds a new table and commits. When the table is marked default, it then passes this
 * table's Id to the repository to clear the default flag elsewhere.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class SaveWorkshopPriceTableUseCase : UseCaseBase<RequestWorkshopPriceTable, ResponseWorkshopPriceTable>, ISaveWorkshopPriceTableUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IWorkshopRepository _repository;
    private readonly IUnityOfWork _unitOfWork;
    private long _companyId;
    /// <summary>
    /// Null for a request Id of 0 or below, which makes ExecuteCore create and add a new table.
    /// </summary>
    private WorkshopPriceTable? _existing;

    public SaveWorkshopPriceTableUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork)
    {
        _loggedUser = loggedUser;
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestWorkshopPriceTable request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(_loggedUser);
        // Scoped by company, so another company's table Id fails with a 422 error, just as a
        // missing one does.
        if (request.Id > 0 && (_existing = await _repository.GetPriceTableAsync(request.Id, _companyId)) == null)
            throw HttpError.UnprocessableEntity(new List<(string PropertyName, string ErrorMessage)> { ("Id", "Tabela de preco nao encontrada.") }, "Falha na validacao");
    }

    protected override async Task<ResponseWorkshopPriceTable> ExecuteCore(RequestWorkshopPriceTable request)
    {
        var item = _existing ?? new WorkshopPriceTable { CompanyId = _companyId };
        item.ApplyFromRequestWorkshopPriceTable(request);
        item.Name = item.Name.Trim();
        item.Segment = item.Segment.Trim();

        if (_existing is null) await _repository.AddAsync(item);
        // The commit comes before the clearing call because that call receives item.Id as the
        // table to leave alone, and the Id of a new table is only used once it has been saved.
        await _unitOfWork.CommitAsync();

        // Only a table marked default triggers the clearing call, which gets its own commit;
        // saving a non-default table changes no other table.
        if (item.IsDefault)
        {
            await _repository.ClearDefaultPriceTablesAsync(_companyId, item.Id);
            await _unitOfWork.CommitAsync();
        }

        return WorkshopMapper.Map(item);
    }
}
