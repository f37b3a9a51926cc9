/*
 * Accepts a menu icon upload, checks it, and writes it under the web root with a generated name.
 * Validation requires a non-empty file with a .png or .svg extension of at most 2 MB. A PNG must
 * decode to exactly 96x96 pixels. An SVG must start with an svg tag and contain no scripts,
 * foreignObject, on-event attributes or javascript: values. Execution stores the file as a GUID
 * plus the lowercased extension and returns its web path. It reads IconFile without a null check,
 * relying on validation having rejected a missing file.
 */
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Response.Menu;
using Microsoft.AspNetCore.Hosting;
using SixLabors.ImageSharp;
using System.Xml.Linq;

namespace Belnero.Backend.Application.UseCases.Menu.Commands.UploadIcon;

public class UploadMenuIconUseCase : UseCaseBase<RequestUploadMenuIcon, ResponseUploadMenuIcon>, IUploadMenuIconUseCase
{
    private readonly IWebHostEnvironment _webHostEnvironment;
    /// <summary>
    /// Compared after lowercasing, so "Logo.PNG" passes as ".png".
    /// </summary>
    private readonly string[] _allowedExtensions = { ".png", ".svg" };
    private const int RequiredWidth = 96;
    private const int RequiredHeight = 96;
    /// <summary>
    /// 2 * 1024 * 1024 = 2,097,152 bytes. The error message divides by 1024 * 1024 to show "2".
    /// </summary>
    private const long MaxFileSizeInBytes = 2 * 1024 * 1024; // 2MB

    public UploadMenuIconUseCase(IWebHostEnvironment webHostEnvironment)
    {
        _webHostEnvironment = webHostEnvironment;
    }

    protected override async Task ValidateBusinessRules(RequestUploadMenuIcon request)
    {
        var errors = new List<(string PropertyName, string ErrorMessage)>();

        // A null file and an empty file get the same message, and the later checks are skipped.
        if (request.IconFile is null || request.IconFile.Length == 0)
        {
            errors.Add((nameof(request.IconFile), "Nenhum arquivo foi enviado."));
        }
        else
        {
            // Only the final extension counts: "icon.svg.png" is treated as ".png".
            var fileExtension = Path.GetExtension(request.IconFile.FileName).ToLowerInvariant();

            // 2. Validar extensão do arquivo
            if (!_allowedExtensions.Contains(fileExtension))
            {
                errors.Add((nameof(request.IconFile), "Apenas arquivos PNG e SVG são permitidos."));
            }

            // 3. Validar tamanho máximo do arquivo
            if (request.IconFile.Length > MaxFileSizeInBytes)
            {
                errors.Add((nameof(request.IconFile), $"O arquivo excede o tamanho máximo permitido de {MaxFileSizeInBytes / (1024 * 1024)}MB."));
            }

            // 4. Validar dimensões da imagem (apenas para PNG, já que SVG é vetorial)
            if (fileExtension == ".png" && errors.Count == 0)
            {
                // The pixel check runs only when the extension and size checks passed, so an
                // oversized or wrongly named file is never decoded. Any failure to load the image
                // becomes a validation error instead of an exception.
                try
                {
                    using var stream = request.IconFile.OpenReadStream();
                    using var image = await Image.LoadAsync(stream);

                    // Both sides must match exactly: a 96x95 or 192x192 image is rejected, and the
                    // message reports the size that was sent.
                    if (image.Width != RequiredWidth || image.Height != RequiredHeight)
                    {
                        errors.Add((nameof(request.IconFile), $"A imagem deve ter exatamente {RequiredWidth}x{RequiredHeight} pixels. Imagem enviada: {image.Width}x{image.Height} pixels."));
                    }
                }
                catch (Exception)
                {
                    errors.Add((nameof(request.IconFile), "Não foi possível validar as dimensões da imagem. Certifique-se de que o arquivo é uma imagem PNG válida."));
                }
            }

            // 5. Validar SVG básico
            if (fileExtension == ".svg" && errors.Count == 0)
            {
                // Reached only for .svg files with no earlier errors. Any read or XML parse
                // failure becomes a validation error.
                try
                {
                    using var reader = new StreamReader(request.IconFile.OpenReadStream());
                    var content = await reader.ReadToEndAsync();

                    // Only leading whitespace is skipped, so content that starts with an XML
                    // declaration or a comment fails this check.
                    if (!content.TrimStart().StartsWith("<svg", StringComparison.OrdinalIgnoreCase))
                    {
                        errors.Add((nameof(request.IconFile), "O arquivo SVG parece estar corrompido ou não é um SVG válido."));
                    }
                    else if (ContainsActiveSvgContent(XDocument.Parse(content)))
                    {
                        // XDocument.Parse throws on malformed XML, and that exception is caught
                        // below.
                        errors.Add((nameof(request.IconFile), "O arquivo SVG contém scripts ou conteúdo ativo não permitido."));
                    }
                }
                catch (Exception)
                {
                    errors.Add((nameof(request.IconFile), "Não foi possível validar o arquivo SVG."));
                }
            }
        }

        if (errors.Any())
        {
            throw HttpError.UnprocessableEntity(errors, "Falha na validação");
        }
    }

    /// <summary>
    /// Reports true for any element, the root included, whose local name is script or foreignObject
    /// in any letter case. It also reports true for any attribute whose name begins with "on", or
    /// whose value, after whitespace and control characters are removed, contains "javascript:".
    /// For example, "java script:" with a tab inside is caught. Local names are compared, so
    /// namespace prefixes do not hide an element.
    /// </summary>
    private static bool ContainsActiveSvgContent(XDocument document)
    {
        // A document without a root element counts as having no active content.
        return document.Root is not null && document.Root.DescendantsAndSelf().Any(e =>
            e.Name.LocalName.Equals("script", StringComparison.OrdinalIgnoreCase) ||
            e.Name.LocalName.Equals("foreignObject", StringComparison.OrdinalIgnoreCase) ||
            e.Attributes().Any(a =>
                a.Name.LocalName.StartsWith("on", StringComparison.OrdinalIgnoreCase) ||
                new string(a.Value.Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray())
                    .Contains("javascript:", StringComparison.OrdinalIgnoreCase)));
    }

    protected override async Task<ResponseUploadMenuIcon> ExecuteCore(RequestUploadMenuIcon request)
    {
        // WebRootPath can be null when the host has no web root, so the content root is used
        // instead.
        var webRootPath = _webHostEnvironment.WebRootPath ?? _webHostEnvironment.ContentRootPath;
        var iconsPath = Path.Combine(webRootPath, "icons", "menu");

        if (!Directory.Exists(iconsPath))
        {
            // Creates the missing icons/menu folders on the first upload.
            Directory.CreateDirectory(iconsPath);
        }

        var fileExtension = Path.GetExtension(request.IconFile.FileName).ToLowerInvariant();
        // The client's file name is dropped and only its extension is kept, so uploads with the
        // same name cannot collide.
        var uniqueFileName = $"{Guid.NewGuid()}{fileExtension}";
        var filePath = Path.Combine(iconsPath, uniqueFileName);

        // FileMode.Create would overwrite an existing file with this name.
        using (var fileStream = new FileStream(filePath, FileMode.Create))
        {
            await request.IconFile.CopyToAsync(fileStream);
        }

        return new ResponseUploadMenuIcon
        {
            IconPath = $"/icons/menu/{uniqueFileName}",
            FileName = uniqueFileName,
            FileSize = request.IconFile.Length,
            Message = "Ícone enviado com sucesso."
        };
    }
}
