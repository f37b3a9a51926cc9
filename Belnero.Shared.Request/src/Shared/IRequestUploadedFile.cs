namespace Belnero.Shared.Request.Shared;

/// <summary>
/// Contrato neutro de arquivo recebido em requests, desacoplado de IFormFile/ASP.NET.
/// As camadas de composicao podem adaptar esse contrato para um arquivo proprio do framework.
/// </summary>
public interface IRequestUploadedFile
{
    string FileName { get; }
    string ContentType { get; }
    long Length { get; }

    /// <summary>
    /// Length may be read without opening a stream; callers own and must dispose the stream
    /// returned here.
    /// </summary>
    Stream OpenReadStream();
    Task CopyToAsync(Stream destination, CancellationToken cancellationToken = default);
}
