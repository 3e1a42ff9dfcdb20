using CommunityToolkit.Maui;

namespace DataViewer
{
    /// <summary>
    /// Entry point that a MAUI platform calls to build the app.
    /// </summary>
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<App>().UseMauiCommunityToolkit();
            return builder.Build();
        }
    }
}
