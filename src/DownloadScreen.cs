using System.Drawing;
using System.Windows.Forms;

namespace QuasaRix
{
    /// <summary>
    /// Shows how much of the upgrade installer has been downloaded.
    /// </summary>
    public class DownloadScreen : Form
    {
        private Label labelPercent = new Label();

        public DownloadScreen()
        {
            Text = MainForm.mainFormInstance.getLanguageString("downloadScreenTitle");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 60);
            labelPercent.TextAlign = ContentAlignment.MiddleCenter;
            labelPercent.SetBounds(10, 10, 280, 40);
            Controls.Add(labelPercent);
            updateDownloadPercent("0%");
        }

        public void updateDownloadPercent(string percent)
        {
            labelPercent.Text = percent;
        }
    }
}
