namespace T2200DocAutomation.Core.Interfaces;

/// <summary>
/// An employee read from a spreadsheet row.
/// </summary>
public interface IEmployee
{
}
