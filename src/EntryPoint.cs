/*
 * Hosts the plugin's lifetime. The constructor first builds the global Serilog logger, which
 * writes to Sentry and to the host terminal log. It then initializes SailPlay.PluginContext and
 * ViewSession, and hands SailPlay.Main.Run a stack of disposables. Dispose undoes this in reverse:
 * it stops SailPlay.Main, empties the stack last-in first-out, shuts down ViewSession, and flushes
 * Serilog. Each teardown step has its own try, so one failure does not skip the later ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Organization;
using Sentry.Serilog;
using Serilog;

namespace Plugin
{
    // точка входа в плагин
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // Any failure skips the remaining startup steps. It is reported through the host log,
            // because the Serilog logger may not exist yet.
            try
            {
                InitializeComponents();

                ViewSession.Initialize();

                SailPlay.Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Logged at Warning so that it passes the Sentry event threshold below and reaches
                // Sentry as an event, not only as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Sets the static global logger, so the logger must be built before anything else
            // calls Log. The enriched properties are attached to every event.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 200;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;
                    // Information events become breadcrumbs, of which the most recent 200 are
                    // kept. Warning and above are sent as Sentry events.
                    options.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    options.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    // The host tags are read once, when the logger is built. Later changes on the
                    // host are not reflected.
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Null-conditional access leaves a tag value null when the host returns no terminal, group
        /// or restaurant. For example, with no terminal, both TerminalId and TerminalName are null.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions options)
        {
            ITerminal terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal?.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal?.Name);

            ITerminalsGroup terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
            options.DefaultTags.Add("TerminalsGroupId", terminalsGroup?.Id.ToString());
            options.DefaultTags.Add("TerminalsGroupName", terminalsGroup?.Name);

            IRestaurant restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant?.Name);
            options.DefaultTags.Add("DepartmentCode", restaurant?.DepartmentCode);
            options.DefaultTags.Add("CompanyName", restaurant?.CompanyName);
            options.DefaultTags.Add("DepartmentId", restaurant?.DepartmentId.ToString());
        }

        // Освобождаем ресурсы
        public void Dispose()
        {
            try
            {
                // Wrapped separately so that a failing stop still lets the subscriptions and
                // ViewSession be released.
                SailPlay.Main.Stop();    // in case of serverShutdown didn't called
            }
            catch (InvalidComObjectException)
            {
                // ignore z-5336
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // Each entry is popped before Dispose is called, so an entry that throws is still
            // removed and the loop ends.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // ignore z-5336
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error(ex.Message, ex);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // After CloseAndFlush the global logger no longer writes to these sinks, so the final
            // message goes straight to the host log.
            Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
