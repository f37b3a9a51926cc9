/*
 * Creates or updates a manual time bank movement for an employee of the logged user's current
 * company, optionally linked to a clock entry. Validation loads the employee and any stored
 * movement into fields and throws every failed check in one unprocessable-entity error.
 * ExecuteCore reuses those fields, so it must run after validation on the same instance. Debit
 * amounts are stored as negative minutes before the save is committed and the row is read back.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public sealed class SaveTimeBankTransactionUseCase(ILoggedUser loggedUser,
    ITimeAttendanceRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestTimeBankTransaction, ResponseTimeBankTransaction>, ISaveTimeBankTransactionUseCase
{
    /// <summary>
    /// Allowed values for TransactionType; any other string fails validation.
    /// </summary>
    private static readonly string[] TransactionTypes = ["Credit", "Debit", "Adjustment", "PayrollSettlement"];
    private long _companyId; private Domain.Entities.User? _employee; private TimeBankTransaction? _existing;

    protected override async Task ValidateBusinessRules(RequestTimeBankTransaction request)
    {
        var errors = new List<(string Property, string Error)>(); _companyId = await ListTimeAttendanceBoardUseCase.CurrentCompany(loggedUser);
        _employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(request.UserIdentifier, _companyId);

        if (_employee is null) errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));

        // The entry link is optional: a null TimeEntryId skips the lookup, while a given one must
        // belong to the current company.
        if (request.TimeEntryId is not null && await repository.GetEntryAsync(request.TimeEntryId.Value, _companyId) is null)
            errors.Add(("TimeEntryId", "Registro de ponto invalido."));

        if (!TransactionTypes.Contains(request.TransactionType)) errors.Add(("TransactionType", "Tipo de lancamento invalido."));
        // Only zero is rejected; negative minutes pass for every type.
        if (request.Minutes == 0) errors.Add(("Minutes", "Minutos devem ser diferentes de zero."));
        if (string.IsNullOrWhiteSpace(request.Reason)) errors.Add(("Reason", "Motivo e obrigatorio."));

        if (request.Id > 0 && (_existing = await repository.GetBankTransactionAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Lancamento do banco de horas nao encontrado."));

        if (errors.Any()) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseTimeBankTransaction> ExecuteCore(RequestTimeBankTransaction request)
    {
        var item = _existing ?? new TimeBankTransaction { CompanyId = _companyId, UserId = _employee!.Id }; item.UserId = _employee!.Id;
        item.TimeEntryId = request.TimeEntryId; item.ReferenceDate = ListTimeAttendanceBoardUseCase.EnsureUtc(request.ReferenceDate);
        item.TransactionType = request.TransactionType;
        // A positive Debit is flipped, so Debit 30 is stored as -30. Debit -30 stays -30, and
        // other types keep the sign they were sent with, so Credit -30 stays -30.
        item.Minutes = request.TransactionType == "Debit" && request.Minutes > 0 ? -request.Minutes : request.Minutes;
        item.Reason = request.Reason.Trim(); item.Status = request.Status;

        if (_existing is null) await repository.AddBankTransactionAsync(item);
        else repository.UpdateBankTransaction(item);
        await unityOfWork.CommitAsync();
        // The movement is read back by item.Id after the commit, so the response reflects the
        // stored row.
        return TimeAttendanceMapper.Map(await repository.GetBankTransactionAsync(item.Id, _companyId))!;
    }
}
