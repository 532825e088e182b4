namespace T2200DocAutomation.Core.Models
{
    /// <summary>
    /// Represents a cell value from Excel that can be rendered as text in DOCX/HTML.
    /// </summary>
    public interface IExcelCellValue
    {
        /// <summary>
        /// Identifies the spreadsheet cell the value came from.
        /// </summary>
        string CellReference { get; }
        /// <summary>
        /// Text used when the value is rendered in a document.
        /// </summary>
        string ToDisplayString(); // Used for rendering as string in document
    }
}
