// Stand-in for the POS host's plugin API (Resto.Front.Api): only the members the plugin calls.
// The host program is not rebuilt; it checks the licence module before it creates the plugin.
using System;
using Resto.Front.Api.Data.Organization;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    // Set by the host before it creates the plugin.
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }

    public interface ILog
    {
        void Error(string message);
        void Error(string message, Exception exception);
        void Info(string message);
        void Warn(string message);
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        ITerminalsGroup GetHostTerminalsGroup();
        IRestaurant GetHostRestaurant();
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface ITerminalsGroup
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
        string CompanyName { get; }
        Guid DepartmentId { get; }
    }
}
