/*
 * Returns the app to its start and checks that it shows the login page, with its title, background
 * colour and an error label coloured by the RalnerenRed app resource.
 */
using DataViewer.Host;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DataViewer.Tests
{
    [TestClass]
    public class AppTests
    {
        static FleetHost Host => Fleet.Host;

        /// <summary>
        /// This runs once, after every test in the assembly, and stops the server.
        /// </summary>
        [AssemblyCleanup]
        public static void StopServer() => Fleet.StopServer();

        [TestMethod]
        public void StartsToLoginPageWithItsColours()
        {
            var page = Fleet.BackToStart();
            Assert.IsInstanceOfType(page, typeof(LoginPage));
            Assert.AreEqual("Connected Fleet Dataviewer - Login", page.Title);
            Assert.AreEqual(Color.FromArgb("#F6F6F6"), page.BackgroundColor);
            Assert.AreEqual(Application.Current.Resources["RalnerenRed"], page.FindByName<Label>("errEmailLogin").TextColor);
        }
    }
}
