/*
 * Asynchronously returns the path of a file chosen from the allowed extensions.
 */
using System.Threading.Tasks;

namespace T2200DocAutomation.Core.Interfaces;
public interface IFilePicker
{
    Task<string> PickFileAsync(string[] allowedExtensions);
}
