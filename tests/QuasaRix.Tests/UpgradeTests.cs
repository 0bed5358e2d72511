using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace QuasaRix.Tests
{
    /// <summary>
    /// The update check against an update server of the test's own, served like the stand-in.
    /// </summary>
    public class UpgradeTests : IDisposable
    {
        const string skipKey = @"Software\QuasaRix HD\UpgradeSkipVersion";
        const string laterKey = @"Software\QuasaRix HD\UpgradeLaterRemind";

        readonly Workplace place = new Workplace();
        readonly string served;
        readonly string url;
        readonly Process server;
        /// <summary>
        /// The contents are non-uniform, so a truncated or reordered download fails the byte
        /// comparison; for example, byte 37 is 259 mod 256 = 3.
        /// </summary>
        readonly byte[] installer = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();

        public UpgradeTests()
        {
            served = Path.Combine(place.folder, "server");
            Directory.CreateDirectory(served);
            // Binding to port 0 lets the system pick a free loopback port; the listener is stopped
            // right away so the Python server can bind that same port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            url = "http://127.0.0.1:" + port;
            server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + served) { UseShellExecute = false, RedirectStandardError = true });
            // The list holds a single entry, which points at the info file that Offer writes.
            File.WriteAllText(Path.Combine(served, "serverlist.txt"), url + "/upgradeinfo.txt\n");
            File.WriteAllText(Path.Combine(served, "releasenotes.txt"), "Faster and smaller.");
            File.WriteAllBytes(Path.Combine(served, "setup.exe"), installer);
            // The server starts asynchronously, so this waits until the list file is actually
            // served before any check runs.
            UI.Pump(() =>
            {
                try
                {
                    return new WebClient().DownloadString(url + "/serverlist.txt").Length > 0;
                }
                catch (WebException)
                {
                    return false;
                }
            }, 10);
            place.PointUpgradeAt(url + "/serverlist.txt");
            // Clears any skipped or postponed version that an earlier test left in the registry,
            // so the start-up check offers again.
            Registry.CurrentUser.CreateSubKey(skipKey).SetValue("", "");
            Registry.CurrentUser.CreateSubKey(laterKey).SetValue("", "0");
        }

        public void Dispose()
        {
            server.Kill();
            place.Dispose();
        }

        void Offer(string version, string type = "normal", string language = "en")
        {
            // Each call rewrites the info file, so later checks see only the latest offer.
            File.WriteAllText(Path.Combine(served, "upgradeinfo.txt"), "VERSION=" + version + "\nTYPE=" + type + "\nLANGUAGE=" + language
                + "\nINSTALLERURL=" + url + "/setup.exe\nRELEASENOTEURL=" + url + "/releasenotes.txt\n");
        }

        /// <summary>
        /// Opens the window (its automatic check runs a second after) and returns what that check
        /// showed.
        /// </summary>
        MainForm Open(out string[] shownAtStart)
        {
            MainForm form = null;
            shownAtStart = UI.AnswerDialogs(() =>
            {
                form = place.Open();
                // The automatic check fires about a second after opening, so this waits long
                // enough for its dialog to be answered.
                UI.Wait(3);
            }, DialogResult.Cancel).ToArray();
            return form;
        }

        static string[] CheckForUpdate(MainForm form, Func<Form, bool> respond = null, Func<bool> until = null)
        {
            return UI.AnswerDialogs(() =>
            {
                UI.Click(form, "checkUpdateStripMenuItem_Click");
                UI.Wait(1);
                // By default this waits until every window other than the main form is hidden.
                UI.Pump(until ?? (() => Application.OpenForms.Cast<Form>().All(f => f is MainForm || !f.Visible)), 30);
            }, DialogResult.Cancel, respond).ToArray();
        }

        static Func<Form, bool> Press(string button)
        {
            return dialog =>
            {
                Button pressed = dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                if (pressed != null)
                {
                    pressed.PerformClick();
                }
                // Reports true for a DownloadScreen even when it has no such button, and otherwise
                // only when the button was found and pressed.
                return dialog is DownloadScreen || pressed != null;
            };
        }

        [Fact]
        public void ManualCheckSaysTheVersionIsTheLatestWhenTheServerHasNoNewerOne()
        {
            Offer("16.1.0.1");
            string[] shown;
            MainForm form = Open(out shown);
            Assert.Empty(shown);
            Assert.Contains("You have the latest version.", Assert.Single(CheckForUpdate(form)));
        }

        [Fact]
        public void UpdateDownloadsTheWholeInstallerButRunsNoUnsignedOne()
        {
            Offer("16.2.0.0");
            string[] shownAtStart;
            MainForm form = Open(out shownAtStart);
            Assert.Contains("QuasaRix HD 16.2.0.0 is available. Faster and smaller.", Assert.Single(shownAtStart));

            // A second condition is needed because the download screen hides itself rather than
            // closing; this waits until it is hidden and no other dialog is visible, or until the
            // form is gone.
            string[] shown = CheckForUpdate(form, Press("Update"), () => form.IsDisposed || UI.Get<DownloadScreen>(form, "downloadScreen") != null
                && !UI.Get<DownloadScreen>(form, "downloadScreen").Visible && Application.OpenForms.Cast<Form>().All(f => f is MainForm || !f.Visible));
            Assert.StartsWith("New version: QuasaRix HD 16.2.0.0 is available.", shown[0]);
            DownloadScreen download = UI.Get<DownloadScreen>(form, "downloadScreen");
            Assert.Equal("Downloading update", download.Text);
            Assert.Equal("100%", UI.Get<Label>(download, "labelPercent").Text);
            Assert.Equal(installer, File.ReadAllBytes("C:/temp/QuasaRixHD_Upgrade_Setup.exe"));
            // The installer carries no signature of the program's publisher, so it is not run.
            Assert.Contains("The update could not be downloaded.", shown.Last());
            Assert.False(form.IsDisposed);
        }

        [Fact]
        public void CancelJustClosesTheDialog()
        {
            Offer("16.2.0.0");
            string[] shown;
            MainForm form = Open(out shown);
            Assert.Single(CheckForUpdate(form, Press("Cancel")));
            Assert.False(form.IsDisposed);
            Assert.False(UI.Get<NewVersionInfo>(form, "newVersionInfoDlg").Visible);
        }

        [Fact]
        public void SkippedOrPostponedVersionIsNotOfferedAgainAtStart()
        {
            Offer("16.2.0.0");
            string[] shown;
            MainForm form = Open(out shown);
            CheckForUpdate(form, Press("Skip this version"));
            Assert.Equal("16.2.0.0", Registry.CurrentUser.OpenSubKey(skipKey).GetValue(""));
            form = Open(out shown);
            Assert.Empty(shown);

            Offer("16.3.0.0");
            CheckForUpdate(form, Press("Remind me later"));
            // The postponed value begins with the version, followed by a semicolon and further
            // data.
            Assert.StartsWith("16.3.0.0;", (string)Registry.CurrentUser.OpenSubKey(laterKey).GetValue(""));
            Open(out shown);
            Assert.Empty(shown);
        }

        [Fact]
        public void CancellingAForcedUpgradeClosesTheProgram()
        {
            Offer("16.2.0.0", "force");
            string[] shown;
            MainForm form = Open(out shown);
            Assert.Contains("can no longer be used", Assert.Single(shown));
            // Cancelling the forced offer should make the form dispose itself.
            UI.Pump(() => form.IsDisposed);
        }

        [Fact]
        public void ServerThatCannotBeReachedIsReportedOnlyWhenAskedFor()
        {
            // Nothing is expected to listen on this port, so the connection fails.
            place.PointUpgradeAt("http://127.0.0.1:1/serverlist.txt");
            string[] shown;
            MainForm form = Open(out shown);
            Assert.Empty(shown);
            Assert.Contains("Could not connect to the update server.", Assert.Single(CheckForUpdate(form)));
            place.PointUpgradeAt("");
            Assert.StartsWith("Update server: Could not connect", Assert.Single(CheckForUpdate(form)));
        }

        [Fact]
        public void InfoInAnotherLanguageThanTheProgramsIsNotOffered()
        {
            Offer("16.2.0.0", "normal", "cn");
            string[] shown;
            MainForm form = Open(out shown);
            Assert.Empty(shown);
            Assert.Contains("You have the latest version.", Assert.Single(CheckForUpdate(form)));
            // After switching the language, the "cn" info matches the program and is offered.
            UI.Click(form, "chineseToolStripMenuItem_Click");
            Assert.StartsWith("新版本: QuasaRix HD 16.2.0.0 已发布。", Assert.Single(CheckForUpdate(form, Press("取消"))));
        }
    }
}
