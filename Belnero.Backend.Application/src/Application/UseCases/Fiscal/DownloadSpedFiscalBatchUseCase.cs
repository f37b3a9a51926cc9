/*
 * Serves a stored SPED fiscal batch file of the logged user's company as a download and records
 * when it was downloaded.
 */
using System.Text;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Fiscal;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.Fiscal;

public sealed class DownloadSpedFiscalBatchUseCase(
    ILoggedUser loggedUser,
    IFiscalRepository repository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<long, SpedFiscalFileDownload>, IDownloadSpedFiscalBatchUseCase
{
    private SpedFiscalBatch? _batch;

    protected override async Task ValidateBusinessRules(long request)
    {
        var companyId = await ListFiscalBoardUseCase.CurrentCompany(loggedUser);
        // The lookup is scoped by company, so an id from another company yields the same not-found
        // error as a missing one.
        _batch = await repository.GetSpedFiscalBatchAsync(request, companyId) ?? throw HttpError.NotFound("Lote SPED fiscal nao encontrado.");
    }

    protected override async Task<SpedFiscalFileDownload> ExecuteCore(long request)
    {
        // Each download overwrites DownloadedAt and commits before the file is returned, so only
        // the latest download time is kept.
        _batch!.DownloadedAt = DateTime.UtcNow;
        await unityOfWork.CommitAsync();
        // Content is encoded as Latin-1 so the bytes agree with the charset declared in
        // ContentType.
        return new SpedFiscalFileDownload
        {
            FileName = _batch.FileName,
            ContentType = "text/plain; charset=iso-8859-1",
            Content = Encoding.Latin1.GetBytes(_batch.FileContent)
        };
    }
}
