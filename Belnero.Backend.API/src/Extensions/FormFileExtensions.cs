/*
 * Wraps an ASP.NET Core IFormFile in the IRequestUploadedFile interface, so code that takes that
 * interface can read an upload. Every member of the wrapper forwards directly to the wrapped file.
 */
using Belnero.Shared.Request.Shared;
using Microsoft.AspNetCore.Http;

namespace Belnero.Backend.API.Extensions;

internal static class FormFileExtensions
{
    public static IRequestUploadedFile? ToRequestFile(this IFormFile? file)
    {
        // A null file maps to null rather than to a wrapper, so an omitted optional upload stays
        // absent.
        return file is null ? null : new FormFileRequest(file);
    }

    private sealed class FormFileRequest : IRequestUploadedFile
    {
        private readonly IFormFile _file;

        public FormFileRequest(IFormFile file)
        {
            _file = file;
        }

        public string FileName => _file.FileName;

        public string ContentType => _file.ContentType;

        public long Length => _file.Length;

        /// <summary>
        /// Each call opens a new stream from the underlying upload, and the caller owns and
        /// disposes it.
        /// </summary>
        public Stream OpenReadStream()
        {
            return _file.OpenReadStream();
        }

        public Task CopyToAsync(Stream destination, CancellationToken cancellationToken = default)
        {
            return _file.CopyToAsync(destination, cancellationToken);
        }
    }
}
