/*
 * Runs the Activation licence client against a local activation Server on loopback, with each
 * check inside a fresh application domain whose configuration file points ActivationServer at that
 * server's port. WithClient writes a temporary config file, creates the domain, builds a Client
 * inside it and hands that Client to the test body, then unloads the domain and deletes the file.
 * Replies are checked in two ways: the server's raw text is matched by prefix, and
 * Activation.Translate of the reply is compared with the program's resource strings, so both the
 * reply texts and the resource names matter.
 */
using System;
using System.IO;
using System.Resources;
using ActionCenter;
using ActivationServerStandIn;
using Xunit;

namespace Tests.ActionCenter
{
    /// <summary>
    /// 001's licence client (Activation) against the activation server stand-in on loopback. The
    /// server address is the program's ActivationServer setting, so each check runs Activation in
    /// an application domain whose configuration names the stand-in's port.
    /// </summary>
    public class ActivationTests
    {
        /// <summary>
        /// Looks up strings by name in the resources of the assembly that holds Activation, so the
        /// expected texts are the same ones the program shows.
        /// </summary>
        private static readonly ResourceManager Texts = new ResourceManager("ActionCenter.Properties.Resources", typeof(Activation).Assembly);

        /// <summary>Runs in the domain configured with the server address.</summary>
        public sealed class Client : MarshalByRefObject
        {
            /// <summary>
            /// Created when the Client is built inside the new domain, so Activation reads that
            /// domain's configuration file and not the test runner's.
            /// </summary>
            private readonly Activation activation = new Activation();
            public string Status() => activation.Status;
            public string Activate(string key) => activation.Activate(key);
            public string OnlineActivate(string code) => activation.OnlineActivate(code);
            public string OnlineDeactivate() => activation.OnlineDeactivate();
            public string LicenseKey() => activation.LicenseKey;
            public string OnlineActivationCode() => activation.OnlineActivationCode;
            public string CheckInternet() => activation.CheckInternet();
        }

        /// <summary>
        /// Generic only so the test body can hand back a result across the call; the tests return
        /// 0.
        /// </summary>
        private static T WithClient<T>(int port, Func<Client, T> use)
        {
            // CodeBase is a file URI and LocalPath turns it into a folder path, so the new domain
            // loads the same assemblies as the test.
            string binDir = Path.GetDirectoryName(new Uri(typeof(Client).Assembly.CodeBase).LocalPath);
            // The GUID gives each call its own file, so repeated or overlapping calls never share
            // a configured address.
            string config = Path.Combine(Path.GetTempPath(), "ActionCenter-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"ActivationServer\" value=\"http://localhost:" + port + "/\" /></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("ActionCenter", null, new AppDomainSetup { ApplicationBase = binDir, ConfigurationFile = config });
            try
            {
                // Client derives from MarshalByRefObject, so this returns a proxy: calls run in
                // the configured domain, and only strings come back.
                Client client = (Client)domain.CreateInstanceAndUnwrap(typeof(Client).Assembly.FullName, typeof(Client).FullName);
                return use(client);
            }
            finally
            {
                // Runs even when an assertion inside use throws, so neither the domain nor the
                // config file is left behind.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        [Fact]
        public void UnactivatedInstallIsRefusedEveryActivation()
        {
            // The port the server actually listens on is read back from server.Port, not taken
            // from the argument.
            using (Server server = Server.Start(0, TimeSpan.FromMinutes(2)))
            {
                WithClient(server.Port, client =>
                {
                    // No key or code is remembered: the server grants this machine no trial.
                    Assert.Equal("Your trial has ended\n", client.Status());

                    string manual = client.Activate("ABCD-EFGH-IJKL-MNOP-QRST");
                    Assert.StartsWith("Sorry, this license key is invalid", manual);
                    Assert.Equal(Texts.GetString("strInvalidLicense"), Activation.Translate(manual));

                    string online = client.OnlineActivate("123456789");
                    Assert.StartsWith("Sorry, this activation code is invalid", online);
                    Assert.Equal(Texts.GetString("strInvalidActivationCode"), Activation.Translate(online));

                    // A blank key or code is not sent: the pages show their blank messages.
                    Assert.Equal(string.Empty, client.Activate("   "));
                    Assert.Equal(string.Empty, client.OnlineActivate(string.Empty));

                    // Nothing was ever activated, so the server has no activation to remove.
                    Assert.StartsWith("Sorry, this activation is unknown", client.OnlineDeactivate());

                    // Nothing refused is remembered.
                    Assert.Equal(string.Empty, client.LicenseKey());
                    Assert.Equal(string.Empty, client.OnlineActivationCode());
                    Assert.Equal("Your trial has ended\n", client.Status());
                    return 0;
                });
            }
        }

        [Fact]
        public void CheckInternetReportsWhetherTheServerAnswers()
        {
            int port;
            // port is kept outside the using block so the second WithClient targets the same
            // address after the server has been disposed.
            using (Server server = Server.Start(0, TimeSpan.FromMinutes(2)))
            {
                port = server.Port;
                WithClient(port, client =>
                {
                    Assert.StartsWith("Connected", client.CheckInternet());
                    return 0;
                });
            }
            // With the server gone the status says so too.
            WithClient(port, client =>
            {
                Assert.Equal(Texts.GetString("strNoInternet"), Activation.Translate(client.CheckInternet()));
                // Status also reports the failed connection, in its own resource text.
                Assert.Equal(Texts.GetString("strInternetConnectionFailed"), Activation.Translate(client.Status()));
                return 0;
            });
        }
    }
}
