/*
 * Imports workshop services from semicolon-separated CSV text into the current company's
 * catalogue. Validation resolves the company and requires non-blank content. ExecuteCore walks the
 * lines and counts each bad row, keeping a capped list of error messages. It inserts or updates
 * each valid row by its upper-cased code. A single commit follows all rows, and the result holds
 * the counts of imported, updated and rejected rows.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;
using System.Globalization;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class ImportWorkshopServicesUseCase : UseCaseBase<RequestWorkshopServiceImport, ResponseWorkshopServiceImport>, IImportWorkshopServicesUseCase
{
    private readonly ILoggedUser _loggedUser; private readonly IWorkshopRepository _repository; private readonly IUnityOfWork _unitOfWork; private long _companyId;
    public ImportWorkshopServicesUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork) { _loggedUser = loggedUser; _repository = repository; _unitOfWork = unitOfWork; }
    protected override async Task ValidateBusinessRules(RequestWorkshopServiceImport request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(_loggedUser);
        if (string.IsNullOrWhiteSpace(request.CsvContent)) throw HttpError.UnprocessableEntity(new List<(string, string)> { ("CsvContent", "Informe o conteudo CSV.") }, "Falha na validacao");
    }
    protected override async Task<ResponseWorkshopServiceImport> ExecuteCore(RequestWorkshopServiceImport request)
    {
        var result = new ResponseWorkshopServiceImport();
        // Carriage returns are removed so Windows line endings split the same way. Empty lines are
        // dropped, so the reported line numbers count only non-empty lines.
        var rows = request.CsvContent.Replace("\r", string.Empty, StringComparison.Ordinal).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        for (var i = 0; i < rows.Length; i++)
        {
            var columns = rows[i].Split(';').Select(x => x.Trim()).ToArray();
            // A first row whose first column is the header word codigo is skipped; the same word
            // on any later row is treated as data.
            if (i == 0 && columns.Length > 0 && columns[0].Equals("codigo", StringComparison.OrdinalIgnoreCase)) continue;
            // A row needs at least seven columns, a non-blank code and name, and positive hours in
            // the seventh column. For example, a seventh column of 1,5 gives 1.5 hours.
            if (columns.Length < 7 || string.IsNullOrWhiteSpace(columns[0]) || string.IsNullOrWhiteSpace(columns[1]) || !TryDecimal(columns[6], out var hours) || hours <= 0)
            {
                result.Rejected++;
                // Only the first 20 error messages are kept, but Rejected counts every bad row.
                if (result.Errors.Count < 20) result.Errors.Add($"Linha {i + 1}: formato invalido.");
                continue;
            }
            var code = columns[0].ToUpperInvariant();
            // Each row looks up the service by code within the company, so a code already present
            // is updated rather than added again.
            var existing = await _repository.GetServiceByCodeAsync(code, _companyId);
            var service = existing ?? new WorkshopService { CompanyId = _companyId };
            // Brand and model go through the shared Normalize. Complexity defaults to Normal and
            // Source to Importacao when the optional eighth or ninth column is missing or blank.
            service.Code = code; service.Name = columns[1]; service.Category = columns[2]; service.Segment = columns[3]; service.Brand = ListWorkshopBoardUseCase.Normalize(columns[4]); service.Model = ListWorkshopBoardUseCase.Normalize(columns[5]); service.StandardHours = hours; service.Complexity = columns.Length > 7 && !string.IsNullOrWhiteSpace(columns[7]) ? columns[7] : "Normal"; service.Source = columns.Length > 8 && !string.IsNullOrWhiteSpace(columns[8]) ? columns[8] : "Importacao";
            if (existing == null) { await _repository.AddAsync(service); result.Imported++; } else result.Updated++;
        }
        await _unitOfWork.CommitAsync();
        return result;
    }
    /// <summary>
    /// Parses with the pt-BR culture first, so 1,5 gives 1.5. A value like 1.5 fails there, since
    /// thousands separators aren't allowed, and then succeeds under the invariant culture.
    /// </summary>
    private static bool TryDecimal(string value, out decimal result) => decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.GetCultureInfo("pt-BR"), out result) || decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result);
}
