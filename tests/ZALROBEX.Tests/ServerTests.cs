using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BackOffice;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;

// The core keeps its state in statics (Global, ServiceSettings), so test classes must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The back office's stand-in, started on a free port with the sample data, and a fresh data
    /// folder for the core, set up the way the app sets its paths.
    /// </summary>
    public abstract class ServerTestBase : IDisposable
    {
        protected readonly Server server = new Server();
        protected readonly TestContext context = new TestContext();
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "zalrobex-tests-" + Guid.NewGuid().ToString("N"));

        protected ServerTestBase()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server.Start(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData"));

            Directory.CreateDirectory(folder);
            Global.UserDataPath = folder;
            Global.UserDatabaseFile = Path.Combine(folder, Constants.UserDatabaseName);
            Global.SystemDatabaseFile = Path.Combine(folder, Constants.SystemDatabaseName);
            Global.PostOrderPath = Path.Combine(folder, "PostOrder");
            Global.AppState = new AppState();
            Global.AppState.ZalroBexVersion = "12.7.246.0";
            Global.g_InitialInfo = null;
        }

        public void Dispose()
        {
            server.Stop();
            Global.g_InitialInfo = null;
            try { Directory.Delete(folder, true); } catch { }
        }

        protected bool SetUp(string password)
        {
            return AdminManager.GetWebServiceUrl(context, server.AdminServiceUrl, "admin@sample.test", CUtils.EncryptTripleDES(password));
        }

        /// <summary>
        /// Logs in and chooses the site as FLogin and FSetup_Site do. The sign-in stops at the
        /// licence check, which the stand-in refuses; the state it has built by then (user, server
        /// version, password, initial info of the site) is what the jobs behind it use.
        /// </summary>
        protected void LogIn(string userName, string password, string siteName)
        {
            DataSet shiftTemplates;
            SetUp("admin123");
            CPManager.ScopeLocationUpdated = false;
            EntityManager.EntityDataUpdated = false;
            AuthManager.AuthenticateUser(context, userName, password, out shiftTemplates);
            foreach (DataRowView site in SiteManager.GetSites(context))
            {
                if (site["Name"].ToString() == siteName)
                    SiteManager.UpdateSite(context, site);
            }
            AuthManager.AuthenticateUser(context, userName, password, out shiftTemplates);
            context.Errors.Clear();
        }
    }

    /// <summary>
    /// Set-up, log-in and site choice through the core's own managers.
    /// </summary>
    public class ServerTests : ServerTestBase
    {

        [Fact]
        public void AdminAccountGetsTheDataServiceSettings()
        {
            Assert.True(SetUp("admin123"));
            Assert.Equal(server.DataServiceUrl, ServiceSettings.DataServiceUrl);
            Assert.Equal("D3MAppSetup", ServiceSettings.AppUserName);
            Assert.Equal("app-key-android", ServiceSettings.AndroidPass);
        }

        [Fact]
        public void WrongAdminAccountGetsNothing()
        {
            Assert.False(SetUp("admin124"));
        }

        [Fact]
        public void UserLogsInWithTheRightPasswordOnly()
        {
            DataSet shiftTemplates;
            SetUp("admin123");
            Assert.True(AuthManager.AuthenticateUser(context, "officer1", "pass1", out shiftTemplates));
            Assert.Equal(11, Global.AppState.UserId);
            Assert.False(AuthManager.AuthenticateUser(context, "officer1", "pass2", out shiftTemplates));
        }

        [Fact]
        public void SiteListHoldsTheUsersSitesOnly()
        {
            DataSet shiftTemplates;
            SetUp("admin123");
            Assert.True(AuthManager.AuthenticateUser(context, "officer2", "pass2", out shiftTemplates));
            DataView sites = SiteManager.GetSites(context);
            Assert.Single(sites);
            Assert.Equal("Harbour Gate", sites[0]["Name"]);
        }

        [Fact]
        public void SiteLogInReadsTheInitialInfoAndTheLicenceIsRefused()
        {
            DataSet shiftTemplates;
            SetUp("admin123");
            Global.AppState.SiteId = 2;
            Assert.False(AuthManager.AuthenticateUser(context, "officer1", "pass1", out shiftTemplates));
            Assert.Equal("Olive", Global.g_InitialInfo.TUser.Rows[0]["First_Name"]);
            Assert.Equal("1", Global.g_InitialInfo.DSettings["EnableRosterOnOff"]);
            Assert.True(AuthManager.LicenseCheckAvailable());
            Assert.Contains("AuthService.CheckLicense: Licence refused", context.Errors);
        }
    }
}
