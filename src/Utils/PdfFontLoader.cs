using System.Linq;
using System.Reflection;
using iText.Kernel.Font;

namespace T2200DocAutomation.Core.Utils;

public static class PdfFontLoader
{
    /// <summary>
    /// Loads an embedded font resource and forces the font to be embedded in the PDF
    /// (Windows-1252 encoding).
    /// </summary>
    public static PdfFont LoadFont(string resourceFileName, Assembly? assembly = null)
    {
        assembly ??= typeof(PdfFontLoader).Assembly; // Defaults to Core, which holds the signature font

        // Find the resource
        var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n =>
                                                                                  n.EndsWith(resourceFileName, StringComparison.OrdinalIgnoreCase));

        // Manifest resource names carry a namespace prefix, so the lookup above matches on the
        // file-name suffix, ignoring case. If several resources end with the same name, the first
        // one listed is used.
        if (resourceName == null)
            throw new FileNotFoundException(
                $"Embedded font '{resourceFileName}' not found in assembly {assembly.FullName}"
            );

        // Load the physical bytes
        using var stream = assembly.GetManifestResourceStream(resourceName);
        if (stream == null)
            throw new FileNotFoundException(
                $"Embedded font resource '{resourceName}' could not be opened."
            );
        // Copy to RAM (required by PdfFontFactory)
        using var ms     = new MemoryStream();
        stream.CopyTo(ms);
        byte[] fontBytes = ms.ToArray();

        // FORCE_EMBEDDED writes the font program into each PDF. Windows-1252 limits output to that
        // single-byte code page. The final true lets iText cache the created font.
        PdfFont createdFont =
            PdfFontFactory.CreateFont(
                                      fontBytes,
                                      "Windows-1252",
                                      PdfFontFactory.EmbeddingStrategy.FORCE_EMBEDDED,
                                      true);

        return createdFont;
    }
}
