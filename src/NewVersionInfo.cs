using System.Drawing;
using System.Windows.Forms;

namespace QuasaRix
{
    /// <summary>
    /// Tells about a newer version and its release notes. Each button hands its id to
    /// MainForm.newVersionInfoDlgHandler, which does the work.
    /// </summary>
    public class NewVersionInfo : Form
    {
        public static string buttonSkipVersionID = "SkipVersion";
        public static string buttonLaterRemindID = "LaterRemind";
        public static string buttonUpdateID = "Update";
        public static string buttonCancelID = "Cancel";

        private MainForm mainForm;
        private string newVersion;
        private string installerURL;
        private Label labelVersion = new Label();
        private TextBox textBoxReleaseNotes = new TextBox();

        public NewVersionInfo(MainForm mainForm)
        {
            this.mainForm = mainForm;
            Text = mainForm.getLanguageString("newVersionInfoTitle");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 300);

            labelVersion.SetBounds(10, 10, 460, 20);
            textBoxReleaseNotes.Multiline = true;
            textBoxReleaseNotes.ReadOnly = true;
            textBoxReleaseNotes.ScrollBars = ScrollBars.Vertical;
            textBoxReleaseNotes.SetBounds(10, 35, 460, 215);
            Controls.Add(labelVersion);
            Controls.Add(textBoxReleaseNotes);

            string[] buttonIDs = { buttonSkipVersionID, buttonLaterRemindID, buttonUpdateID, buttonCancelID };
            for (int i = 0; i < buttonIDs.Length; i++)
            {
                // Declared inside the loop so each click handler captures its own id; the handler
                // never reads i, which ends at 4.
                string id = buttonIDs[i];
                Button button = new Button();
                button.Text = mainForm.getLanguageString("button" + id);
                // Four 109-wide buttons on a 117 step start at x 10, 127, 244 and 361; the last
                // ends at 470, leaving 10 px on the 480 client width.
                button.SetBounds(10 + i * 117, 262, 109, 28);
                // Ends ShowDialog before the handler runs; hiding it alone does not under Mono.
                button.DialogResult = DialogResult.OK;
                // newVersion and installerURL are read when the button is clicked, so the handler
                // gets the values from InitStrs; before InitStrs they are null.
                button.Click += (sender, e) => this.mainForm.newVersionInfoDlgHandler(id, newVersion, installerURL);
                Controls.Add(button);
            }
        }

        public void InitStrs(string newVersion, string installerURL, string infoArg)
        {
            this.newVersion = newVersion;
            this.installerURL = installerURL;
            labelVersion.Text = string.Format(mainForm.getLanguageString("newVersionInfoVersion"), newVersion);
            textBoxReleaseNotes.Text = infoArg;
        }
    }
}
