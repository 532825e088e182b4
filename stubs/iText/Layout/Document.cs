// Stand-in for iText 7's iText.Layout (not served here): adds elements to the pages of a document
// that is being changed, through iTextSharp.LGPLv2.Core's over-content.
using iText.Kernel.Pdf;
using iText.Layout.Element;

namespace iText.Layout;

public class Document
{
    private readonly PdfDocument _pdfDocument;

    public Document(PdfDocument pdfDoc)
    {
        _pdfDocument = pdfDoc;
    }

    public Document Add(Image image)
    {
        _pdfDocument.GetPage(image.PageNumber).NewContentStreamAfter().AddImage(image.Content);
        return this;
    }

    public Document Add(Paragraph paragraph)
    {
        paragraph.DrawOn(_pdfDocument.GetPage(paragraph.PageNumber).NewContentStreamAfter());
        return this;
    }
}
