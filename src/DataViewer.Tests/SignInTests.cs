/*
 * Checks email sign-in, the other sign-in path and the token check on the login page, then the
 * vehicle search and mission list behind it, all through the running host. SignInTests clears the
 * static authenticated flag and goes back to the first page before it fills the entries and reads
 * the error label. VehicleTests searches for vehicles, opens one and works its mission list.
 * OpenVehicle is also used by the other test classes to reach a mission page.
 */
using System.IO.Compression;
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DataViewer.Tests
{
    [TestClass]
    public class SignInTests
    {
        static LoginPage SignedOut()
        {
            // The static flag is cleared before going back to the first page, so each test starts
            // from a login page that has not signed in.
            LoginPage.authenticated = false;
            return (LoginPage)Fleet.BackToStart();
        }

        static string SignIn(LoginPage login, string email, string password)
        {
            Fleet.Host.Run(() =>
            {
                login.FindByName<Entry>("txtUser").Text = email;
                login.FindByName<Entry>("txtPassword").Text = password;
                login.FindByName<Button>("LoginBtn").SendClicked();
            });
            // The label is read in a separate Run right after the click, with no wait in between.
            return Fleet.Find<Label>(login, "errEmailLogin").Text;
        }

        [TestMethod]
        public void SignInWithEmailOpensTheVehiclePageOrShowsWhyNot()
        {
            var login = SignedOut();
            Assert.AreEqual("Login failed: wrong password", SignIn(login, Fleet.Email, "wrong"));
            // A null password gets the message about required fields, and the page stays where it
            // is.
            Assert.AreEqual("Login failed: email, password, applicationGUID and device are required", SignIn(login, Fleet.Email, null));
            Assert.AreSame(login, Fleet.Host.CurrentPage);

            SignIn(login, Fleet.Email, Fleet.Password);
            Assert.IsTrue(Fleet.Host.WaitFor(() => Fleet.Host.CurrentPage is AssetsPage));
        }

        [TestMethod]
        public void SignInWithRalnerenEndsWithTheReason()
        {
            var login = SignedOut();
            Fleet.Host.Run(() => login.FindByName<Button>("RalnerenBtn").SendClicked());
            var error = login.FindByName<Label>("errRalnerenLogin");
            // The wait is given a longer timeout here; it ends once the label holds a reason after
            // the bare prefix.
            Assert.IsTrue(Fleet.Host.WaitFor(() => error.Text?.Length > "Login failed: ".Length, 60000));
            StringAssert.StartsWith(error.Text, "Login failed: ");
            Assert.AreSame(login, Fleet.Host.CurrentPage);
        }

        [TestMethod]
        public async Task VerifyTokenKnowsTheTokensSignInIssued()
        {
            Fleet.SignedIn();
            // auth is static and shared with the page. After a second account signs in and then
            // the first again, the last token issued verifies to that account's GUID.
            var auth = LoginPage.auth;
            Assert.IsTrue(await auth.AuthenticateEmail("jörg.weiß@fleet.example", "Löschzug-7"), auth.LastError);
            Assert.IsTrue(await auth.AuthenticateEmail(Fleet.Email, Fleet.Password));
            var verified = await auth.VerifyToken(auth.LoginData.authToken);
            Assert.AreEqual(auth.LoginData.accountGUID, verified.accountGUID);

            // An unknown token gives null, and LastError holds the server's status.
            Assert.IsNull(await auth.VerifyToken("not-a-token"));
            Assert.AreEqual("Server returned Status Unauthorized", auth.LastError);
        }
    }

    [TestClass]
    public class VehicleTests
    {
        /// <summary>
        /// ItemsSource is read on the host; the result is null while the list has no items source
        /// yet.
        /// </summary>
        static IList<T> Items<T>(ItemsView view) => Fleet.Host.Run(() => (view.ItemsSource as IEnumerable<T>)?.ToList());

        static IList<Vehicle> Search(AssetsPage page, string text)
        {
            var list = Fleet.Find<CollectionView>(page, "cvVehicleResults");
            // The source is cleared first, so the wait below sees the list set by this search and
            // not by the one before.
            Fleet.Host.Run(() => list.ItemsSource = null);
            Fleet.Host.Run(() => Fleet.Find<SearchBar>(page, "sbVehicles").Text = text);
            Assert.IsTrue(Fleet.Host.WaitFor(() => list.ItemsSource != null));
            return Items<Vehicle>(list);
        }

        public static SelectionPage OpenVehicle(string name)
        {
            var page = Fleet.SignedIn();
            var vehicle = Search(page, name).Single();
            // Selecting the vehicle in the list opens its mission page.
            Fleet.Host.Run(() => Fleet.Find<CollectionView>(page, "cvVehicleResults").SelectedItem = vehicle);
            Assert.IsTrue(Fleet.Host.WaitFor(() => Fleet.Host.CurrentPage is SelectionPage));
            return (SelectionPage)Fleet.Host.CurrentPage;
        }

        static IList<Mission> Missions(SelectionPage page) => Items<Mission>(Fleet.Find<CollectionView>(page, "cvMissionResults"));

        [TestMethod]
        public void SearchListsTheMatchingVehicles()
        {
            var page = Fleet.SignedIn();
            // Neither vehicle has this text in its name, yet the search finds both, so it must
            // look at other fields too.
            CollectionAssert.AreEquivalent(new[] { "HLF 20 Nord", "TLF 4000" }, Search(page, "musterSTADT").Select(v => v.VehicleName).ToArray());
            Assert.AreEqual(0, Search(page, "no such vehicle").Count);
        }

        [TestMethod]
        public void OpeningAVehicleListsItsMissionsInTheChosenTimeZone()
        {
            var page = OpenVehicle("HLF 20 Nord");
            Assert.AreEqual("Date Selection - HLF 20 Nord", page.Title);
            // The mission times show in UTC at first; picking Berlin moves the 08:00 start to
            // 09:00, one hour ahead in March.
            Assert.IsTrue(Fleet.Host.WaitFor(() => Missions(page)?.Count == 3));
            Assert.AreEqual("03/02/2026 08:00:00", Missions(page)[0].StartDateString);
            Assert.AreEqual("03/02/2026 08:03:00", Missions(page)[0].EndDateString);

            var zones = Fleet.Find<Picker>(page, "tzpTimeZone");
            Fleet.Host.Run(() => zones.SelectedItem = TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin"));
            Assert.IsTrue(Fleet.Host.WaitFor(() => Missions(page)[0].StartDateString == "03/02/2026 09:00:00"));

            // The mission search for Pump leaves only 1003.
            Fleet.Host.Run(() => Fleet.Find<SearchBar>(page, "sbMission").Text = "Pump");
            Assert.IsTrue(Fleet.Host.WaitFor(() => Missions(page).Count == 1));
            Assert.AreEqual(1003, Missions(page)[0].DataSetId);

            // A mission without a reference is no match for the search; the list follows the zone.
            var all = (List<Mission>)typeof(SelectionPage).GetField("missions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            // The page's full mission list is private, so it is reached by reflection to blank one
            // mission's reference.
            Fleet.Host.Run(() => all[0].Reference = null);
            Fleet.Host.Run(() => zones.SelectedItem = TimeZoneInfo.FindSystemTimeZoneById("Europe/London"));
            // London shows the 14:00 start, and the count stays 1 because the search text still
            // applies after the zone change.
            Assert.IsTrue(Fleet.Host.WaitFor(() => Missions(page)[0].StartDateString == "03/03/2026 14:00:00"));
            Assert.AreEqual(1, Missions(page).Count);
        }

        [TestMethod]
        public void SaveDownloadsTheMissionsRawData()
        {
            var page = OpenVehicle("DLK 23-12");
            Assert.IsTrue(Fleet.Host.WaitFor(() => Missions(page)?.Count == 2));
            var mission = Missions(page)[1];
            // The zip is named by vehicle id and mission start, with dashes in the time where
            // colons would be.
            string file = Path.Combine(Fleet.SaveDir, "490154203237518_2026-03-05T18-00-00.zip");
            Fleet.Host.Run(() =>
            {
                // The row as the platform realises it from the list's item template.
                var row = (Grid)Fleet.Find<CollectionView>(page, "cvMissionResults").ItemTemplate.CreateContent();
                row.BindingContext = mission;
                // The template row's only button is the download, clicked with the row bound to
                // the mission.
                row.Children.OfType<Button>().Single().SendClicked();
            });
            Assert.IsTrue(Fleet.Host.WaitFor(() => File.Exists(file)));
            // The short pause after the file appears gives the writer time to finish before the
            // zip is opened.
            Thread.Sleep(200);
            using var zip = ZipFile.OpenRead(file);
            var samples = new StreamReader(zip.GetEntry("samples.csv").Open()).ReadToEnd();
            // The file holds a sample from 18:00:20 and nothing from 16:00 onward.
            StringAssert.Contains(samples, "2026-03-05T18:00:20");
            Assert.IsFalse(samples.Contains("2026-03-05T16:"));
        }
    }
}
