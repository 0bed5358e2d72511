using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows;
using QuasaRix.Properties;


namespace QuasaRix
{
    partial class TimelineMovableControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TimelineMovableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "TimelineMovableControl";
            this.MouseLeave += new System.EventHandler(this.TimelineMovableControl_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TimelineMovableControl_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TimelineMovableControl_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TimelineMovableControl_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TimelineMovableControl_MouseUp);
            this.MouseEnter += new System.EventHandler(this.TimelineMovableControl_MouseEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.TimelineMovableControl_KeyDown );
            this.ResumeLayout(false);
        }

        #endregion
    }
}
