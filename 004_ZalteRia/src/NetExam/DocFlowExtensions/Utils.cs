/*
 * Decodes an image byte array into a frozen BitmapImage, which any thread can then read.
 */
using System;
using System.Windows;
using System.IO;
using System.Windows.Media.Imaging;

namespace NetExam.DocFlowExtensions
{
    public class Utils
    {
        public static BitmapImage ByteArrayToBitmapSource(Byte[] arr)
        {
            var image = new BitmapImage();
            using (var mem = new MemoryStream(arr))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad reads the whole stream inside EndInit, so the image stays usable after
                // the using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();

            }
            image.Freeze();
            return image;
        }
    }
}
