// Stand-in for iText 7's iText.Kernel.Font (not served here): fonts are iTextSharp.LGPLv2.Core
// BaseFonts.
using System.Security.Cryptography;
using iTextSharp.text.pdf;

namespace iText.Kernel.Font;

public class PdfFont
{
    internal BaseFont BaseFont {get;}

    internal PdfFont(BaseFont baseFont)
    {
        BaseFont = baseFont;
    }
}

public static class PdfFontFactory
{
    public enum EmbeddingStrategy
    {
        FORCE_EMBEDDED
    }

    /// <summary>
    /// One of the standard 14 fonts, by name, not embedded.
    /// </summary>
    public static PdfFont CreateFont(string fontProgram) =>
        new(BaseFont.CreateFont(fontProgram, BaseFont.CP1252, BaseFont.NOT_EMBEDDED));

    /// <summary>
    /// A TrueType font from its bytes. The bytes' hash names the font, so that cached fonts made
    /// from other bytes stay apart.
    /// </summary>
    public static PdfFont CreateFont(byte[] fontProgram, string encoding, EmbeddingStrategy embeddingStrategy,
                                     bool cached) =>
        new(BaseFont.CreateFont(Convert.ToHexString(SHA256.HashData(fontProgram)) + ".ttf", encoding,
                                embeddingStrategy == EmbeddingStrategy.FORCE_EMBEDDED, cached, fontProgram, null));
}
