/*
 * Collects text lines through chained calls and renders them as a minimal PDF 1.4 file using one
 * Helvetica font. Title, Section, Row and Text append wrapped, ASCII-only lines to _lines. Build
 * cuts them into pages of 44 and numbers the objects, and WritePdf serializes those objects with a
 * byte-offset cross-reference table.
 */
using System.Globalization;
using System.Text;

namespace Belnero.Backend.Application.UseCases.PdfExports;

public sealed class SimplePdfBuilder
{
    /// <summary>
    /// With 14 points of leading starting at y 792, the 44th line sits at y 190, above the footer
    /// at y 36.
    /// </summary>
    private const int LinesPerPage = 44;
    private readonly List<string> _lines = new();

    public SimplePdfBuilder Title(string title)
    {
        _lines.Add(title.ToUpperInvariant());
        _lines.Add(new string('-', Math.Min(72, Math.Max(12, title.Length))));
        _lines.Add(string.Empty);
        return this;
    }

    public SimplePdfBuilder Section(string title)
    {
        _lines.Add(string.Empty);
        _lines.Add(title);
        _lines.Add(new string('-', Math.Min(60, Math.Max(8, title.Length))));
        return this;
    }

    public SimplePdfBuilder Row(string label, object value)
    {
        AddWrapped(label + ": " + Format(value));
        return this;
    }

    public SimplePdfBuilder Text(string value)
    {
        AddWrapped(Format(value));
        return this;
    }

    public byte[] Build()
    {
        var pages = _lines
            .DefaultIfEmpty(string.Empty)
            .Select((line, index) => new { line, index })
            .GroupBy(item => item.index / LinesPerPage)
            .Select(group => group.Select(item => item.line).ToList())
            .ToList();

        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>"
        };

        var pageObjectNumbers = new List<int>();
        var contentObjectNumbers = new List<int>();
        // Objects 1 and 2 are the catalog and page tree, then each page takes a page object and a
        // content object, and the font comes last; two pages give 3 and 4, 5 and 6, font 7.
        // WritePdf numbers by list position, so objects must be added in this order.
        var nextObjectNumber = 3;
        foreach (var _ in pages)
        {
            pageObjectNumbers.Add(nextObjectNumber++);
            contentObjectNumbers.Add(nextObjectNumber++);
        }

        var fontObjectNumber = nextObjectNumber;
        objects.Add($"<< /Type /Pages /Kids [{string.Join(" ", pageObjectNumbers.Select(n => $"{n} 0 R"))}] /Count {pages.Count} >>");

        for (var i = 0; i < pages.Count; i++)
        {
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 {fontObjectNumber} 0 R >> >> /Contents {contentObjectNumbers[i]} 0 R >>");
            objects.Add(BuildContentStream(pages[i], i + 1, pages.Count));
        }

        objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");

        return WritePdf(objects);
    }

    private void AddWrapped(string value)
    {
        foreach (var item in value.Replace("\r", string.Empty).Split('\n'))
        {
            var text = Sanitize(item);
            while (text.Length > 92)
            {
                // Breaks at the last space at or before position 92; with none, the line is cut
                // hard at 92 and the rest continues with leading spaces trimmed.
                var split = text.LastIndexOf(' ', 92);
                if (split <= 0) split = 92;
                _lines.Add(text[..split]);
                text = text[split..].TrimStart();
            }

            // Empty segments are dropped, so blank lines inside a value never reach the page.
            if (text.Length > 0) _lines.Add(text);
        }
    }

    private static string BuildContentStream(IReadOnlyList<string> lines, int page, int totalPages)
    {
        var sb = new StringBuilder();
        sb.AppendLine("BT");
        sb.AppendLine("/F1 11 Tf");
        sb.AppendLine("50 792 Td");
        sb.AppendLine("14 TL");
        foreach (var line in lines) sb.AppendLine($"({Escape(line)}) Tj T*");
        sb.AppendLine("ET");
        sb.AppendLine("BT /F1 9 Tf 50 36 Td");
        sb.AppendLine($"(Belnero - Pagina {page}/{totalPages} - Gerado em {DateTime.Now:dd/MM/yyyy HH:mm}) Tj");
        sb.AppendLine("ET");
        var stream = sb.ToString();
        return $"<< /Length {Encoding.ASCII.GetByteCount(stream)} >>\nstream\n{stream}endstream";
    }

    private static byte[] WritePdf(IReadOnlyList<string> objects)
    {
        using var stream = new MemoryStream();
        using var writer = new StreamWriter(stream, Encoding.ASCII, leaveOpen: true) { NewLine = "\n" };
        writer.WriteLine("%PDF-1.4");
        // Index 0 is a placeholder for the free object 0, so offsets[n] holds the position of
        // object n.
        var offsets = new List<long> { 0 };

        for (var i = 0; i < objects.Count; i++)
        {
            // Flushing before reading Position makes the offset include text still buffered in the
            // writer.
            writer.Flush();
            offsets.Add(stream.Position);
            writer.WriteLine($"{i + 1} 0 obj");
            writer.WriteLine(objects[i]);
            writer.WriteLine("endobj");
        }

        writer.Flush();
        var xref = stream.Position;
        writer.WriteLine("xref");
        writer.WriteLine($"0 {objects.Count + 1}");
        // Each entry is 19 characters plus the "\n" newline set above, giving the fixed 20-byte
        // entries a PDF cross-reference table expects.
        writer.WriteLine("0000000000 65535 f ");
        foreach (var offset in offsets.Skip(1)) writer.WriteLine($"{offset:0000000000} 00000 n ");
        writer.WriteLine("trailer");
        writer.WriteLine($"<< /Size {objects.Count + 1} /Root 1 0 R >>");
        writer.WriteLine("startxref");
        writer.WriteLine(xref);
        writer.WriteLine("%%EOF");
        writer.Flush();
        return stream.ToArray();
    }

    /// <summary>
    /// Null, and a ToString that returns null, both print "-"; decimals print as currency in the
    /// pt-BR culture.
    /// </summary>
    private static string Format(object value) => value switch
    {
        null => "-",
        decimal amount => amount.ToString("C", CultureInfo.GetCultureInfo("pt-BR")),
        DateTime date => date.ToString("dd/MM/yyyy HH:mm"),
        DateTimeOffset date => date.ToString("dd/MM/yyyy HH:mm"),
        _ => value.ToString() ?? "-"
    };

    private static string Sanitize(string value)
    {
        // Decomposing and then dropping non-spacing marks turns "ação" into "acao"; any remaining
        // character above 126 becomes a space.
        var normalized = value.Normalize(NormalizationForm.FormD);
        var sb = new StringBuilder(normalized.Length);
        foreach (var ch in normalized)
        {
            var category = CharUnicodeInfo.GetUnicodeCategory(ch);
            if (category != UnicodeCategory.NonSpacingMark)
                sb.Append(ch <= 126 ? ch : ' ');
        }

        return sb.ToString().Normalize(NormalizationForm.FormC);
    }

    private static string Escape(string value) =>
        value.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
}
