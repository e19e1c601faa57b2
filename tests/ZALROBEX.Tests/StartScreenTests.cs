/*
 * Drives the device screens through first start, set-up, log-in, SSO sign-in, site choice, the
 * home menu, shift templates, About, Help and log-out, against the server from the base class. The
 * helpers build on one another: FirstStart writes the assets and starts a host, SetUpAs enters the
 * admin account, and LogInAs continues from the saved set-up to the site list. Each helper returns
 * the screen text of its last step. State carries between steps through the static Global.AppState
 * and ServiceSettings. The constructor and Dispose add the help path and clean up the asset
 * directory around the base class's own set-up and clean-up.
 */
using System;
using System.Data;
using System.IO;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Set-up, log-in, site choice, home, shift template, about, help and log-out as the user
    /// drives them in the device, against the back office's stand-in.
    /// </summary>
    public class StartScreenTests : DeviceTestBase, IDisposable
    {
        public StartScreenTests()
        {
            // The path is inside the test folder, so the base class deletes the help pages with
            // that folder.
            Global.HelpPath = Path.Combine(folder, "Help");
            // As App.Init does: the log-in screens have the next sync check that a new database
            // holds the app's version.
            ZALROBEX.Core.DL.DBConnect.Version = Global.AppState.ZalroBexVersion;
        }

        /// <summary>
        /// The phone's first start, with the app's assets naming this test's admin service.
        /// </summary>
        string FirstStart(string adminServiceUrl)
        {
            // Builds the assets the app reads at first start: version.txt is copied from the
            // Assets folder that sits next to the resource directory, and App.config names the
            // given admin URL under D3WebServiceUrl. The two taps after the start leave the screen
            // where the admin name and password are typed.
            string assets = Path.Combine(folder, "Assets");
            Directory.CreateDirectory(assets);
            File.Copy(Path.Combine(Path.GetDirectoryName(Android.App.Platform.ResourceDirectory), "Assets", "version.txt"), Path.Combine(assets, "version.txt"));
            File.WriteAllText(Path.Combine(assets, "App.config"),
                "<configuration><appSettings><add key=\"D3WebServiceUrl\" value=\"" + adminServiceUrl + "\" /></appSettings></configuration>");
            // Replaces the shared host, so later sends go to this new start.
            host = NewHost(folder, assets);
            host.Start();
            host.Send("tap nextButton");
            return host.Send("tap nextButton");
        }

        /// <summary>
        /// A null URL falls back to the server's admin service. The result is the step 3 screen on
        /// success, or step 2 with a message on failure.
        /// </summary>
        string SetUpAs(string adminUser, string password, string adminServiceUrl = null)
        {
            FirstStart(adminServiceUrl ?? server.AdminServiceUrl);
            host.Send("type userText " + adminUser);
            host.Send("type passwordText " + password);
            return host.Send("tap nextButton");
        }

        /// <summary>
        /// From step 3, nextButton opens FLogin. The returned screen is the site list on success,
        /// or FLogin with a warning.
        /// </summary>
        string LogInAs(string userName, string password)
        {
            SetUpAs("admin@sample.test", "admin123");
            host.Send("tap nextButton");
            host.Send("type userText " + userName);
            host.Send("type passwordText " + password);
            return host.Send("tap okButton");
        }

        [Fact]
        public void SetUpSavesTheDataServiceAndOpensLogIn()
        {
            string step3 = SetUpAs("admin@sample.test", "admin123");
            Assert.Contains("urlText: [\"" + server.DataServiceUrl + "\"]", step3);
            Assert.StartsWith("== FLogin", host.Send("tap nextButton"));
            Assert.Equal(server.DataServiceUrl, ServiceSettings.DataServiceUrl);
        }

        [Fact]
        public void AdminPasswordWithoutAnAdminNameIsRefused()
        {
            string screen = SetUpAs("\"\"", "admin123", "http://127.0.0.1:1/admin");
            Assert.StartsWith("== FSetup_Step2", screen);
            Assert.Contains("Invalid administrator user name or password.", screen);
        }

        [Fact]
        public void WrongAdminAccountIsRefusedByTheAdminService()
        {
            string screen = SetUpAs("admin@sample.test", "admin124");
            Assert.StartsWith("== FSetup_Step2", screen);
            Assert.Contains("Invalid administrator user name or password.", screen);
        }

        [Fact]
        public void UnreachableAdminServiceShowsTheAppsMessage()
        {
            string screen = SetUpAs("admin@sample.test", "admin123", "http://127.0.0.1:1/admin");
            Assert.StartsWith("== FSetup_Step2", screen);
            Assert.Contains("Cannot connect to the admin service.", screen);
        }

        [Fact]
        public void UnreachableDataServiceIsRefusedAtTheLastStep()
        {
            SetUpAs("admin@sample.test", "admin123");
            // A data service URL that nothing answers keeps the user on step 3.
            host.Send("type urlText http://127.0.0.1:1/Mws/ws.asmx");
            string screen = host.Send("tap nextButton");
            Assert.StartsWith("== FSetup_Step3", screen);
            Assert.Contains("Cannot connect to the web service.", screen);
        }

        [Fact]
        public void LogInListsTheUsersSitesAndTheLicenceCheckRefusesTheChoice()
        {
            string sites = LogInAs("officer1", "pass1");
            Assert.Contains("siteList: {*0=\"Harbour Gate\", 1=\"North Warehouse\"}", sites);
            // Index 1 is North Warehouse, site 2. The choice is saved to SiteId even though the
            // licence check refuses it, and no LoginId is set; that is why ServerTestBase.LogIn
            // takes the login id itself.
            host.Send("pick siteList 1");
            string screen = host.Send("tap nextButton");
            Assert.StartsWith("== FSetup_Site", screen);
            Assert.Contains("There is no licence for this user and device.", screen);
            Assert.Equal(2, Global.AppState.SiteId);
            Assert.True(string.IsNullOrEmpty(Global.AppState.LoginId));
        }

        [Fact]
        public void WrongPasswordShowsTheAppsWarning()
        {
            string screen = LogInAs("officer1", "pass2");
            Assert.StartsWith("== FLogin", screen);
            Assert.Contains("Invalid user name or password.", screen);
        }

        [Fact]
        public void SetUpRunAgainOpensLogInOverTheSavedPassword()
        {
            OpenHome();
            // Starts step 3 straight away, after a log-in has already saved a password.
            host.Start(typeof(ZALROBEX.Screens.Setup.FSetup_Step3));
            host.Send("type urlText " + server.DataServiceUrl);
            string screen = host.Send("tap nextButton");
            Assert.StartsWith("== FLogin", screen);
            Assert.DoesNotContain("crash", screen);
        }

        [Fact]
        public void RestartAfterALogInGoesStraightToLogIn()
        {
            // Clearing AppState makes each start build its own. The second host gets no assets
            // folder, so reaching FLogin shows that the set-up saved in the data folder is read
            // back.
            Global.AppState = null;
            FirstStart(server.AdminServiceUrl);
            OpenHome();
            Global.AppState = null;
            host = NewHost(folder);
            Assert.StartsWith("== FLogin", host.Start());
        }

        string SignInThroughSso(string password)
        {
            SetUpAs("admin@sso.test", "sso123");
            // With the SSO admin account, step 3 leads to SignInActivity instead of FLogin.
            Assert.StartsWith("== SignInActivity", host.Send("tap nextButton"));
            host.Send("type userName officer1");
            host.Send("type password " + password);
            return host.Send("tap signIn");
        }

        [Fact]
        public void SsoSignInWithAnOfficersAccountOpensTheirSites()
        {
            string screen = SignInThroughSso("pass1");
            Assert.StartsWith("== FSetup_Site", screen);
            Assert.Contains("siteList: {*0=\"Harbour Gate\", 1=\"North Warehouse\"}", screen);
            Assert.Equal("officer1", Global.AppState.UserName);
        }

        [Fact]
        public void SsoSignInWithAWrongPasswordShowsTheAppsMessage()
        {
            string screen = SignInThroughSso("wrong");
            Assert.Contains("You didn't completed the authentication process", screen);
            Assert.DoesNotContain("FSetup_Site", screen);
        }

        [Fact]
        public void HomeMenuFollowsTheSiteSettingsAndEachEntryOpens()
        {
            // The indexes depend on the site. At site 2, About, Help and Log Out are entries 8 to
            // 10, while the tests below use 7 to 9 at the default site. Each pick goes to the
            // screen the previous pick opened, so every entry's screen must still offer nav. The
            // star shows that entry i is selected.
            Assert.Contains("nav: {*0=Roster, 1=Guard Tour, 2=Incident Reports, 3=Dispatch, 4=Asset, 5=Post Orders, 6=Entity Search, 7=Checkpoints, 8=About, 9=Help, 10=Log Out}", OpenHome(siteId: 2));
            for (int i = 1; i <= 10; i++)
            {
                string screen = host.Send("pick nav " + i);
                Assert.DoesNotContain("crash:", screen);
                Assert.Contains("*" + i + "=", screen);
            }
        }

        [Fact]
        public void ShiftTemplateChosenReplacesTheOfficersPosts()
        {
            OpenHome();
            DataSet templates;
            // The templates are fetched through AuthService and passed to the screen as a
            // serialized DataSet, as the ShiftTemplate extra.
            using (ServiceProvider sp = new ServiceProvider())
                new AuthService(sp).GetShiftTemplates(context, out templates);
            Android.Content.Intent intent = new Android.Content.Intent();
            intent.PutExtra("ShiftTemplate", DataHelper.SerializeDataSet(templates));
            Assert.Contains("[1] \"Night patrol\"", host.Start(typeof(ZALROBEX.Screens.Home.FShiftTemplate), intent));
            // "Night*" finds no row even though "Night patrol" exists, so the search does not
            // treat * as a wildcard.
            Assert.Contains("templateList: (0 rows)", host.Send("type searchText Night*"));
            host.Send("type searchText \"\"");
            host.Send("pick templateList 1");
            // Harbour Gate asks for the template's name as confirmation.
            host.Send("type shiftTemplateEditText Night");
            Assert.StartsWith("== FShiftTemplate_Confirm", host.Send("tap saveButton"));
            host.Send("tap positive");
            host.Send("type shiftTemplateEditText night patrol");
            Assert.StartsWith("== FHome", host.Send("tap saveButton"));
            Assert.Equal("19:00:00", server.Store.Scalar("SELECT Start_Time FROM Post WHERE User_ID = 11 AND Assignment_ID = 301"));
        }

        [Fact]
        public void AboutShowsTheAppAndDeviceValues()
        {
            OpenHome();
            string screen = host.Send("pick nav 7");
            Assert.Contains("\"Device Model\" | \"Stand-in Device\"", screen);
            Assert.Contains("\"User Name\" | \"officer1\"", screen);
            Assert.Contains("\"Version\" | \"" + Global.AppState.ZalroBexVersion + "\"", screen);
            // The MAC address must be six lower-case hex pairs separated by colons, and the IP
            // address four dotted numbers.
            Assert.Matches("\"MAC Address\" \\| \"([0-9a-f]{2}:){5}[0-9a-f]{2}\"", screen);
            Assert.Matches("\"IP Address\" \\| \"\\d+\\.\\d+\\.\\d+\\.\\d+\"", screen);
        }

        [Fact]
        public void HelpShowsTheDownloadedPagesAndSendsFeedback()
        {
            OpenHome();
            // The help pages are the ones downloaded under the help path set in the constructor.
            // The feedback sent with menu_002 lands in the Feedback table under the user's name.
            Assert.Contains("Help/oxygen/index.html) ZALROBEX help", host.Send("pick nav 8"));
            host.Send("tap feedbackButton");
            host.Send("type detail_024_editText The gate tablet is slow");
            Assert.StartsWith("== FHome", host.Send("tap menu_002"));
            Assert.Equal("officer1", server.Store.Scalar("SELECT Upload_User FROM Feedback WHERE Description = 'The gate tablet is slow'"));
        }

        [Fact]
        public void HelpButtonOpensTheScreensHelpPage()
        {
            OpenHome();
            host.Send("pick nav 6");
            Assert.Contains("Help/oxygen/Checkpoints.html) Checkpoints", host.Send("tap helpMenuItem"));
        }

        [Fact]
        public void LogOutTellsTheServerAndReturnsToLogIn()
        {
            OpenHome();
            // As after the sync that brings the IR configuration: the log-out's sync is then whole.
            Global.AppState.NeedInitIR = false;
            // Entry 9 is Log Out at the default site. The log-out writes a LogoutTime for user 11,
            // and the login screen comes back with the user name field empty.
            host.Send("pick nav 9");
            string screen = host.Send("tap action_logout");
            Assert.StartsWith("== FLogin", screen);
            Assert.Contains("userText: [(User name)]", screen);
            Assert.NotNull(server.Store.Scalar("SELECT LogoutTime FROM Login WHERE User_ID = 11"));
        }

        [Fact]
        public void RememberedUserIsFilledInAtTheNextLogIn()
        {
            OpenHome();
            Global.AppState.NeedInitIR = false;
            host.Send("pick nav 9");
            // The remember-user switch is set before logging out, so the next log-in screen shows
            // officer1.
            host.Send("tap pref_logout_remember_user");
            Assert.Contains("userText: [\"officer1\"]", host.Send("tap action_logout"));
        }

        [Fact]
        public void MoreOpensTheLogOutOfHome()
        {
            OpenHome();
            host.Start(typeof(ZALROBEX.Screens.FMore));
            Assert.Contains("menu: [action_logout] Log Out", host.Send("pick contentView 0"));
        }

        /// <summary>
        /// The class lists IDisposable again, so this explicit method is what an IDisposable call
        /// reaches. It clears the asset directory and then runs the inherited Dispose, which
        /// removes the folder.
        /// </summary>
        void IDisposable.Dispose()
        {
            Android.App.Platform.AssetDirectory = null;
            Dispose();
        }
    }
}
