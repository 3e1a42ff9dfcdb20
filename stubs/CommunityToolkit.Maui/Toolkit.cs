// Stand-in for CommunityToolkit.Maui (not served): the file saver, the toolkit XAML namespace with
// DateTimeOffsetConverter, and the builder call that loads it.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Calling it loads this assembly, so the XAML loader finds the toolkit namespace.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>
    /// Converts a DateTimeOffset to its DateTime and back.
    /// </summary>
    public class DateTimeOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ((DateTimeOffset)value).DateTime;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => new DateTimeOffset((DateTime)value);
    }
}

namespace CommunityToolkit.Maui.Storage
{
    public record FileSaverResult(string FilePath, Exception Exception)
    {
        public bool IsSuccessful => Exception is null;
    }

    public interface IFileSaver
    {
        Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Saves into the folder that DATAVIEWER_SAVE_DIR names (default: the current folder), where a
    /// platform would ask the user for the place.
    /// </summary>
    public class FileSaver : IFileSaver
    {
        public static IFileSaver Default { get; } = new FileSaver();

        public async Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default)
        {
            try
            {
                string path = Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("DATAVIEWER_SAVE_DIR") ?? ".", fileName));
                using (var file = File.Create(path))
                {
                    await stream.CopyToAsync(file, cancellationToken);
                }
                return new FileSaverResult(path, null);
            }
            catch (Exception e)
            {
                return new FileSaverResult(null, e);
            }
        }
    }
}
