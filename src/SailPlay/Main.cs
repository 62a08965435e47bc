/*
 * Starts and stops the SailPlay part. Run reads the host terminal, sets the running flag and logs
 * a start line with the release details. It then pushes a subscription onto the caller's stack,
 * and that subscription's Dispose calls Stop. Because Stop logs only while the flag is set,
 * disposing the stack and calling Stop directly produce one stop line between them.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Organization;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        private static ITerminal terminal;
        private static bool running;

        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            // SailPlay.PluginContext.Initialize must run first. Otherwise Operations is null and
            // this line throws.
            terminal = PluginContext.Operations.GetHostTerminal();
            running = true;
            Log.Information("SailPlay started: project {ProjectName}, version {ReleaseVersion}, env {ReleaseType}, terminal {TerminalName}",
                projectName, releaseVersion, releaseType, terminal?.Name);
            subscriptions.Push(new ServerShutdownSubscription());
        }

        // The server-shutdown path: runs once, whether Stop or the subscription comes first.
        public static void Stop()
        {
            if (!running)
                return;
            running = false;
            Log.Information("SailPlay stopped on terminal {TerminalName}", terminal?.Name);
        }

        private sealed class ServerShutdownSubscription : IDisposable
        {
            public void Dispose()
            {
                Stop();
            }
        }
    }
}
