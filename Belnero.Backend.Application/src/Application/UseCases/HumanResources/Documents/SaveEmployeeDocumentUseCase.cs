/*
 * Validates and then writes an employee document record scoped to the logged user's company.
 * ValidateBusinessRules resolves the company, the employee and, for a positive Id, the stored
 * record. It collects every failure before throwing a single unprocessable-entity error.
 * ExecuteCore then reuses those fields instead of querying again. A positive Id not found in the
 * company is an error, while an Id of zero or less creates a new record.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Documents;

/// <summary>
/// Creates or updates the record of an employee document (file data is referenced, not uploaded);
/// saving it as Approved or Rejected records the logged user as reviewer.
/// </summary>
public sealed class SaveEmployeeDocumentUseCase(
    ILoggedUser loggedUser,
    IEmployeeDocumentRepository repository,
    IUserReadOnlyRepository userRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestEmployeeDocument, ResponseEmployeeDocument>, ISaveEmployeeDocumentUseCase
{
    /// <summary>
    /// These fields are set during validation and read by ExecuteCore, so one instance carries the
    /// state of a single call at a time.
    /// </summary>
    private long _companyId;
    private Domain.Entities.User? _employee;
    private EmployeeDocument? _existing;

    protected override async Task ValidateBusinessRules(RequestEmployeeDocument request)
    {
        var errors = new List<(string Property, string Error)>();
        _companyId = await ListEmployeesUseCase.CurrentCompany(loggedUser);
        if ((_employee = await userRepository.GetEmployeeForUpdateByIdentifierAsync(request.UserIdentifier, _companyId)) is null)
            errors.Add(("UserIdentifier", "Colaborador nao encontrado nessa empresa."));
        if (string.IsNullOrWhiteSpace(request.Category)) errors.Add(("Category", "Categoria e obrigatoria."));
        if (string.IsNullOrWhiteSpace(request.Title)) errors.Add(("Title", "Titulo e obrigatorio."));
        // The lookup is filtered by company, so an Id belonging to another company counts as not
        // found.
        if (request.Id > 0 && (_existing = await repository.GetByIdAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Documento nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseEmployeeDocument> ExecuteCore(RequestEmployeeDocument request)
    {
        // An existing record keeps the CompanyId it was loaded with, and a new one takes the
        // current company.
        var item = _existing ?? new EmployeeDocument { CompanyId = _companyId };
        // The null-forgiving operator relies on validation having thrown when no employee was
        // found.
        item.User = _employee!;
        // Trim does not meet a blank value here, because validation rejects a blank Category and
        // Title.
        item.Category = request.Category.Trim();
        item.Title = request.Title.Trim();
        item.FileName = request.FileName;
        item.StorageKey = request.StorageKey;
        item.ContentType = request.ContentType;
        item.FileSize = request.FileSize;
        item.Status = request.Status;
        item.IssueDate = request.IssueDate;
        item.ExpirationDate = request.ExpirationDate;
        item.IsRequired = request.IsRequired;
        item.Notes = request.Notes;
        item.ReviewComment = request.ReviewComment;
        // Only these two statuses stamp the reviewer. The reviewer id is replaced on every such
        // save, while ??= keeps the first ReviewedAt. Other statuses leave both fields as they
        // were.
        if (request.Status is "Approved" or "Rejected")
        {
            item.ReviewedByUserId = (await loggedUser.User()).Id;
            item.ReviewedAt ??= DateTime.UtcNow;
        }

        // New records are added and loaded ones marked as updated; nothing is stored until
        // CommitAsync.
        if (_existing is null) await repository.AddAsync(item);
        else repository.Update(item);
        await unityOfWork.CommitAsync();
        // The committed record is read back by id within the company and mapped. item.Id is read
        // after the commit, and ! assumes the row is found.
        return EmployeeDocumentMapper.Map((await repository.GetByIdAsync(item.Id, _companyId))!);
    }
}
