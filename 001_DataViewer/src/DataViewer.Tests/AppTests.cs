using DataViewer.Host;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DataViewer.Tests
{
    [TestClass]
    public class AppTests
    {
        /// <summary>
        /// One app a test run, started as the program starts it.
        /// </summary>
        static FleetHost host;
        public static FleetHost Host => host ??= new FleetHost();

        [TestMethod]
        public void StartsToLoginPageWithItsColours()
        {
            var page = Host.Run(() => Host.CurrentPage);
            Assert.IsInstanceOfType(page, typeof(LoginPage));
            Assert.AreEqual("Connected Fleet Dataviewer - Login", page.Title);
            Assert.AreEqual(Color.FromArgb("#F6F6F6"), page.BackgroundColor);
            Assert.AreEqual(Application.Current.Resources["RalnerenRed"], page.FindByName<Label>("errEmailLogin").TextColor);
        }
    }
}
