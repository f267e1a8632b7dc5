// Stand-in for CrystalDecisions.Windows.Forms (Crystal Reports for .NET WinForms viewer): the
// viewer shows the text of its ReportDocument on one page instead of a rendered report.
using System;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public enum ToolPanelViewType
    {
        None,
        GroupTree,
        ParameterPanel
    }

    public class CrystalReportViewer : UserControl
    {
        readonly TextBox page = new TextBox { Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
        object reportSource;
        string selectionFormula = "";

        public CrystalReportViewer()
        {
            Controls.Add(page);
        }

        public int ActiveViewIndex { get; set; }
        public ToolPanelViewType ToolPanelView { get; set; } = ToolPanelViewType.GroupTree;
        public bool ShowExportButton { get; set; } = true;
        public bool ShowGroupTreeButton { get; set; } = true;
        public bool ShowParameterPanelButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowGotoPageButton { get; set; } = true;
        public bool ShowPageNavigateButtons { get; set; } = true;
        public bool ShowPrintButton { get; set; } = true;
        public bool ShowRefreshButton { get; set; } = true;
        public bool ShowTextSearchButton { get; set; } = true;
        public bool ShowZoomButton { get; set; } = true;
        public bool ShowLogo { get; set; } = true;
        public bool DisplayStatusBar { get; set; } = true;
        public bool DisplayToolbar { get; set; } = true;
        public bool EnableDrillDown { get; set; } = true;
        public bool EnableToolTips { get; set; } = true;
        public bool ReuseParameterValuesOnRefresh { get; set; }

        /// <summary>
        /// Record selection formula of this viewer: it filters what the viewer shows, not the
        /// report document's exports.
        /// </summary>
        public string SelectionFormula
        {
            get { return selectionFormula; }
            set { selectionFormula = value ?? ""; ShowReport(); }
        }

        public object ReportSource
        {
            get { return reportSource; }
            set { reportSource = value; ShowReport(); }
        }

        // The stand-in's report is a single page of text: zoom and page moves leave it as it is.
        public void Zoom(int zoomLevel)
        {
        }

        public void ShowFirstPage()
        {
        }

        public void ShowLastPage()
        {
        }

        public void ShowNextPage()
        {
        }

        public void ShowPreviousPage()
        {
        }

        void ShowReport()
        {
            ReportDocument report = reportSource as ReportDocument;
            if (report == null)
            {
                page.Text = "";
                return;
            }
            page.Text = string.Join(Environment.NewLine, report.Lines(selectionFormula));
        }
    }
}
