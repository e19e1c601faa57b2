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
    /// Starts the back office's stand-in on a free port with the sample data, for the core's
    /// own managers on a fresh data folder.
    /// </summary>
    public abstract class ServerTestBase : IDisposable
    {
        internal readonly Server server = new Server();
        internal readonly TestContext context = new TestContext();
        internal readonly string folder = Path.Combine(Path.GetTempPath(), "zalrobex-tests-" + Guid.NewGuid().ToString("N"));

        protected ServerTestBase()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server.Start(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData"));

            Directory.CreateDirectory(folder);
            Global.UserDataPath = folder;
            Android.App.Platform.DataDirectory = folder;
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

        internal bool SetUp(string password)
        {
            return AdminManager.GetWebServiceUrl(context, server.AdminServiceUrl, "admin@sample.test", CUtils.EncryptTripleDES(password));
        }

        /// <summary>
        /// Signs in to the site and leaves the state a licensed log-in leaves: the licence check
        /// refuses, so the log-in's last step (the login id) is taken here.
        /// </summary>
        internal void LogIn(string userName, string password, int siteId)
        {
            DataSet shiftTemplates;
            SetUp("admin123");
            CPManager.ScopeLocationUpdated = false;
            EntityManager.EntityDataUpdated = false;
            Global.AppState.SiteId = siteId;
            Assert.False(AuthManager.AuthenticateUser(context, userName, password, out shiftTemplates));
            Global.AppState.LoginId = Global.g_InitialInfo.TVersion.Rows[0]["LoginID"].ToString();
            context.Errors.Clear();
        }
    }

    /// <summary>
    /// Set-up, log-in and site choice through the core's own managers against the back office's
    /// stand-in.
    /// </summary>
    public class ServerTests : ServerTestBase
    {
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
