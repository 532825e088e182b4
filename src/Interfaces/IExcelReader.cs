/*
 * Asynchronously reads the Excel file at the given path into a list of employee records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using T2200DocAutomation.Core.Models;

namespace T2200DocAutomation.Core.Interfaces
{
    public interface IExcelReader
    {
        Task<List<Employee>> ReadAsync(string filePath);
    }
}
