/*
 * Creates or updates fiscal integration profiles, fiscal documents and accounting ledger entries,
 * and changes a fiscal document's status, all for the company resolved from the logged user. Each
 * of the four use cases works in two steps. ValidateBusinessRules resolves the company, checks
 * required fields, looks up any referenced record by id within that company, and throws one
 * unprocessable-entity error listing every problem found. ExecuteCore then reads the company id
 * and record cached in instance fields, copies normalized request values onto the entity, adds it
 * only when it is new, commits the unit of work and maps the result. Because of this shared state,
 * ExecuteCore depends on validation having already run on the same instance.
 */
using Belnero.Backend.Application.Interfaces.UseCases.Fiscal;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Fiscal;
using Belnero.Shared.Response.Fiscal;

namespace Belnero.Backend.Application.UseCases.Fiscal;

public sealed class SaveFiscalIntegrationProfileUseCase(
    Domain.Services.LoggedUser.ILoggedUser loggedUser,
    Domain.Repositories.Fiscal.IFiscalRepository repository,
    Domain.Repositories.IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFiscalIntegrationProfile, ResponseFiscalIntegrationProfile>, ISaveFiscalIntegrationProfileUseCase
{
    /// <summary>
    /// Company of the logged user, set during validation and reused by ExecuteCore both for lookups
    /// and as the owner of a newly created profile.
    /// </summary>
    private long _companyId;
    /// <summary>
    /// Profile loaded during validation when the request carries an id; null means ExecuteCore
    /// creates a new profile instead of updating one.
    /// </summary>
    private FiscalIntegrationProfile? _existing;

    protected override async Task ValidateBusinessRules(RequestFiscalIntegrationProfile request)
    {
        // The company is resolved first because the later profile lookup is filtered by it, so an
        // id belonging to another company is reported as not found.
        _companyId = await ListFiscalBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string Field, string Message)>();
        // Errors are collected rather than thrown one at a time, so a request with several blank
        // fields gets all of them back in a single response.
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add((nameof(request.Name), "Nome do perfil e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.DocumentType)) errors.Add((nameof(request.DocumentType), "Tipo de documento e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.Provider)) errors.Add((nameof(request.Provider), "Provedor fiscal e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.IssuerTaxId)) errors.Add((nameof(request.IssuerTaxId), "CNPJ/CPF do emissor e obrigatorio."));
        // An id of zero or below means create. Only a positive id triggers a lookup, and a failed
        // lookup becomes a validation error instead of a silent insert.
        if (request.Id > 0) _existing = await repository.GetProfileAsync(request.Id, _companyId);
        if (request.Id > 0 && _existing == null) errors.Add((nameof(request.Id), "Perfil fiscal nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseFiscalIntegrationProfile> ExecuteCore(RequestFiscalIntegrationProfile request)
    {
        // Reuses the profile loaded during validation, or starts a new one stamped with the
        // caller's company; CompanyId is never taken from the request.
        var profile = _existing ?? new FiscalIntegrationProfile { CompanyId = _companyId };
        // Trim is called without a null check because validation has already rejected a null or
        // blank Name.
        profile.Name = request.Name.Trim();
        // Blank codes fall back to defaults. For example, a DocumentType of "  NFe " is stored as
        // "NFe", while "   " or null becomes "NFSe".
        profile.DocumentType = NormalizeCode(request.DocumentType, "NFSe");
        profile.Provider = NormalizeCode(request.Provider, "NfseNacional");
        profile.Environment = NormalizeCode(request.Environment, "Homologation");
        // The null-conditional call keeps a null Uf as null and uppercases any other value
        // returned by Normalize.
        profile.Uf = ListFiscalBoardUseCase.Normalize(request.Uf)?.ToUpperInvariant();
        profile.MunicipalityCode = ListFiscalBoardUseCase.Normalize(request.MunicipalityCode);
        profile.IssuerTaxId = request.IssuerTaxId.Trim();
        profile.StateRegistration = ListFiscalBoardUseCase.Normalize(request.StateRegistration);
        profile.MunicipalRegistration = ListFiscalBoardUseCase.Normalize(request.MunicipalRegistration);
        profile.CertificateMode = NormalizeCode(request.CertificateMode, "PfxFile");
        profile.CertificateReference = ListFiscalBoardUseCase.Normalize(request.CertificateReference);
        profile.AuthorizationEndpoint = ListFiscalBoardUseCase.Normalize(request.AuthorizationEndpoint);
        profile.StatusEndpoint = ListFiscalBoardUseCase.Normalize(request.StatusEndpoint);
        profile.EventEndpoint = ListFiscalBoardUseCase.Normalize(request.EventEndpoint);
        profile.DistributionEndpoint = ListFiscalBoardUseCase.Normalize(request.DistributionEndpoint);
        profile.TechnicalContactEmail = ListFiscalBoardUseCase.Normalize(request.TechnicalContactEmail);
        profile.CredentialStatus = NormalizeCode(request.CredentialStatus, "NotConfigured");
        profile.Notes = ListFiscalBoardUseCase.Normalize(request.Notes);

        // Only a new profile is handed to the repository; an existing one was loaded through the
        // same repository and is persisted by the commit alone.
        if (_existing == null) await repository.AddProfileAsync(profile);
        await unityOfWork.CommitAsync();
        return FiscalMapper.Map(profile);
    }

    /// <summary>
    /// Returns the trimmed value, or the fallback when the value is null, empty or only whitespace.
    /// Other use cases here reuse it for their code fields.
    /// </summary>
    internal static string NormalizeCode(string value, string fallback) => string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
}

public sealed class SaveFiscalDocumentUseCase(
    Domain.Services.LoggedUser.ILoggedUser loggedUser,
    Domain.Repositories.Fiscal.IFiscalRepository repository,
    Domain.Repositories.IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFiscalDocument, ResponseFiscalDocument>, ISaveFiscalDocumentUseCase
{
    /// <summary>
    /// Caller's company, set in validation and used in ExecuteCore as the owner of a newly created
    /// document.
    /// </summary>
    private long _companyId;
    /// <summary>
    /// Document found for a positive request id; null leads ExecuteCore to insert a new document.
    /// </summary>
    private FiscalDocument? _existing;

    protected override async Task ValidateBusinessRules(RequestFiscalDocument request)
    {
        _companyId = await ListFiscalBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string Field, string Message)>();
        if (string.IsNullOrWhiteSpace(request.PartyName)) errors.Add((nameof(request.PartyName), "Tomador/fornecedor e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.Description)) errors.Add((nameof(request.Description), "Descricao fiscal e obrigatoria."));
        // Amounts may be zero but not negative. IcmsRate is copied unchecked.
        if (request.TotalAmount < 0) errors.Add((nameof(request.TotalAmount), "Valor nao pode ser negativo."));
        if (request.IcmsBaseAmount < 0) errors.Add((nameof(request.IcmsBaseAmount), "Base de ICMS nao pode ser negativa."));
        if (request.IcmsAmount < 0) errors.Add((nameof(request.IcmsAmount), "Valor de ICMS nao pode ser negativo."));
        if (request.IpiBaseAmount < 0) errors.Add((nameof(request.IpiBaseAmount), "Base de IPI nao pode ser negativa."));
        if (request.IpiAmount < 0) errors.Add((nameof(request.IpiAmount), "Valor de IPI nao pode ser negativo."));
        // The linked profile is optional. When an id is given, it must belong to the caller's
        // company, otherwise validation fails on that field.
        if (request.FiscalIntegrationProfileId.HasValue && await repository.GetProfileAsync(request.FiscalIntegrationProfileId.Value, _companyId) == null)
            errors.Add((nameof(request.FiscalIntegrationProfileId), "Perfil fiscal nao encontrado."));
        if (request.Id > 0) _existing = await repository.GetDocumentAsync(request.Id, _companyId);
        if (request.Id > 0 && _existing == null) errors.Add((nameof(request.Id), "Documento fiscal nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseFiscalDocument> ExecuteCore(RequestFiscalDocument request)
    {
        var document = _existing ?? new FiscalDocument { CompanyId = _companyId };
        // The profile link is overwritten on every save, so omitting it on an update clears an
        // existing link.
        document.FiscalIntegrationProfileId = request.FiscalIntegrationProfileId;
        document.DocumentKind = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.DocumentKind, "NFSe");
        document.Direction = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.Direction, "Outbound");
        document.OperationType = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.OperationType, "Service");
        document.SourceType = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.SourceType, "Manual");
        document.SourceId = request.SourceId;
        document.FinancialReceivableId = request.FinancialReceivableId;
        document.FinancialPayableId = request.FinancialPayableId;
        document.PartyName = request.PartyName.Trim();
        document.PartyDocument = ListFiscalBoardUseCase.Normalize(request.PartyDocument);
        document.PartyEmail = ListFiscalBoardUseCase.Normalize(request.PartyEmail);
        document.Description = request.Description.Trim();
        document.TotalAmount = request.TotalAmount;
        // Currency is trimmed and then uppercased, so " usd" becomes "USD", and a blank value
        // becomes "BRL".
        document.Currency = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.Currency, "BRL").ToUpperInvariant();
        document.DocumentNumber = ListFiscalBoardUseCase.Normalize(request.DocumentNumber);
        document.Series = ListFiscalBoardUseCase.Normalize(request.Series);
        document.FiscalDocumentModel = ListFiscalBoardUseCase.Normalize(request.FiscalDocumentModel);
        document.Cfop = ListFiscalBoardUseCase.Normalize(request.Cfop);
        document.CstIcms = ListFiscalBoardUseCase.Normalize(request.CstIcms);
        document.IcmsRate = request.IcmsRate;
        document.IcmsBaseAmount = request.IcmsBaseAmount;
        document.IcmsAmount = request.IcmsAmount;
        document.IpiBaseAmount = request.IpiBaseAmount;
        document.IpiAmount = request.IpiAmount;
        document.SpedFiscalDocumentStatusCode = ListFiscalBoardUseCase.Normalize(request.SpedFiscalDocumentStatusCode);
        // A default IssueDate, meaning an unset DateTime, is replaced with the current UTC time
        // before EnsureUtc is applied.
        document.IssueDate = ListFiscalBoardUseCase.EnsureUtc(request.IssueDate == default ? DateTime.UtcNow : request.IssueDate);
        document.XmlStorageKey = ListFiscalBoardUseCase.Normalize(request.XmlStorageKey);
        document.DanfeStorageKey = ListFiscalBoardUseCase.Normalize(request.DanfeStorageKey);
        document.ExternalId = ListFiscalBoardUseCase.Normalize(request.ExternalId);
        document.Notes = ListFiscalBoardUseCase.Normalize(request.Notes);

        // Inserts only new documents. Updates rely on the commit to persist changes to the
        // document loaded during validation.
        if (_existing == null) await repository.AddDocumentAsync(document);
        await unityOfWork.CommitAsync();
        return FiscalMapper.Map(document);
    }
}

public sealed class UpdateFiscalDocumentStatusUseCase(
    Domain.Services.LoggedUser.ILoggedUser loggedUser,
    Domain.Repositories.Fiscal.IFiscalRepository repository,
    Domain.Repositories.IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFiscalDocumentStatus, ResponseFiscalDocument>, IUpdateFiscalDocumentStatusUseCase
{
    /// <summary>
    /// Caller's company, used to scope the document lookup.
    /// </summary>
    private long _companyId;
    /// <summary>
    /// Target document loaded during validation; ExecuteCore mutates it directly.
    /// </summary>
    private FiscalDocument? _document;

    protected override async Task ValidateBusinessRules(RequestFiscalDocumentStatus request)
    {
        _companyId = await ListFiscalBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string Field, string Message)>();
        if (string.IsNullOrWhiteSpace(request.Status)) errors.Add((nameof(request.Status), "Status fiscal e obrigatorio."));
        // Unlike the save use cases, the document id is always looked up, because this use case
        // can only modify an existing document.
        _document = await repository.GetDocumentAsync(request.DocumentId, _companyId);
        if (_document == null) errors.Add((nameof(request.DocumentId), "Documento fiscal nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseFiscalDocument> ExecuteCore(RequestFiscalDocumentStatus request)
    {
        // The null-forgiving operator rests on validation having thrown when no document was
        // found.
        _document!.Status = request.Status.Trim();
        // Status code, message, access key, protocol number and error message are replaced
        // outright, so values omitted from the request clear the stored ones.
        _document.FiscalStatusCode = ListFiscalBoardUseCase.Normalize(request.FiscalStatusCode);
        _document.FiscalStatusMessage = ListFiscalBoardUseCase.Normalize(request.FiscalStatusMessage);
        _document.AccessKey = ListFiscalBoardUseCase.Normalize(request.AccessKey);
        _document.ProtocolNumber = ListFiscalBoardUseCase.Normalize(request.ProtocolNumber);
        // Timestamps keep their stored value when the request omits them. For example, a
        // cancellation update that sends only CanceledAt leaves AuthorizedAt unchanged.
        _document.AuthorizedAt = request.AuthorizedAt.HasValue ? ListFiscalBoardUseCase.EnsureUtc(request.AuthorizedAt.Value) : _document.AuthorizedAt;
        _document.CanceledAt = request.CanceledAt.HasValue ? ListFiscalBoardUseCase.EnsureUtc(request.CanceledAt.Value) : _document.CanceledAt;
        // Storage keys and ExternalId keep their stored values whenever Normalize returns null for
        // the request value.
        _document.XmlStorageKey = ListFiscalBoardUseCase.Normalize(request.XmlStorageKey) ?? _document.XmlStorageKey;
        _document.DanfeStorageKey = ListFiscalBoardUseCase.Normalize(request.DanfeStorageKey) ?? _document.DanfeStorageKey;
        _document.ExternalId = ListFiscalBoardUseCase.Normalize(request.ExternalId) ?? _document.ExternalId;
        _document.ErrorMessage = ListFiscalBoardUseCase.Normalize(request.ErrorMessage);
        await unityOfWork.CommitAsync();
        return FiscalMapper.Map(_document);
    }
}

public sealed class SaveAccountingLedgerEntryUseCase(
    Domain.Services.LoggedUser.ILoggedUser loggedUser,
    Domain.Repositories.Fiscal.IFiscalRepository repository,
    Domain.Repositories.IUnityOfWork unityOfWork)
    : UseCaseBase<RequestAccountingLedgerEntry, ResponseAccountingLedgerEntry>, ISaveAccountingLedgerEntryUseCase
{
    /// <summary>
    /// Caller's company, owner of a newly created ledger entry and filter for the lookup by id.
    /// </summary>
    private long _companyId;
    /// <summary>
    /// Entry loaded for a positive id; null means a new entry is created.
    /// </summary>
    private AccountingLedgerEntry? _existing;

    protected override async Task ValidateBusinessRules(RequestAccountingLedgerEntry request)
    {
        _companyId = await ListFiscalBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string Field, string Message)>();
        if (string.IsNullOrWhiteSpace(request.Description)) errors.Add((nameof(request.Description), "Descricao contabil e obrigatoria."));
        if (string.IsNullOrWhiteSpace(request.DebitAccount)) errors.Add((nameof(request.DebitAccount), "Conta de debito e obrigatoria."));
        if (string.IsNullOrWhiteSpace(request.CreditAccount)) errors.Add((nameof(request.CreditAccount), "Conta de credito e obrigatoria."));
        // Ledger amounts must be strictly positive, unlike fiscal document amounts, which also
        // accept zero.
        if (request.Amount <= 0) errors.Add((nameof(request.Amount), "Valor deve ser maior que zero."));
        if (request.Id > 0) _existing = await repository.GetLedgerEntryAsync(request.Id, _companyId);
        if (request.Id > 0 && _existing == null) errors.Add((nameof(request.Id), "Lancamento contabil nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseAccountingLedgerEntry> ExecuteCore(RequestAccountingLedgerEntry request)
    {
        // EntryNumber is generated only for new entries, from the current UTC time to the second,
        // with an "ACC-" prefix. Updates keep the number already stored.
        var entry = _existing ?? new AccountingLedgerEntry { CompanyId = _companyId, EntryNumber = $"ACC-{DateTime.UtcNow:yyyyMMddHHmmss}" };
        entry.SourceType = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.SourceType, "Manual");
        entry.SourceId = request.SourceId;
        // Unset entry and competence dates each default to the current UTC time on their own, so
        // setting one does not fill in the other.
        entry.EntryDate = ListFiscalBoardUseCase.EnsureUtc(request.EntryDate == default ? DateTime.UtcNow : request.EntryDate);
        entry.CompetenceDate = ListFiscalBoardUseCase.EnsureUtc(request.CompetenceDate == default ? DateTime.UtcNow : request.CompetenceDate);
        entry.Description = request.Description.Trim();
        entry.DebitAccount = request.DebitAccount.Trim();
        entry.CreditAccount = request.CreditAccount.Trim();
        entry.Amount = request.Amount;
        entry.Currency = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.Currency, "BRL").ToUpperInvariant();
        entry.CostCenter = ListFiscalBoardUseCase.Normalize(request.CostCenter);
        // Status is taken from the request on every save and defaults to "Draft" when blank,
        // including on updates.
        entry.Status = SaveFiscalIntegrationProfileUseCase.NormalizeCode(request.Status, "Draft");
        entry.Notes = ListFiscalBoardUseCase.Normalize(request.Notes);
        // Only new entries are added. Existing ones are persisted through the commit that follows.
        if (_existing == null) await repository.AddLedgerEntryAsync(entry);
        await unityOfWork.CommitAsync();
        return FiscalMapper.Map(entry);
    }
}
