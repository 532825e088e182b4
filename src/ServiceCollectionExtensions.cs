/*
 * Registers the core's Excel reader and PDF generator with dependency injection as transient
 * services, so each resolution gets a new instance.
 */
using Microsoft.Extensions.DependencyInjection;
using T2200DocAutomation.Core.Excel._2024;
using T2200DocAutomation.Core.Interfaces;

namespace T2200DocAutomation.Core;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection T2200DocAutomationCore(this IServiceCollection services)
    {
        services.AddTransient<IExcelReader, ExcelReader>();
        services.AddTransient<IPdfGenerator, PdfGenerator>();

        return services;
    }
}
