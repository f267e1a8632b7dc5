// Stand-in for Xceed.Wpf.DataGrid.DataGridControl and DataRow (Xceed DataGrid for WPF): the
// WPF DataGrid under Xceed's names, so the XAML namespace http://schemas.xceed.com/wpf/xaml/datagrid
// resolves and each row the grid makes is a DataRow (a Control: it raises MouseDoubleClick).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid")]

namespace Xceed.Wpf.DataGrid
{
    public class DataGridControl : System.Windows.Controls.DataGrid
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataRow();
        }
    }

    public class DataRow : DataGridRow
    {
    }
}
