// Stand-in for Xceed.Wpf.DataGrid.Licenser (Xceed DataGrid for WPF): holds the key the program
// sets at start; the stand-in grid needs no licence.
namespace Xceed.Wpf.DataGrid
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }
}
