// Example host: does the POS host's part (log, operations, create and dispose the plugin) and no more.
// Arguments: terminal, terminals group, restaurant, department code, company name.
using System;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;

// The log and operations are assigned before the plugin is constructed, matching the host's order,
// so the plugin can read them while it starts.
PluginContext.Log = new ConsoleLog();
PluginContext.Operations = new HostOperations(args);
var plugin = new Plugin.EntryPoint();
// Blocks until a line is entered on the console; the plugin stays alive until then and is disposed
// afterwards.
Console.ReadLine();
plugin.Dispose();

/// <summary>
/// Writes each message to standard output with its level as a prefix.
/// </summary>
internal sealed class ConsoleLog : ILog
{
    public void Error(string message)
    {
        Console.WriteLine("ERROR " + message);
    }

    public void Error(string message, Exception exception)
    {
        Console.WriteLine("ERROR " + message + Environment.NewLine + exception);
    }

    public void Info(string message)
    {
        Console.WriteLine("INFO " + message);
    }

    public void Warn(string message)
    {
        Console.WriteLine("WARN " + message);
    }
}

internal sealed class HostOperations : IOperationService
{
    private readonly string[] _args;

    public HostOperations(string[] args)
    {
        _args = args;
    }

    public ITerminal GetHostTerminal()
    {
        return Named(0);
    }

    public ITerminalsGroup GetHostTerminalsGroup()
    {
        return Named(1);
    }

    public IRestaurant GetHostRestaurant()
    {
        return Named(2);
    }

    // The host object at that argument, or null when it is not given.
    private HostObject Named(int index)
    {
        var name = Argument(index);
        // Every object takes arguments 3 and 4, so args "T", "G" give objects whose department
        // code and company name are null.
        return name == null ? null : new HostObject(name, Argument(3), Argument(4));
    }

    private string Argument(int index)
    {
        // An absent argument gives null rather than throwing; with two arguments,
        // GetHostRestaurant returns null.
        return index < _args.Length ? _args[index] : null;
    }
}

internal sealed class HostObject : ITerminal, ITerminalsGroup, IRestaurant
{
    public HostObject(string name, string departmentCode, string companyName)
    {
        Name = name;
        DepartmentCode = departmentCode;
        CompanyName = companyName;
    }

    /// <summary>
    /// Both Guids are new for each instance, and Named builds a new instance per call, so repeated
    /// calls return different Ids.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();
    public string Name { get; }
    public string DepartmentCode { get; }
    public string CompanyName { get; }
    public Guid DepartmentId { get; } = Guid.NewGuid();
}
