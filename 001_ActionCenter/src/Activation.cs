using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace ActionCenter
{
    /// <summary>
    /// The program's licence client. The licence state of this machine (trial, licence key, online
    /// activation) is kept by the activation server, whose address is the ActivationServer setting
    /// of the program's configuration; the licence key and online activation code accepted for this
    /// machine are remembered under HKCU. Every answer is one English status line ending in "\n"
    /// (the pages test its prefix: "Thank", "Deactivated", "Connected", "Sorry, ..."); Translate
    /// turns it into the user's text through the resources.
    /// </summary>
    public class Activation
    {
        private const string StateKey = @"Software\TORMENEX Technologies\easyPDF 8\ActionCenter";
        private const string NoInternet = "Sorry, no Internet connection\n";
        private const string ConnectionFailed = "Sorry, the connection to the activation server failed\n";

        private readonly string server;
        private string proxy = string.Empty;
        private string proxyUser = string.Empty;
        private string proxyPassword = string.Empty;

        public Activation()
        {
            server = ConfigurationManager.AppSettings["ActivationServer"] ?? string.Empty;
            if (server.Length > 0 && !server.EndsWith("/"))
                server += "/";
        }

        /// <summary>Identifies this machine to the server: a hash of the machine name, in five groups.</summary>
        public string MachineID
        {
            get
            {
                using (SHA1 sha = SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant()));
                    StringBuilder id = new StringBuilder();
                    for (int i = 0; i < 10; i++)
                    {
                        if (i > 0 && i % 2 == 0)
                            id.Append('-');
                        id.Append(hash[i].ToString("X2"));
                    }
                    return id.ToString();
                }
            }
        }

        public string LicenseKey
        {
            get { return Load("LicenseKey"); }
        }

        public string OnlineActivationCode
        {
            get { return Load("OnlineActivationCode"); }
        }

        public string Proxy
        {
            get { return proxy; }
        }

        public string ProxyUser
        {
            get { return proxyUser; }
        }

        public string ProxyPassword
        {
            get { return proxyPassword; }
        }

        /// <summary>The server's status line for this machine and its remembered key or code.</summary>
        public string Status
        {
            get { return Ask("status", "machine", MachineID, "key", LicenseKey, "code", OnlineActivationCode); }
        }

        /// <summary>Activates with a licence key (also a trial extension key). A blank key gives an
        /// empty result, which the pages show as the blank-key message.</summary>
        public string Activate(string licenseKey)
        {
            licenseKey = (licenseKey ?? string.Empty).Trim();
            if (licenseKey.Length == 0)
                return string.Empty;
            string result = Ask("activate", "machine", MachineID, "key", licenseKey);
            if (result.StartsWith("Thank"))
            {
                Save("LicenseKey", licenseKey);
                Save("OnlineActivationCode", string.Empty);
            }
            return result;
        }

        /// <summary>Activates with an online activation code. On success the server's second line is
        /// the licence key it issued for the code. A blank code gives an empty result.</summary>
        public string OnlineActivate(string onlineActivationCode)
        {
            onlineActivationCode = (onlineActivationCode ?? string.Empty).Trim();
            if (onlineActivationCode.Length == 0)
                return string.Empty;
            string result = Ask("onlineactivate", "machine", MachineID, "code", onlineActivationCode);
            if (result.StartsWith("Thank"))
            {
                string[] lines = result.Split('\n');
                Save("LicenseKey", lines.Length > 1 ? lines[1].Trim() : string.Empty);
                Save("OnlineActivationCode", onlineActivationCode);
            }
            return result;
        }

        /// <summary>Returns the online activation to the server and forgets it once it is taken back.</summary>
        public string OnlineDeactivate()
        {
            string result = Ask("onlinedeactivate", "machine", MachineID, "code", OnlineActivationCode);
            if (result.StartsWith("Deactivated"))
            {
                Save("LicenseKey", string.Empty);
                Save("OnlineActivationCode", string.Empty);
            }
            return result;
        }

        /// <summary>A manual activation is forgotten on this machine only.</summary>
        public string Deactivate()
        {
            Save("LicenseKey", string.Empty);
            Save("OnlineActivationCode", string.Empty);
            return "Deactivated\n";
        }

        /// <summary>The proxy the server is reached through from now on; an empty proxy means none.</summary>
        public void SetProxy(string a_proxy, string a_user, string a_password)
        {
            proxy = a_proxy ?? string.Empty;
            proxyUser = a_user ?? string.Empty;
            proxyPassword = a_password ?? string.Empty;
        }

        /// <summary>"Connected" when the activation server answers, else the no-connection status.</summary>
        public string CheckInternet()
        {
            string result = Ask("ping");
            return result.StartsWith("Connected") ? result : NoInternet;
        }

        /// <summary>
        /// The user's text for a status line: a known status becomes its resource text, an empty one
        /// the unknown-error text, and any other text (such as the pages' blank-key messages) is
        /// shown as it is.
        /// </summary>
        public static string Translate(string status)
        {
            status = (status ?? string.Empty).TrimEnd('\r', '\n');
            if (status.Length == 0)
                return Properties.Resources.strActivationUnknownError;
            if (status.StartsWith("Thank"))
                return Properties.Resources.strThanksForActivating;
            if (status.StartsWith("Deactivated"))
                return Properties.Resources.strDeactivated;
            if (status.StartsWith("Sorry, this license key has expired"))
                return Properties.Resources.strLicenseExpired;
            if (status.StartsWith("Sorry, your installation is corrupt"))
                return Properties.Resources.strInvalidInstallation;
            if (status.StartsWith("Sorry, this license key is invalid"))
                return Properties.Resources.strInvalidLicense;
            if (status.StartsWith("Sorry, this license key is already activated"))
                return Properties.Resources.strAlreadyActivated;
            if (status.StartsWith("Sorry, this license key has no activations left"))
                return Properties.Resources.strNoRemainingActivations;
            if (status.StartsWith("Sorry, this activation code is invalid"))
                return Properties.Resources.strInvalidActivationCode;
            if (status.StartsWith("Sorry, this activation is unknown"))
                return Properties.Resources.strUnknownActivation;
            if (status.StartsWith(NoInternet.TrimEnd('\n')))
                return Properties.Resources.strNoInternet;
            if (status.StartsWith(ConnectionFailed.TrimEnd('\n')))
                return Properties.Resources.strInternetConnectionFailed;
            if (status.StartsWith("Your trial has ended"))
                return Properties.Resources.strTrialEnded;
            Match match = Regex.Match(status, @"^(\d+) days? left in your trial");
            if (match.Success)
                return string.Format(match.Groups[1].Value == "1" ? Properties.Resources.strTrialDaysLeftSingular : Properties.Resources.strTrialDaysLeftPlural, match.Groups[1].Value);
            match = Regex.Match(status, @"^License expires on (.+)$");
            if (match.Success)
                return string.Format(Properties.Resources.strLicenseExpiresOn, match.Groups[1].Value);
            match = Regex.Match(status, @"^Current credits: (\d+)");
            if (match.Success)
                return string.Format(Properties.Resources.strCurrentCredits, match.Groups[1].Value);
            return status;
        }

        /// <summary>One GET request to the server, the arguments given as name, value pairs.</summary>
        private string Ask(string request, params string[] arguments)
        {
            if (server.Length == 0)
                return NoInternet;
            StringBuilder url = new StringBuilder(server).Append(request);
            for (int i = 0; i + 1 < arguments.Length; i += 2)
                url.Append(i == 0 ? '?' : '&').Append(arguments[i]).Append('=').Append(Uri.EscapeDataString(arguments[i + 1]));
            try
            {
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create(url.ToString());
                web.Timeout = 15000;
                web.KeepAlive = false;
                if (proxy.Length > 0)
                {
                    WebProxy webProxy = new WebProxy(proxy);
                    if (proxyUser.Length > 0)
                        webProxy.Credentials = new NetworkCredential(proxyUser, proxyPassword);
                    web.Proxy = webProxy;
                }
                else
                    web.Proxy = null;
                using (WebResponse response = web.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (WebException)
            {
                return ConnectionFailed;
            }
            catch (UriFormatException)
            {
                return ConnectionFailed;
            }
        }

        private static string Load(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StateKey))
                return key == null ? string.Empty : (key.GetValue(name) as string ?? string.Empty);
        }

        private static void Save(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StateKey))
                key.SetValue(name, value);
        }
    }
}
