using Resto.Front.Api;

namespace Plugin.SailPlay
{
    // The SailPlay part's own view of the host, taken once at start.
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
