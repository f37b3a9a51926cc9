/*
 * Serves the CBO code list from a JSON file that the constructor loads once into a CboCodeSystem,
 * which is kept for the object's lifetime. A missing file or a null deserialization result is
 * logged and thrown, so no instance is ever built without data. Lookups by code, text search and
 * the full list are all answered from that in-memory data without reading the file again.
 */
using Belnero.Backend.Domain.Interfaces;
using Belnero.Backend.Domain.ValueObjects;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace Belnero.Backend.Infrastructure.Services
{
    public class CboService : ICboService
    {
        private readonly CboCodeSystem _codeSystem;
        private readonly ILogger<CboService> _logger;

        public CboService(ILogger<CboService> logger)
        {
            _logger = logger;
            _codeSystem = LoadCboData();
        }

        private CboCodeSystem LoadCboData()
        {
            try
            {
                // Caminho relativo ao diretório base da aplicação
                var basePath = AppContext.BaseDirectory;
                // The path is built from AppContext.BaseDirectory, not the working directory, so
                // the file must sit under Data/Cbo next to the application binaries.
                var jsonPath = Path.Combine(basePath, "Data", "Cbo", "cbo.json");

                if (!File.Exists(jsonPath))
                {
                    _logger.LogError("Arquivo CBO não encontrado em: {Path}", jsonPath);
                    throw new FileNotFoundException($"Arquivo CBO não encontrado em: {jsonPath}");
                }

                var jsonContent = File.ReadAllText(jsonPath);
                // Case-insensitive matching lets a JSON key "concept" or "Concept" fill the same
                // property.
                var codeSystem = JsonSerializer.Deserialize<CboCodeSystem>(jsonContent, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                if (codeSystem == null)
                {
                    _logger.LogError("Erro ao desserializar arquivo CBO");
                    throw new InvalidOperationException("Erro ao desserializar arquivo CBO");
                }

                _logger.LogInformation("CBO carregado com sucesso. Total de conceitos: {Count}", codeSystem.Concept.Count);
                return codeSystem;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Erro ao carregar dados do CBO");
                // A bare throw keeps the original exception type and stack trace after logging, so
                // the constructor fails with that same exception.
                throw;
            }
        }

        public IEnumerable<CboConcept> GetAll()
        {
            _logger.LogDebug("Retornando todos os conceitos CBO");
            return _codeSystem.Concept;
        }

        public CboConcept? GetByCode(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                _logger.LogWarning("Tentativa de busca com código vazio");
                return null;
            }

            _logger.LogDebug("Buscando CBO por código: {Code}", code);
            // Exact, case-sensitive comparison over the list in order. If two concepts share a
            // code, the first one wins.
            var concept = _codeSystem.Concept.FirstOrDefault(x => x.Code == code);

            if (concept == null)
            {
                _logger.LogWarning("CBO não encontrado para o código: {Code}", code);
            }

            return concept;
        }

        public IEnumerable<CboConcept> Search(string term, int maxResults = 50)
        {
            if (string.IsNullOrWhiteSpace(term))
            {
                _logger.LogWarning("Tentativa de busca com termo vazio");
                return Enumerable.Empty<CboConcept>();
            }

            _logger.LogDebug("Buscando CBO com termo: {Term}, máximo de resultados: {MaxResults}", term, maxResults);

            // Display is uppercased on both sides, so "pedreiro" matches "Pedreiro". The code is
            // compared with the uppercased term, so digits match as substrings: "7152" finds every
            // code containing it. Take caps the list at maxResults, and 0 or less gives an empty
            // list.
            var normalizedTerm = term.ToUpperInvariant();
            var results = _codeSystem.Concept
                .Where(c => c.Display.ToUpperInvariant().Contains(normalizedTerm) ||
                           c.Code.Contains(normalizedTerm))
                .Take(maxResults)
                .ToList();

            _logger.LogDebug("Busca retornou {Count} resultados", results.Count);
            return results;
        }

        public CboCodeSystem GetCodeSystem()
        {
            _logger.LogDebug("Retornando sistema de código CBO completo");
            return _codeSystem;
        }
    }
}
