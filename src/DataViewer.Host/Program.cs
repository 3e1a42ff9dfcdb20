namespace DataViewer.Host
{
    /// <summary>
    /// Starts the fleet viewer in place of a MAUI platform and shows (prints) the page that is up.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new FleetHost();
            Console.WriteLine(host.Run(() => host.CurrentPage.Title));
        }
    }
}
