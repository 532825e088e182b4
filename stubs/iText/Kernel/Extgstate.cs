// Stand-in for iText 7's iText.Kernel.Pdf.Extgstate (not served here): an iTextSharp.LGPLv2.Core
// PdfGState.
using SharpPdf = iTextSharp.text.pdf;

namespace iText.Kernel.Pdf.Extgstate;

public class PdfExtGState
{
    internal SharpPdf.PdfGState State {get;} = new();

    public PdfExtGState SetFillOpacity(float fillingAlpha)
    {
        State.FillOpacity = fillingAlpha;
        return this;
    }

    public PdfExtGState SetStrokeOpacity(float strokingAlpha)
    {
        State.StrokeOpacity = strokingAlpha;
        return this;
    }
}
