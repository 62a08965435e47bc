/*
 * Constants shared across the plugin: the license module id for the entry point attribute, Sentry
 * and log endpoint settings, and the release and project values that tag every Serilog event.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;

        // Конфигурация логов
        public const string SentryDsn = "https://<sentry-dsn-key>@sentry.example/15";
        public const string ElkUrl = "https://logs.example";
        
        // Информация о релизе
        public const string ReleaseVersion = "10.12.22";
        public const string ReleaseType = "dev";

        // Информация о плагине
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
