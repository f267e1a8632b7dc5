using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DRAROTEC.Media.Imaging
{
    /// <summary>An image that cannot be read; UserMessage is the text for the user.</summary>
    public class ImageManagerException : Exception
    {
        public ImageManagerException(string strUserMessage, Exception inner)
            : base(strUserMessage, inner)
        {
            UserMessage = strUserMessage;
        }

        public string UserMessage { get; }
    }

    public static class ImageManager
    {
        /// <summary>
        /// The image of the file, read whole into memory so the file stays free (it can be moved or
        /// deleted while shown). iDecodePixelWidth &gt; 0 decodes it at that width (thumbnails).
        /// </summary>
        public static BitmapSource CreateBitmapSource(string strPathFileName, int iDecodePixelWidth, bool bIgnoreColorProfile, bool bPreservePixelFormat)
        {
            try
            {
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.CreateOptions = (bIgnoreColorProfile ? BitmapCreateOptions.IgnoreColorProfile : BitmapCreateOptions.None) |
                                    (bPreservePixelFormat ? BitmapCreateOptions.PreservePixelFormat : BitmapCreateOptions.None);
                if (iDecodePixelWidth > 0)
                {
                    bmp.DecodePixelWidth = iDecodePixelWidth;
                }
                using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(strPathFileName)))
                {
                    bmp.StreamSource = ms;
                    bmp.EndInit();
                }
                bmp.Freeze();
                return bmp;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException || ex is FormatException)
            {
                throw new ImageManagerException("Impossibile leggere l'immagine " + strPathFileName + ": " + ex.Message, ex);
            }
        }
    }

    /// <summary>Binds an image to its file path (ConverterParameter: the decode width); an unreadable file shows nothing.</summary>
    public class ImageFileConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strPath = value as string;
            if (string.IsNullOrEmpty(strPath))
            {
                return null;
            }
            int.TryParse(System.Convert.ToString(parameter, CultureInfo.InvariantCulture), out int iWidth);
            try
            {
                return ImageManager.CreateBitmapSource(strPath, iWidth, false, false);
            }
            catch (ImageManagerException)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
