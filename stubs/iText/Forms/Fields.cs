// Stand-in for iText 7's iText.Forms.Fields (not served here): a field of a form, named by its
// full name in iTextSharp.LGPLv2.Core's AcroFields.
using iTextSharp.text.pdf;

namespace iText.Forms.Fields;

public class PdfFormField
{
    private readonly AcroFields _fields;
    private readonly string _name;

    internal PdfFormField(AcroFields fields, string name)
    {
        _fields = fields;
        _name = name;
    }

    /// <summary>
    /// Its dictionary merged with what it inherits from its parents.
    /// </summary>
    private protected PdfDictionary Merged => _fields.GetFieldItem(_name).GetMerged(0);

    internal static PdfFormField Of(AcroFields fields, string name)
    {
        var field = new PdfFormField(fields, name);
        return PdfName.Btn.Equals(field.GetFormType()) ? new PdfButtonFormField(fields, name) : field;
    }

    /// <summary>
    /// Sets a text field's text, or selects the radio button whose export value is value. Its
    /// appearance is drawn anew.
    /// </summary>
    public PdfFormField SetValue(string value)
    {
        _fields.SetField(_name, value);
        return this;
    }

    /// <summary>
    /// /Btn, /Tx, /Ch or /Sig; null when the field has no type.
    /// </summary>
    public PdfName GetFormType() => Merged.GetAsName(PdfName.Ft);

    public string[] GetAppearanceStates() => _fields.GetAppearanceStates(_name);

    public string GetValueAsString() => _fields.GetField(_name);
}

public class PdfButtonFormField : PdfFormField
{
    internal PdfButtonFormField(AcroFields fields, string name) : base(fields, name)
    {
    }

    public bool IsRadio() =>
        ((Merged.GetAsNumber(PdfName.Ff)?.IntValue ?? 0) & iTextSharp.text.pdf.PdfFormField.FF_RADIO) != 0;
}
