// Plain stand-in for the view library Awesome.Iiko.ViewSession: its session lives on the
// host's screen, which isn't here, so there is nothing to open or close.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
