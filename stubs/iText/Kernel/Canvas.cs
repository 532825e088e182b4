// Stand-in for iText 7's iText.Kernel.Pdf.Canvas (not served here): each call writes one operation
// into a page's content through iTextSharp.LGPLv2.Core's PdfContentByte.
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Pdf.Extgstate;
using SharpPdf = iTextSharp.text.pdf;

namespace iText.Kernel.Pdf.Canvas;

public class PdfCanvas
{
    private readonly SharpPdf.PdfContentByte _content;

    /// <summary>
    /// Draws into contentStream. The content stream registers what it uses in the page's
    /// resources itself, so resources and document are not needed here.
    /// </summary>
    public PdfCanvas(SharpPdf.PdfContentByte contentStream, SharpPdf.PdfDictionary resources, PdfDocument document)
    {
        _content = contentStream;
    }

    public PdfCanvas SaveState()
    {
        _content.SaveState();
        return this;
    }

    public PdfCanvas RestoreState()
    {
        _content.RestoreState();
        return this;
    }

    public PdfCanvas SetExtGState(PdfExtGState extGState)
    {
        _content.SetGState(extGState.State);
        return this;
    }

    public PdfCanvas ConcatMatrix(double a, double b, double c, double d, double e, double f)
    {
        _content.ConcatCtm((float) a, (float) b, (float) c, (float) d, (float) e, (float) f);
        return this;
    }

    public PdfCanvas BeginText()
    {
        _content.BeginText();
        return this;
    }

    public PdfCanvas EndText()
    {
        _content.EndText();
        return this;
    }

    public PdfCanvas SetFontAndSize(PdfFont font, float size)
    {
        _content.SetFontAndSize(font.BaseFont, size);
        return this;
    }

    public PdfCanvas SetStrokeColor(Color color)
    {
        _content.SetColorStroke(color.Value);
        return this;
    }

    public PdfCanvas SetLineWidth(float lineWidth)
    {
        _content.SetLineWidth(lineWidth);
        return this;
    }

    public PdfCanvas SetTextRenderingMode(int textRenderingMode)
    {
        _content.SetTextRenderingMode(textRenderingMode);
        return this;
    }

    public PdfCanvas ShowText(string text)
    {
        _content.ShowText(text);
        return this;
    }
}
