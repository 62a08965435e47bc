/*
 * Plays the host's side. Each log call is recorded as a level, message and exception tuple, and
 * the operation service returns this same object as terminal, terminals group and restaurant, so
 * all three share one Id and the name "Bar 1".
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;

namespace Plugin.Tests
{
    // The host's part: a log that records each line, and one object for terminal, group and restaurant.
    internal sealed class TestHost : ILog, IOperationService, ITerminal, ITerminalsGroup, IRestaurant
    {
        /// <summary>
        /// The level labels tell the two Error overloads apart: only the overload that takes an
        /// exception records it, as "ERROR(exception)".
        /// </summary>
        public List<(string Level, string Message, Exception Exception)> Lines { get; } = new();

        public void Error(string message) => Lines.Add(("ERROR", message, null));
        public void Error(string message, Exception exception) => Lines.Add(("ERROR(exception)", message, exception));
        public void Info(string message) => Lines.Add(("INFO", message, null));
        public void Warn(string message) => Lines.Add(("WARN", message, null));

        public ITerminal GetHostTerminal() => this;
        public ITerminalsGroup GetHostTerminalsGroup() => this;
        public IRestaurant GetHostRestaurant() => this;

        public Guid Id { get; } = Guid.NewGuid();
        public string Name => "Bar 1";
        public string DepartmentCode => "D-17";
        public string CompanyName => "Harbour LLC";
        /// <summary>
        /// Equal to Id, which is fixed once for each instance.
        /// </summary>
        public Guid DepartmentId => Id;
    }
}
