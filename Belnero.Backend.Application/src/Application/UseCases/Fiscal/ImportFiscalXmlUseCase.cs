/*
 * Imports one uploaded NF-e/NFC-e XML into the current company's fiscal documents. If a document
 * with the same access key already exists, it is rebuilt in place; otherwise a new one is created.
 * ValidateBusinessRules resolves the company and the fiscal profile into fields and reports every
 * input problem in one batch. ExecuteCore reads those fields, so it must run after validation on
 * the same instance. It parses the text with the profile, copies the parsed header onto the
 * entity, replaces its items and commits once through the unit of work.
 */
namespace Belnero.Backend.Application.UseCases.Fiscal;

using System.Threading.Tasks;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Fiscal;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Fiscal;
using Belnero.Shared.Response.Fiscal;
using Belnero.Shared.Validation;

public sealed class ImportFiscalXmlUseCase :
    UseCaseBase<RequestImportFiscalXml, ResponseFiscalXmlImport>,
    IImportFiscalXmlUseCase
{
    /// <summary>
    /// This is 15 MB in bytes (15 × 1024 × 1024 = 15,728,640). A file of 15,728,641 bytes fails
    /// validation.
    /// </summary>
    private const long MaxXmlSize = 15 * 1024 * 1024;
    private readonly ILoggedUser _loggedUser;
    private readonly IFiscalRepository _repository;
    private readonly IUnityOfWork _unityOfWork;
    /// <summary>
    /// These two fields carry state from ValidateBusinessRules into ExecuteCore. Running two
    /// requests through one instance at the same time would mix their company and profile.
    /// </summary>
    private long _companyId;
    private FiscalIntegrationProfile? _profile;

    public ImportFiscalXmlUseCase(
        ILoggedUser loggedUser,
        IFiscalRepository repository,
        IUnityOfWork unityOfWork)
    {
        _loggedUser = loggedUser;
        _repository = repository;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestImportFiscalXml request)
    {
        // The company is resolved first because the profile lookup below is scoped by it.
        _companyId = await ListFiscalBoardUseCase.CurrentCompany(_loggedUser);
        var errors = new List<(string field, string message)>();

        // An id of zero or below skips the repository call. Any other id is looked up together
        // with _companyId, and a null result is reported as not found.
        if (request.FiscalIntegrationProfileId <= 0)
        {
            errors.Add(("FiscalIntegrationProfileId", "Selecione o perfil fiscal do estabelecimento."));
        }
        else
        {
            _profile = await _repository.GetProfileAsync(request.FiscalIntegrationProfileId, _companyId);
            if (_profile is null)
            {
                errors.Add(("FiscalIntegrationProfileId", "Perfil fiscal nao encontrado."));
            }
        }

        // Errors are collected rather than thrown one at a time, so the caller sees every field
        // problem at once. A missing or empty file skips the extension and size checks.
        if (request.XmlFile is null || request.XmlFile.Length == 0)
        {
            errors.Add(("XmlFile", "Envie um XML NF-e/NFC-e."));
        }
        else
        {
            // Only the file name's extension is compared, ignoring case, so "nota.XML" passes. The
            // content itself is not inspected here.
            if (!string.Equals(Path.GetExtension(request.XmlFile.FileName), ".xml", StringComparison.OrdinalIgnoreCase))
            {
                errors.Add(("XmlFile", "Somente arquivos XML sao aceitos."));
            }
            if (request.XmlFile.Length > MaxXmlSize)
            {
                errors.Add(("XmlFile", "O XML excede o limite de 15 MB."));
            }
        }

        if (errors.Any())
        {
            throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
        }
    }

    protected override async Task<ResponseFiscalXmlImport> ExecuteCore(RequestImportFiscalXml request)
    {
        // The whole upload is read into one string before parsing. StreamReader detects a byte
        // order mark and otherwise reads the bytes as UTF-8.
        await using var stream = request.XmlFile!.OpenReadStream();
        using var reader = new StreamReader(stream);
        var xml = await reader.ReadToEndAsync();
        var parsed = FiscalXmlImportParser.Parse(xml, _profile!);
        // The access key comes from the parser, so create-versus-update is decided by XML content
        // and not by file name.
        var existing = await _repository.GetDocumentByAccessKeyAsync(_companyId, parsed.AccessKey);
        var document = existing ?? new FiscalDocument { CompanyId = _companyId };

        ApplyParsedDocument(document, parsed, _profile!.Id, request.XmlFile.FileName);

        // On reprocessing, the old items are removed through the repository and the collection is
        // cleared before the parsed items are attached. A second import of the same XML therefore
        // replaces the lines instead of duplicating them.
        if (existing is null)
        {
            await _repository.AddDocumentAsync(document);
        }
        else
        {
            _repository.RemoveDocumentItems(existing.Items);
            existing.Items.Clear();
        }

        foreach (var item in parsed.Items)
        {
            item.FiscalDocument = document;
            document.Items.Add(item);
        }

        // A single commit persists the new document, or the header changes and item replacement,
        // together.
        await _unityOfWork.CommitAsync();

        return new ResponseFiscalXmlImport
        {
            Document = FiscalMapper.Map(document),
            ImportedItems = parsed.Items.Count,
            WasUpdated = existing is not null,
            Message = existing is null ? "XML fiscal importado." : "XML fiscal reprocessado e atualizado.",
            Warnings = parsed.Warnings,
        };
    }

    /// <summary>
    /// Every listed header field is overwritten and ErrorMessage is cleared. OperationType,
    /// SourceType and Currency get fixed values. For access key K and file "nota.xml",
    /// XmlStorageKey becomes "xml-import:K:nota.xml".
    /// </summary>
    private static void ApplyParsedDocument(FiscalDocument document, ParsedFiscalXml parsed, long profileId, string fileName)
    {
        document.FiscalIntegrationProfileId = profileId;
        document.DocumentKind = parsed.DocumentKind;
        document.Direction = parsed.Direction;
        document.OperationType = "Product";
        document.SourceType = "XmlImport";
        document.PartyName = parsed.PartyName;
        document.PartyDocument = parsed.PartyDocument;
        document.Description = $"Importacao XML {parsed.DocumentKind} {parsed.DocumentNumber}";
        document.TotalAmount = parsed.TotalAmount;
        document.Currency = "BRL";
        document.Status = parsed.Status;
        document.FiscalStatusCode = parsed.FiscalStatusCode;
        document.FiscalStatusMessage = parsed.FiscalStatusMessage;
        document.AccessKey = parsed.AccessKey;
        document.ProtocolNumber = parsed.ProtocolNumber;
        document.DocumentNumber = parsed.DocumentNumber;
        document.Series = parsed.Series;
        document.FiscalDocumentModel = parsed.Model;
        document.Cfop = parsed.Cfop;
        document.CstIcms = parsed.CstIcms;
        document.IcmsRate = parsed.IcmsRate;
        document.IcmsBaseAmount = parsed.IcmsBaseAmount;
        document.IcmsAmount = parsed.IcmsAmount;
        document.IpiBaseAmount = parsed.Items.Sum(item => item.IpiBaseAmount);
        document.IpiAmount = parsed.IpiAmount;
        document.SpedFiscalDocumentStatusCode = parsed.SpedFiscalStatusCode;
        document.IssueDate = parsed.IssueDate;
        document.AuthorizedAt = parsed.AuthorizedAt;
        document.XmlStorageKey = $"xml-import:{parsed.AccessKey}:{fileName}";
        document.ExternalId = parsed.AccessKey;
        document.ErrorMessage = null;
        document.Notes = "Documento criado/atualizado por importacao XML NF-e/NFC-e.";
    }
}
