// Stand-in for iText 7's iText.IO.Font.Constants (not served here): the names of standard fonts.
namespace iText.IO.Font.Constants;

public static class StandardFonts
{
    public const string HELVETICA_BOLD = "Helvetica-Bold";
}
