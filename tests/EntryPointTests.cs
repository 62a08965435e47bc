/*
 * Checks the plugin's start and unload log lines, and how Serilog levels are routed to the host
 * log, with TestHost serving as both the host's log and its operation service. Each test asserts
 * on the lines TestHost records. When an EntryPoint starts, it is expected to write a SailPlay
 * start line quoting the terminal name "Bar 1" and then the release warning. On unload it is
 * expected to write one SailPlay stop line, with "Plugin stopped." as the last line.
 */
using System;
using System.Collections.Generic;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    // The host's context and Serilog's Log.Logger are static: the tests of this one class run in turn.
    public class EntryPointTests
    {
        private readonly TestHost host = new();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty Lines list
        /// and rewires the static host context.
        /// </summary>
        public EntryPointTests()
        {
            PluginContext.Log = host;
            PluginContext.Operations = host;
        }

        private const string StartWarning = "Start project:\"" + Consts.ProjectName + "\", version:\"" +
            Consts.ReleaseVersion + "\", env:\"" + Consts.ReleaseType + "\"";

        [Fact]
        public void Start_WritesSailPlayStartThenStartWarning()
        {
            // The assertions run inside the using block, so the lines written on dispose are not
            // yet counted.
            using (new EntryPoint())
            {
                Assert.Equal(2, host.Lines.Count);
                Assert.Equal("INFO", host.Lines[0].Level);
                Assert.Contains("SailPlay started", host.Lines[0].Message);
                Assert.Contains("\"Bar 1\"", host.Lines[0].Message);
                Assert.Equal(("WARN", StartWarning, (Exception)null), host.Lines[1]);
            }
        }

        [Fact]
        public void Start_WithoutOperations_LogsErrorAndDoesNotThrow()
        {
            // With no operation service, getting the terminal fails, and the test expects that
            // failure as one error line carrying its exception rather than as a throw.
            PluginContext.Operations = null;

            new EntryPoint();

            var line = Assert.Single(host.Lines);
            Assert.Equal("ERROR(exception)", line.Level);
            Assert.NotNull(line.Exception);
        }

        [Fact]
        public void Unload_StopsSailPlayOnceThenPluginStopped()
        {
            new EntryPoint().Dispose();
            // Since the last line is still "Plugin stopped.", this warning must not reach the host
            // log once the plugin is unloaded.
            Log.Warning("after unload");

            Assert.Single(host.Lines, line => line.Message.StartsWith("SailPlay stopped on terminal \"Bar 1\""));
            Assert.Equal(("INFO", "Plugin stopped.", (Exception)null), host.Lines[^1]);
        }

        [Fact]
        public void SailPlay_StopsOnceWhenSubscriptionComesFirst()
        {
            // Main.Run is called directly here, without an EntryPoint, so the global logger and
            // SailPlay's context are set up by hand.
            Log.Logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger();
            SailPlay.PluginContext.Initialize();
            var subscriptions = new Stack<IDisposable>();

            SailPlay.Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
            // The subscription stops SailPlay first, which clears the running flag, so the Stop
            // call after it writes nothing.
            subscriptions.Pop().Dispose();
            SailPlay.Main.Stop();
            Log.CloseAndFlush();

            Assert.Single(host.Lines, line => line.Message.StartsWith("SailPlay stopped on terminal \"Bar 1\""));
        }

        [Fact]
        public void TerminalLogSink_RoutesByLevel()
        {
            var error = new InvalidOperationException("x");
            // Debug is enabled so the Debug call reaches the sink. The expected lines show that
            // only Error and Fatal pass their exception on, that Fatal maps to ERROR, and that
            // both Warning and Debug map to WARN without the exception.
            using (var logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(error, "e1");
                logger.Error("e2");
                logger.Information("i");
                logger.Warning(error, "w");
                logger.Debug(error, "d");
                logger.Fatal(error, "f1");
                logger.Fatal("f2");
            }

            Assert.Equal(new[]
            {
                ("ERROR(exception)", "e1", (Exception)error),
                ("ERROR", "e2", null),
                ("INFO", "i", null),
                ("WARN", "w", null),
                ("WARN", "d", null),
                ("ERROR(exception)", "f1", error),
                ("ERROR", "f2", null)
            }, host.Lines);
        }
    }
}
