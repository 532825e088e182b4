/*
 * Generates PDFs for a list of employees into a save location; one overload also takes a signature
 * image path, and both default to template year "2024" with trialVersion false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using T2200DocAutomation.Core.Models;
namespace T2200DocAutomation.Core.Interfaces
{
    public interface IPdfGenerator
    {
        Task GenerateAsync(List<Employee> employees, string SaveLocation, string templateYear = "2024", bool trialVersion = false);
        Task GenerateAsync(List<Employee> employees, string SaveLocation,string signatureImagePath, string templateYear = "2024", bool trialVersion = false);
    }
}
