using System;
using System.Drawing;
using System.Windows.Forms;
using Strings;

namespace SolroNor
{
    public partial class SPQUpdater
    {
        private ProgressBar progressInstall;
        private Button btnUpdate;
        private Label lblInstallationStatus;
        private System.Windows.Forms.Timer timer1;
        private Label lblTextInstall;
        private Button btnCancel;
        private Panel pnlSetPath;
        private Panel pnlDisplayDetails;
        private WebBrowser browser1;
        private PictureBox loadingBox;
        private Panel pnlMain;
        private PictureBox picbanner;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPQUpdater));
            this.progressInstall = new System.Windows.Forms.ProgressBar();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.lblInstallationStatus = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblTextInstall = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlSetPath = new System.Windows.Forms.Panel();
            this.pnlDisplayDetails = new System.Windows.Forms.Panel();
            this.browser1 = new System.Windows.Forms.WebBrowser();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.loadingBox = new System.Windows.Forms.PictureBox();
            this.picbanner = new System.Windows.Forms.PictureBox();
            this.pnlSetPath.SuspendLayout();
            this.pnlDisplayDetails.SuspendLayout();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picbanner)).BeginInit();
            this.SuspendLayout();
            // 
            // progressInstall
            // 
            this.progressInstall.Location = new System.Drawing.Point(24, 22);
            this.progressInstall.Name = StringTable.GetString177();
            this.progressInstall.Size = new System.Drawing.Size(734, 23);
            this.progressInstall.TabIndex = 7;
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackColor = System.Drawing.Color.White;
            this.btnUpdate.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.btnUpdate.FlatAppearance.MouseDownBackColor = System.Drawing.Color.SteelBlue;
            this.btnUpdate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSteelBlue;
            this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUpdate.Font = new System.Drawing.Font(StringTable.GetString178(), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUpdate.ForeColor = System.Drawing.Color.Navy;
            this.btnUpdate.Location = new System.Drawing.Point(524, 55);
            this.btnUpdate.Margin = new System.Windows.Forms.Padding(4);
            this.btnUpdate.Name = StringTable.GetString179();
            this.btnUpdate.Size = new System.Drawing.Size(125, 36);
            this.btnUpdate.TabIndex = 6;
            this.btnUpdate.Text = StringTable.GetString180();
            this.btnUpdate.UseVisualStyleBackColor = false;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // lblInstallationStatus
            // 
            this.lblInstallationStatus.AutoSize = true;
            this.lblInstallationStatus.Font = new System.Drawing.Font(StringTable.GetString181(), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInstallationStatus.ForeColor = System.Drawing.Color.Red;
            this.lblInstallationStatus.Location = new System.Drawing.Point(25, 64);
            this.lblInstallationStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInstallationStatus.Name = StringTable.GetString182();
            this.lblInstallationStatus.Size = new System.Drawing.Size(340, 15);
            this.lblInstallationStatus.TabIndex = 8;
            this.lblInstallationStatus.Text = StringTable.GetString183();
            // 
            // lblTextInstall
            // 
            this.lblTextInstall.AutoSize = true;
            this.lblTextInstall.Font = new System.Drawing.Font(StringTable.GetString184(), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextInstall.ForeColor = System.Drawing.Color.Navy;
            this.lblTextInstall.Location = new System.Drawing.Point(14, 467);
            this.lblTextInstall.Name = StringTable.GetString185();
            this.lblTextInstall.Size = new System.Drawing.Size(276, 16);
            this.lblTextInstall.TabIndex = 9;
            this.lblTextInstall.Text = StringTable.GetString186();
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Crimson;
            this.btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font(StringTable.GetString178(), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.Navy;
            this.btnCancel.Location = new System.Drawing.Point(660, 55);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = StringTable.GetString187();
            this.btnCancel.Size = new System.Drawing.Size(100, 36);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = StringTable.GetString188();
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlSetPath
            // 
            this.pnlSetPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(248)))), ((int)(((byte)(250)))));
            this.pnlSetPath.Controls.Add(this.btnUpdate);
            this.pnlSetPath.Controls.Add(this.progressInstall);
            this.pnlSetPath.Controls.Add(this.btnCancel);
            this.pnlSetPath.Controls.Add(this.lblInstallationStatus);
            this.pnlSetPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSetPath.Location = new System.Drawing.Point(0, 0);
            this.pnlSetPath.Name = StringTable.GetString189();
            this.pnlSetPath.Size = new System.Drawing.Size(784, 100);
            this.pnlSetPath.TabIndex = 13;
            // 
            // pnlDisplayDetails
            // 
            this.pnlDisplayDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDisplayDetails.Controls.Add(this.browser1);
            this.pnlDisplayDetails.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDisplayDetails.Location = new System.Drawing.Point(0, 100);
            this.pnlDisplayDetails.Name = StringTable.GetString190();
            this.pnlDisplayDetails.Size = new System.Drawing.Size(784, 355);
            this.pnlDisplayDetails.TabIndex = 11;
            // 
            // browser1
            // 
            this.browser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browser1.Location = new System.Drawing.Point(0, 0);
            this.browser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.browser1.Name = StringTable.GetString191();
            this.browser1.Size = new System.Drawing.Size(782, 353);
            this.browser1.TabIndex = 1;
            this.browser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.browser1_DocumentCompleted);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(248)))), ((int)(((byte)(250)))));
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.loadingBox);
            this.pnlMain.Controls.Add(this.pnlDisplayDetails);
            this.pnlMain.Controls.Add(this.lblTextInstall);
            this.pnlMain.Controls.Add(this.pnlSetPath);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(1, 1);
            this.pnlMain.Name = StringTable.GetString192();
            this.pnlMain.Size = new System.Drawing.Size(786, 494);
            this.pnlMain.TabIndex = 14;
            // 
            // loadingBox
            // 
            this.loadingBox.BackColor = System.Drawing.Color.Transparent;
            this.loadingBox.Image = ((System.Drawing.Image)(global::b.g.loading));
            this.loadingBox.Location = new System.Drawing.Point(740, 457);
            this.loadingBox.Name = StringTable.GetString193();
            this.loadingBox.Size = new System.Drawing.Size(39, 35);
            this.loadingBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.loadingBox.TabIndex = 219;
            this.loadingBox.TabStop = false;
            this.loadingBox.Visible = false;
            // 
            // picbanner
            // 
            this.picbanner.BackColor = System.Drawing.Color.White;
            this.picbanner.Image = ((System.Drawing.Image)(global::b.g.PlsWait));
            this.picbanner.Location = new System.Drawing.Point(286, 154);
            this.picbanner.Name = StringTable.GetString194();
            this.picbanner.Size = new System.Drawing.Size(216, 189);
            this.picbanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picbanner.TabIndex = 250;
            this.picbanner.TabStop = false;
            this.picbanner.Visible = false;
            // 
            // SPQUpdater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Navy;
            this.ClientSize = new System.Drawing.Size(788, 496);
            this.Controls.Add(this.picbanner);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.GetString195())));
            this.MaximizeBox = false;
            this.Name = StringTable.GetString196();
            this.Padding = new System.Windows.Forms.Padding(1);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString197();
            this.Load += new System.EventHandler(this.SPQUpdater_Load);
            this.Shown += new System.EventHandler(this.SPQUpdater_Shown);
            this.pnlSetPath.ResumeLayout(false);
            this.pnlSetPath.PerformLayout();
            this.pnlDisplayDetails.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picbanner)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
