/*
 * Converts between raw image bytes in bound data and WPF BitmapImage objects for XAML bindings.
 * Convert decodes a non-null byte array through convertBytesToImage and otherwise falls back to
 * App.Current.DefaultImage, or to DefaultPreviewImage when a converter parameter is given.
 * ConvertBack goes the other way and re-encodes a BitmapImage as JPEG bytes.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Markup;
using NetExam.DocFlowExtensions;
using System.Windows.Controls.Primitives;

namespace NetExamClient
{
    [ValueConversion(typeof(byte[]), typeof(BitmapImage))]
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value that is not a byte[] makes this cast throw InvalidCastException.
            if (value != null)
                return convertBytesToImage((byte[])value);
            // The parameter only picks the fallback: any non-null parameter selects the preview
            // image.
            if (parameter == null)
            {
                return App.Current.DefaultImage;
            }
            return App.Current.DefaultPreviewImage;
        }

        public static BitmapImage convertBytesToImage(byte[] bvalue)
        {
            // Returns null on null input; the MemoryStream stays as the image's StreamSource.
            if (bvalue == null)
                return null;
            MemoryStream stream = new MemoryStream(bvalue);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            return image;
        }

        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is BitmapImage)
            {
                MemoryStream stream = new MemoryStream();
                // JPEG is lossy, so a round trip through Convert and ConvertBack does not give
                // back the original bytes.
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(value as BitmapImage));                
                
                encoder.Save(stream);
                return stream.ToArray();
            }
            // Any value that is not a BitmapImage, including null, yields null.
            return null;
        }
    }
}
