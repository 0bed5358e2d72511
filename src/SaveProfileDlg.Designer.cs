namespace QuasaRix
{
    partial class SaveProfileDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveProfileDlg));
            this.textBoxNewProfileName = new System.Windows.Forms.TextBox();
            this.buttonSaveProfileDlgOk = new System.Windows.Forms.Button();
            this.checkBoxSaveProfile = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteProfile = new System.Windows.Forms.CheckBox();
            this.comboBoxDeleteProfile = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // textBoxNewProfileName
            // 
            this.textBoxNewProfileName.Location = new System.Drawing.Point(221, 26);
            this.textBoxNewProfileName.Name = "textBoxNewProfileName";
            this.textBoxNewProfileName.Size = new System.Drawing.Size(168, 20);
            this.textBoxNewProfileName.TabIndex = 1;
            // 
            // buttonSaveProfileDlgOk
            // 
            this.buttonSaveProfileDlgOk.Location = new System.Drawing.Point(310, 104);
            this.buttonSaveProfileDlgOk.Name = "buttonSaveProfileDlgOk";
            this.buttonSaveProfileDlgOk.Size = new System.Drawing.Size(80, 22);
            this.buttonSaveProfileDlgOk.TabIndex = 2;
            this.buttonSaveProfileDlgOk.Text = "Ok";
            this.buttonSaveProfileDlgOk.UseVisualStyleBackColor = true;
            this.buttonSaveProfileDlgOk.Click += new System.EventHandler(this.buttonSaveProfileDlgOk_Click);
            // 
            // checkBoxSaveProfile
            // 
            this.checkBoxSaveProfile.AutoSize = true;
            this.checkBoxSaveProfile.Location = new System.Drawing.Point(10, 27);
            this.checkBoxSaveProfile.Name = "checkBoxSaveProfile";
            this.checkBoxSaveProfile.Size = new System.Drawing.Size(169, 17);
            this.checkBoxSaveProfile.TabIndex = 3;
            this.checkBoxSaveProfile.Text = "Save current settings to profile";
            this.checkBoxSaveProfile.UseVisualStyleBackColor = true;
            this.checkBoxSaveProfile.CheckedChanged += new System.EventHandler(this.checkBoxSaveProfile_CheckedChanged);
            // 
            // checkBoxDeleteProfile
            // 
            this.checkBoxDeleteProfile.AutoSize = true;
            this.checkBoxDeleteProfile.Location = new System.Drawing.Point(10, 69);
            this.checkBoxDeleteProfile.Name = "checkBoxDeleteProfile";
            this.checkBoxDeleteProfile.Size = new System.Drawing.Size(144, 17);
            this.checkBoxDeleteProfile.TabIndex = 4;
            this.checkBoxDeleteProfile.Text = "Delete customized profile";
            this.checkBoxDeleteProfile.UseVisualStyleBackColor = true;
            this.checkBoxDeleteProfile.CheckedChanged += new System.EventHandler(this.checkBoxDeleteProfile_CheckedChanged);
            // 
            // comboBoxDeleteProfile
            // 
            this.comboBoxDeleteProfile.FormattingEnabled = true;
            this.comboBoxDeleteProfile.Location = new System.Drawing.Point(222, 67);
            this.comboBoxDeleteProfile.Name = "comboBoxDeleteProfile";
            this.comboBoxDeleteProfile.Size = new System.Drawing.Size(167, 21);
            this.comboBoxDeleteProfile.TabIndex = 5;
            // 
            // SaveProfileDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(398, 138);
            this.Controls.Add(this.comboBoxDeleteProfile);
            this.Controls.Add(this.checkBoxDeleteProfile);
            this.Controls.Add(this.checkBoxSaveProfile);
            this.Controls.Add(this.buttonSaveProfileDlgOk);
            this.Controls.Add(this.textBoxNewProfileName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveProfileDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Save Customized Profile";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxNewProfileName;
        private System.Windows.Forms.Button buttonSaveProfileDlgOk;
        private System.Windows.Forms.CheckBox checkBoxSaveProfile;
        private System.Windows.Forms.CheckBox checkBoxDeleteProfile;
        private System.Windows.Forms.ComboBox comboBoxDeleteProfile;
    }
}
