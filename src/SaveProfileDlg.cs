/*
 * A dialog that saves the current settings as a new profile, deletes one non-default profile, or
 * both, and hands each action to the MainForm it was given. The constructor lowercases the
 * existing names for conflict checks, swaps in localized captions where a lookup returns text,
 * proposes an unused name and lists the deletable profiles. Each input starts disabled and its
 * checkbox enables it. On Ok the save runs first, and a rejected name returns before any delete,
 * which leaves the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace QuasaRix
{
    public partial class SaveProfileDlg : Form
    {
        /// <summary>
        /// Set once in the constructor; every localized string, save and delete goes through it.
        /// </summary>
        private MainForm mainFormInstance = null;

        /// <summary>
        /// Lowercased copies of the existing names. The conflict test on Ok lowercases the typed
        /// name before comparing, so "Custom_Define" collides with "custom_define".
        /// </summary>
        List<string> profileList = new List<string>();

        public SaveProfileDlg(MainForm instance, List<string> profileNameList)
        {
            InitializeComponent();
            mainFormInstance = instance;
            foreach (string profile in profileNameList)
            {
                profileList.Add(profile.ToLower());
            }
            // An empty lookup result keeps the designer's English caption; the same pattern
            // repeats for the two checkboxes and the button below.
            string str = mainFormInstance.getLanguageString("saveProfileDlgTitle");
            if (str.Length > 0)
            {
                this.Text = str;
            }

            str = mainFormInstance.getLanguageString("saveProfileDlgCheckboxSaveProfile");
            if (str.Length > 0)
            {
                checkBoxSaveProfile.Text = str;
            }

            str = mainFormInstance.getLanguageString("saveProfileDlgcheckBoxDeleteProfile");
            if (str.Length > 0)
            {
                checkBoxDeleteProfile.Text = str;
            }

            str = mainFormInstance.getLanguageString("saveProfileDlgButtonOk");
            if (str.Length > 0)
            {
                buttonSaveProfileDlgOk.Text = str;
            }

            // Suggested name: "custom_define", then "custom_define_1", "custom_define_2"... until
            // unused. Like the check on Ok, this ignores letter case.
            string usableProfileName = "custom_define";
            // Example: if custom_define and custom_define_1 both exist, the loop tries
            // custom_define_1 and then custom_define_2, which is unused and becomes the
            // suggestion.
            int num = 1;
            while (profileList.Contains(usableProfileName))
            {
                usableProfileName = "custom_define_" + num;
                num++;
            }

            // The delete list keeps the names in their original case and leaves out any that
            // MainForm.defaultProfiles contains, so built-in profiles cannot be picked.
            foreach (string existedProfile in profileNameList)
            {
                if (!MainForm.defaultProfiles.Contains(existedProfile))
                {
                    comboBoxDeleteProfile.Items.Add(existedProfile);
                }
            }
            // Preselect only when there is an entry; setting SelectedIndex to 0 on an empty
            // ComboBox throws.
            if (comboBoxDeleteProfile.Items.Count > 0)
            {
                comboBoxDeleteProfile.SelectedIndex = 0;
            }

            textBoxNewProfileName.Text = usableProfileName;
            textBoxNewProfileName.Enabled = false;
            comboBoxDeleteProfile.Enabled = false;
        }

        private void buttonSaveProfileDlgOk_Click(object sender, EventArgs e)
        {
            if (checkBoxSaveProfile.Checked)
            {
                string profileName = textBoxNewProfileName.Text;
                // Rejects blank or whitespace-only names and any name with a character from
                // Path.GetInvalidFileNameChars, such as '/'. The name is not trimmed, so leading
                // or trailing spaces are saved as typed.
                if(!(profileName.Trim().Length == 0) && (profileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0))
                {
                    if (!profileList.Contains(textBoxNewProfileName.Text.ToLower()))
                    {
                        mainFormInstance.saveCustomizedProfile(textBoxNewProfileName.Text);
                    }
                    else
                    {
                        // On a conflict or an invalid name the handler returns without closing, so
                        // the delete step below is skipped too.
                        string title = mainFormInstance.getLanguageString("saveProfileDlgConflictTitle");
                        string msg = mainFormInstance.getLanguageString("saveProfileDlgConflictDescription");
                        MessageBox.Show(msg, title, MessageBoxButtons.OK);
                        return;
                    }
                }
                else
                {
                    string title = mainFormInstance.getLanguageString("saveProfileDlgInvalidFileNameTitle");
                    string msg = mainFormInstance.getLanguageString("saveProfileDlgInvalidFileNameDescription");
                    MessageBox.Show(msg, title, MessageBoxButtons.OK);
                    return;
                }
            }

            // Reached after a successful save, or when save is unticked. An empty combo text skips
            // the delete. With both boxes unticked, Ok just closes.
            if (checkBoxDeleteProfile.Checked && comboBoxDeleteProfile.Text.Length > 0)
            {
                mainFormInstance.deleteCustomizedProfile(comboBoxDeleteProfile.Text);
            }
            Close();
        }

        private void checkBoxSaveProfile_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSaveProfile.Checked)
            {
                textBoxNewProfileName.Enabled = true;
            }
            else
            {
                textBoxNewProfileName.Enabled = false;
            }
        }

        private void checkBoxDeleteProfile_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxDeleteProfile.Checked)
            {
                comboBoxDeleteProfile.Enabled = true;
            }
            else
            {
                comboBoxDeleteProfile.Enabled = false;
            }
        }
    }
}
