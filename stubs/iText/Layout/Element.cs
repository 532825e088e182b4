// Stand-in for iText 7's iText.Layout.Element (not served here): an image or a paragraph placed at
// a fixed position on a page, drawn through iTextSharp.LGPLv2.Core.
using iText.IO.Image;
using iText.Kernel.Font;
using iTextSharp.text;
using ColumnText = iTextSharp.text.pdf.ColumnText;
using PdfContentByte = iTextSharp.text.pdf.PdfContentByte;

namespace iText.Layout.Element;

public class Image
{
    internal iTextSharp.text.Image Content {get;}

    internal int PageNumber {get; private set;} = 1;

    public Image(ImageData img)
    {
        Content = iTextSharp.text.Image.GetInstance(img.Image);
    }

    /// <summary>
    /// Scales the image to fit fitWidth x fitHeight, keeping its aspect ratio.
    /// </summary>
    public Image ScaleToFit(float fitWidth, float fitHeight)
    {
        Content.ScaleToFit(fitWidth, fitHeight);
        return this;
    }

    public Image SetFixedPosition(int pageNumber, float left, float bottom)
    {
        PageNumber = pageNumber;
        Content.SetAbsolutePosition(left, bottom);
        return this;
    }
}

public class Paragraph
{
    private readonly string _text;
    private PdfFont _font;
    private float _fontSize = 12;
    private float _left;
    private float _bottom;
    private float _width;

    internal int PageNumber {get; private set;} = 1;

    public Paragraph(string text)
    {
        _text = text;
    }

    public Paragraph SetFont(PdfFont font)
    {
        _font = font;
        return this;
    }

    public Paragraph SetFontSize(float fontSize)
    {
        _fontSize = fontSize;
        return this;
    }

    /// <summary>
    /// Places the paragraph's bottom edge at bottom, wrapping its lines within width.
    /// </summary>
    public Paragraph SetFixedPosition(int pageNumber, float left, float bottom, float width)
    {
        PageNumber = pageNumber;
        _left = left;
        _bottom = bottom;
        _width = width;
        return this;
    }

    /// <summary>
    /// Lays the text out once to measure its height, down to the last line's descender, then
    /// draws it in a column that high.
    /// </summary>
    internal void DrawOn(PdfContentByte content)
    {
        var phrase = new Phrase(_text, new Font(_font.BaseFont, _fontSize));
        float leading = _fontSize * 1.2f;
        float top = _bottom + 1000;

        var measure = new ColumnText(content);
        measure.SetSimpleColumn(phrase, _left, _bottom, _left + _width, top, leading, iTextSharp.text.Element.ALIGN_LEFT);
        measure.Go(true);

        var column = new ColumnText(content);
        column.SetSimpleColumn(phrase, _left, _bottom, _left + _width,
                               _bottom + top - measure.YLine - measure.Descender, leading,
                               iTextSharp.text.Element.ALIGN_LEFT);
        column.Go();
    }
}
