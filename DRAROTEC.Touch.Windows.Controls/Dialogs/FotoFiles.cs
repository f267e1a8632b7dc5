using System.Windows;
using Microsoft.Win32;

namespace DRAROTEC.Touch.Windows
{
    /// <summary>The choice of photo files that the photo dialogs share.</summary>
    internal static class FotoFiles
    {
        /// <summary>The image files the user picks; none when the choice is cancelled.</summary>
        public static string[] Choose(Window owner, string strTitle)
        {
            OpenFileDialog ofd = new OpenFileDialog { Multiselect = true, Title = strTitle, Filter = "Immagini|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff" };
            return ofd.ShowDialog(owner) == true ? ofd.FileNames : new string[0];
        }
    }
}
