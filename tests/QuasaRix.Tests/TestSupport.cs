using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuasaRix.Tests
{
    /// <summary>
    /// Drives the program the way its window is used: private handlers are called by name, the UI
    /// thread is pumped while the worker runs, and dialogs are answered as they open.
    /// </summary>
    static class UI
    {
        /// <summary>
        /// Handlers and controls are private, so lookups include non-public members.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object Call(object target, string method, params object[] args)
        {
            // A handler is found by name and argument count; Single throws if none or several
            // match.
            MethodInfo info = target.GetType().GetMethods(Any).Single(m => m.Name == method && m.GetParameters().Length == args.Length);
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrown unwrapped so the failing test reports the handler's own exception type
                // and message.
                throw e.InnerException;
            }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        public static void Click(object form, string handler)
        {
            // Handlers get a null sender and EventArgs.Empty; one that needs either must be driven
            // through Call.
            Call(form, handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Pumping lets work the worker posts to the UI thread run while the test waits. Past the
        /// time limit the test fails instead of hanging.
        /// </summary>
        public static void Pump(Func<bool> until, int seconds = 60)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Wait(double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            Pump(() => watch.Elapsed.TotalSeconds > seconds);
        }

        /// <summary>
        /// Runs action while every other window that opens is answered with answer, unless
        /// respond, given the window first, has dealt with it; returns their titles and texts.
        /// </summary>
        public static List<string> AnswerDialogs(Action action, DialogResult answer = DialogResult.OK, Func<Form, bool> respond = null)
        {
            List<string> seen = new List<string>();
            HashSet<Form> known = new HashSet<Form>();
            // A Forms timer ticks on this thread and only while messages are pumped, so action
            // must pump, either through Pump or through a modal dialog's own loop.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // known keeps each window to one answer. The list is copied because closing a form
                // changes OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm) && f.Visible && known.Add(f)).ToList())
                {
                    // For a message box that keeps its text in a msgbox_text field, that text is
                    // read too.
                    FieldInfo message = form.GetType().GetField("msgbox_text", Any);
                    seen.Add(form.Text + ": " + (message != null ? message.GetValue(form) + " " : "") + string.Join(" ", Texts(form)));
                    // Visible is checked again because respond may already have closed the window.
                    if ((respond == null || !respond(form)) && form.Visible)
                    {
                        form.DialogResult = answer;
                        form.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopped even on failure, so no later dialog is answered by a leftover timer.
                timer.Stop();
            }
            return seen;
        }

        static IEnumerable<string> Texts(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text }.Concat(Texts(c)));
        }
    }

    /// <summary>
    /// A test of the main window, in a workplace of its own.
    /// </summary>
    public abstract class WindowTest : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own Workplace, disposed after
        /// it.
        /// </summary>
        protected readonly Workplace place = new Workplace();

        public void Dispose()
        {
            place.Dispose();
        }

        protected static T Get<T>(MainForm form, string field)
        {
            return UI.Get<T>(form, field);
        }
    }

    /// <summary>
    /// A fresh place for the program's saved state (settings file, workspace, registry, output
    /// folder) and the media the tests feed it, made with ffmpeg.
    /// </summary>
    public class Workplace : IDisposable
    {
        static readonly string settingsFile = Application.StartupPath + "/defaultSettings.ini";
        /// <summary>
        /// The shared settings file is read once per run, so every workplace starts from the same
        /// text.
        /// </summary>
        static readonly string originalSettings = File.ReadAllText(settingsFile);
        /// <summary>
        /// Media is made once per run and shared by all tests.
        /// </summary>
        static readonly string mediaFolder = makeMedia();

        public readonly string folder = Path.Combine(Path.GetTempPath(), "quasarix-" + Guid.NewGuid().ToString("N"));
        public readonly List<MainForm> forms = new List<MainForm>();

        public Workplace()
        {
            Directory.CreateDirectory(folder);
            // The program's saved state goes under this folder, as the workspace assertions show.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            // Upgrade checks are pointed at a loopback address instead of the one in the settings
            // file.
            PointUpgradeAt("http://127.0.0.1:1/serverlist.txt");
            // Profiles saved by earlier tests are removed; the default ones stay.
            Directory.GetFiles(Application.StartupPath + "/profiles", "*.ini").Where(p => !MainForm.defaultProfiles.Contains(Path.GetFileNameWithoutExtension(p))).ToList().ForEach(File.Delete);
        }

        public void PointUpgradeAt(string url)
        {
            // Always built from the original text, so repeated calls don't stack. If the URL is
            // absent, the file is rewritten unchanged.
            File.WriteAllText(settingsFile, originalSettings.Replace("http://127.0.0.1:8765/serverlist.txt", url));
        }

        public string OutputFolder
        {
            get { return Path.Combine(folder, "out"); }
        }

        /// <summary>
        /// Puts a program of that name first on PATH that logs its arguments; returns the log.
        /// </summary>
        public string FakeProgram(string name)
        {
            string bin = Path.Combine(folder, "bin");
            Directory.CreateDirectory(bin);
            string log = Path.Combine(folder, name + ".log");
            // Each call appends one line with its arguments; the log path is quoted for the shell.
            File.WriteAllText(Path.Combine(bin, name), "#!/bin/sh\necho \"$*\" >> '" + log + "'\n");
            // The script must be executable to run when found on PATH.
            Process.Start("chmod", "+x " + Path.Combine(bin, name)).WaitForExit();
            // Prepended, so it is found before any real program of that name; the change lasts for
            // the rest of the process.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            return log;
        }

        public static string Media(string name)
        {
            return Path.Combine(mediaFolder, name);
        }

        /// <summary>
        /// Opens the main window as the program does, with its output folder in this workplace.
        /// </summary>
        public MainForm Open()
        {
            MainForm form = new MainForm();
            forms.Add(form);
            form.Show();
            // Lets work queued by Show run before the output folder is set, so the folder given
            // here is the last value written.
            Application.DoEvents();
            UI.Get<TextBox>(form, "textBoxOutputFolder").Text = OutputFolder;
            return form;
        }

        public JobFile Add(MainForm form, string file)
        {
            // Simulates dropping one file on the queue. The new job is taken as the last row, so
            // when the file is refused this returns an older job.
            form.listViewInput_DragDrop(null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            return Jobs(form).Last();
        }

        public static List<JobFile> Jobs(MainForm form, string list = "listViewInput")
        {
            return UI.Get<ListView>(form, list).Items.Cast<ListViewItem>().Select(i => (JobFile)i.Tag).ToList();
        }

        public static void Select(MainForm form, JobFile job)
        {
            UI.Get<ListView>(form, "listViewInput").Items.Cast<ListViewItem>().Single(i => i.Tag == job).Selected = true;
            Application.DoEvents();
        }

        public void Dispose()
        {
            foreach (MainForm form in forms)
            {
                // A running worker is stopped and waited for before the form is disposed, so no
                // encode carries over into the next test.
                Thread worker = UI.Get<Thread>(form, "transcodingThread");
                if (worker != null && worker.IsAlive)
                {
                    form.onStop();
                    UI.Pump(() => !worker.IsAlive);
                }
                form.Dispose();
            }
            // Cleared so the next test's window does not see this one through the static.
            MainForm.mainFormInstance = null;
        }

        static string makeMedia()
        {
            string media = Path.Combine(Path.GetTempPath(), "quasarix-media-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(media);
            // a.mp4 is 320x240, 25 fps, 48 kHz, 10 s; b.mp4 is 320x240, 22050 Hz, 6 s; long.mp4 is
            // 1280x720, 60 s; wm.png is one 64x32 red frame.
            ffmpeg("-f lavfi -i testsrc=size=320x240:rate=25 -f lavfi -i sine=frequency=440:sample_rate=48000 -t 10 a.mp4", media);
            ffmpeg("-f lavfi -i testsrc2=size=320x240:rate=25 -f lavfi -i sine=frequency=300:sample_rate=22050 -t 6 b.mp4", media);
            ffmpeg("-f lavfi -i testsrc=size=1280x720:rate=25 -f lavfi -i sine=frequency=500:sample_rate=48000 -t 60 -preset ultrafast long.mp4", media);
            ffmpeg("-f lavfi -i color=red:size=64x32 -frames:v 1 wm.png", media);
            File.WriteAllText(Path.Combine(media, "sub.srt"), "1\n00:00:00,000 --> 00:00:09,000\nHello\n");
            File.WriteAllText(Path.Combine(media, "notes.txt"), "not a video");
            return media;
        }

        public static string ffmpeg(string args, string folder)
        {
            ProcessStartInfo start = new ProcessStartInfo("ffmpeg", "-v error -y " + args) { UseShellExecute = false, WorkingDirectory = folder };
            Process.Start(start).WaitForExit();
            return folder;
        }

        public static string Probe(string file, string entries)
        {
            // nw=1 prints plain key=value lines, which the tests match with Contains, e.g.
            // "duration=5.0".
            ProcessStartInfo start = new ProcessStartInfo("ffprobe", "-v error -of default=nw=1 -show_entries " + entries + " \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            Process probe = Process.Start(start);
            // Output is read before WaitForExit, so a full pipe cannot block ffprobe.
            string output = probe.StandardOutput.ReadToEnd();
            probe.WaitForExit();
            return output;
        }
    }
}
