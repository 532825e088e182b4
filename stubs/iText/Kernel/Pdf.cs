// Stand-in for iText 7's iText.Kernel.Pdf (not served here): the reader, writer, document and page
// hand their work on to iTextSharp.LGPLv2.Core's PdfReader and PdfStamper.
using SharpPdf = iTextSharp.text.pdf;

namespace iText.Kernel.Pdf;

/// <summary>
/// Holds the source stream; the document opens it, so that SetUnethicalReading can come first.
/// </summary>
public class PdfReader : IDisposable
{
    private readonly Stream _source;
    private SharpPdf.PdfReader _reader;

    public PdfReader(Stream source)
    {
        _source = source;
    }

    /// <summary>
    /// Lets a document whose permissions forbid changes be opened with full permissions.
    /// </summary>
    public void SetUnethicalReading(bool unethicalReading)
    {
        SharpPdf.PdfReader.AllowOpenWithFullPermissions = unethicalReading;
    }

    internal SharpPdf.PdfReader Open() => _reader ??= new SharpPdf.PdfReader(_source, true);

    public void Dispose() => _reader?.Close();
}

/// <summary>
/// Creates or replaces the output file at once; the document writes into it on Close.
/// </summary>
public class PdfWriter
{
    internal Stream Output {get;}

    public PdfWriter(string filename)
    {
        Output = new FileStream(filename, FileMode.Create, FileAccess.Write);
    }
}

public class PdfDocument : IDisposable
{
    private bool _closed;

    /// <summary>
    /// The writer's file, which the stamper writes to but leaves open.
    /// </summary>
    private readonly Stream _output;

    internal SharpPdf.PdfReader Reader {get;}

    /// <summary>
    /// Null when the document is only read.
    /// </summary>
    internal SharpPdf.PdfStamper Stamper {get;}

    public PdfDocument(PdfReader reader)
    {
        Reader = reader.Open();
    }

    public PdfDocument(PdfReader reader, PdfWriter writer) : this(reader)
    {
        _output = writer.Output;
        Stamper = new SharpPdf.PdfStamper(Reader, _output);
    }

    public int GetNumberOfPages() => Reader.NumberOfPages;

    public PdfPage GetPage(int pageNum) => new(this, pageNum);

    /// <summary>
    /// Writes the changed document to the writer's file and closes it; a second call does nothing.
    /// </summary>
    public void Close()
    {
        if (_closed)
            return;
        _closed = true;
        if (Stamper != null)
        {
            Stamper.Close();
            _output.Dispose();
        }
        else
            Reader.Close();
    }

    public void Dispose() => Close();
}

public class PdfPage
{
    private readonly PdfDocument _document;
    private readonly int _pageNum;

    internal PdfPage(PdfDocument document, int pageNum)
    {
        _document = document;
        _pageNum = pageNum;
    }

    public Geom.Rectangle GetPageSize()
    {
        var size = _document.Reader.GetPageSize(_pageNum);
        return new Geom.Rectangle(size.Width, size.Height);
    }

    /// <summary>
    /// The page's over-content: what is drawn there lies on top of the existing content.
    /// </summary>
    public SharpPdf.PdfContentByte NewContentStreamAfter() => _document.Stamper.GetOverContent(_pageNum);

    /// <summary>
    /// The page's resource dictionary. The over-content adds the fonts and states it uses to it.
    /// </summary>
    public SharpPdf.PdfDictionary GetResources() =>
        _document.Reader.GetPageN(_pageNum).GetAsDict(SharpPdf.PdfName.Resources);
}
