/*
 * Declares the contracts for the fiscal use cases. They cover listing the board, saving
 * integration profiles, documents and ledger entries, importing XML, changing a document's status,
 * and previewing, generating and downloading SPED fiscal batches. Each contract has one
 * asynchronous Execute method that takes at most one argument.
 */
using Belnero.Shared.Request.Fiscal;
using Belnero.Shared.Response.Fiscal;

namespace Belnero.Backend.Application.UseCases.Fiscal;

public interface IListFiscalBoardUseCase
{
    Task<ResponseFiscalBoard> Execute();
}

public interface ISaveFiscalIntegrationProfileUseCase
{
    Task<ResponseFiscalIntegrationProfile> Execute(RequestFiscalIntegrationProfile request);
}

public interface ISaveFiscalDocumentUseCase
{
    Task<ResponseFiscalDocument> Execute(RequestFiscalDocument request);
}

public interface IImportFiscalXmlUseCase
{
    Task<ResponseFiscalXmlImport> Execute(RequestImportFiscalXml request);
}

public interface IUpdateFiscalDocumentStatusUseCase
{
    Task<ResponseFiscalDocument> Execute(RequestFiscalDocumentStatus request);
}

public interface ISaveAccountingLedgerEntryUseCase
{
    Task<ResponseAccountingLedgerEntry> Execute(RequestAccountingLedgerEntry request);
}

public interface IPreviewSpedFiscalUseCase
{
    /// <summary>
    /// Preview takes the same request type as batch generation, so one request object can be sent
    /// to preview first and then to generate.
    /// </summary>
    Task<ResponseSpedFiscalPreview> Execute(RequestGenerateSpedFiscalBatch request);
}

public interface IGenerateSpedFiscalBatchUseCase
{
    Task<ResponseSpedFiscalBatch> Execute(RequestGenerateSpedFiscalBatch request);
}

public interface IDownloadSpedFiscalBatchUseCase
{
    Task<SpedFiscalFileDownload> Execute(long batchId);
}
