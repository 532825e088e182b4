// Stand-in for iText 7's iText.Forms (not served here): a document's form, read and filled through
// iTextSharp.LGPLv2.Core's AcroFields.
using iText.Forms.Fields;
using iText.Kernel.Pdf;
using AcroFields = iTextSharp.text.pdf.AcroFields;
using PdfStamper = iTextSharp.text.pdf.PdfStamper;

namespace iText.Forms;

public class PdfAcroForm
{
    private readonly AcroFields _fields;
    private readonly PdfStamper _stamper;

    private PdfAcroForm(PdfDocument document)
    {
        _stamper = document.Stamper;
        _fields = _stamper?.AcroFields ?? document.Reader.AcroFields;
    }

    /// <summary>
    /// Null when the document has no form and none is to be created. A created form starts empty.
    /// </summary>
    public static PdfAcroForm GetAcroForm(PdfDocument document, bool createIfNotExist) =>
        document.Reader.AcroForm == null && !createIfNotExist ? null : new PdfAcroForm(document);

    /// <summary>
    /// The field with this full name, such as "form1[0].Page1[0].X[0]", or null when there is none.
    /// </summary>
    public PdfFormField GetField(string fieldName) =>
        _fields.GetFieldItem(fieldName) == null ? null : PdfFormField.Of(_fields, fieldName);

    /// <summary>
    /// Every field that holds a value (not the nodes above them), by full name.
    /// </summary>
    public IDictionary<string, PdfFormField> GetAllFormFields() =>
        _fields.Fields.Keys.ToDictionary(name => name, name => PdfFormField.Of(_fields, name));

    /// <summary>
    /// The fields are drawn into the page content and removed when the document is closed.
    /// </summary>
    public void FlattenFields()
    {
        _stamper.FormFlattening = true;
    }
}

public static class PdfFormCreator
{
    public static PdfAcroForm GetAcroForm(PdfDocument document, bool createIfNotExist) =>
        PdfAcroForm.GetAcroForm(document, createIfNotExist);
}
