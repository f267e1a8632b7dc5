using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace ReportViewer
{
    public partial class ReportViewerForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer;
        private Button attachAsPdfButton;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportViewerForm));
            this.crystalReportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.attachAsPdfButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // crystalReportViewer
            // 
            this.crystalReportViewer.ActiveViewIndex = -1;
            this.crystalReportViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crystalReportViewer.Cursor = System.Windows.Forms.Cursors.Default;
            this.crystalReportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crystalReportViewer.Location = new System.Drawing.Point(0, 0);
            this.crystalReportViewer.Name = "crystalReportViewer";
            this.crystalReportViewer.Size = new System.Drawing.Size(799, 646);
            this.crystalReportViewer.TabIndex = 0;
            // 
            // attachAsPdfButton
            // 
            this.attachAsPdfButton.Location = new System.Drawing.Point(451, 3);
            this.attachAsPdfButton.Name = "attachAsPdfButton";
            this.attachAsPdfButton.Size = new System.Drawing.Size(102, 23);
            this.attachAsPdfButton.TabIndex = 1;
            this.attachAsPdfButton.Text = "Allega come PDF";
            this.attachAsPdfButton.UseVisualStyleBackColor = true;
            this.attachAsPdfButton.Click += new System.EventHandler(this.attachAsPdfButton_Click);
            // 
            // ReportViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(799, 646);
            this.Controls.Add(this.attachAsPdfButton);
            this.Controls.Add(this.crystalReportViewer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ReportViewerForm";
            this.Text = "Visualizzatore report";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

        }
    }
}
