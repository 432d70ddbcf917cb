/*
 * Turns a XAML string into a FlowDocument for display and swaps ImageGuid placeholders for images
 * loaded from the server. Convert parses the string, walks the inlines of each top-level
 * Paragraph, and passes each ImageGuid to ReplaceInline. ReplaceInline loads the bytes on a
 * background task and then edits the inline collection back on the UI thread. The document is
 * returned at once, so the images appear as their loads finish. Parse failures fall back to the
 * errorFlowDocument application resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using NetExam.FlowDocExtension;
using System.Windows.Controls;
using System.Threading.Tasks;
using NetExamClient.Service;
using NetExam.DocFlowExtensions;

namespace NetExamClient
{
    public class StringToFlowDocumentConverter: IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strValue = value as string;
            if (strValue != null)
            {
                try
                {
                    // If the string parses to something other than a FlowDocument, document is
                    // null here and the Blocks access below throws into the catch.
                    FlowDocument document = XamlReader.Parse(strValue) as FlowDocument;

                    // Only top-level Paragraph blocks are scanned. ImageGuid inlines inside lists,
                    // tables or nested spans stay as they are.
                    for (int p = 0; p < document.Blocks.Count; p++)
                    {
                        var block = document.Blocks.ElementAt(p);

                        if (block is Paragraph)
                        {
                            var paragraph = block as Paragraph;
	                        // The indexes stay stable during the loop because ReplaceInline's
	                        // insert and remove run later, in a continuation queued to the UI
	                        // thread that is busy running this method.
	                        for (var i = 0; i < paragraph.Inlines.Count; i++)
	                        {
		                        var item = paragraph.Inlines.ElementAt(i);
		                        if (item is ImageGuid)
		                        {
			                        ReplaceInline(paragraph.Inlines, item as ImageGuid);
		                        }
	                        }
                        }
                    }

                    return document;
                }
                catch (Exception)
                {
                    try
                    {
                        // If this lookup throws, the user sees a message box and the binding gets
                        // null.
                        return App.Current.Resources["errorFlowDocument"] as FlowDocument;
                    }
                    catch (Exception)
                    {
                        MsgWindow.Show("Не удалось отобразить документ", "", MsgWindowType.Informaton);
                        return null;
                    }                    
                }
                
            }
            else
            {
                // A null or non-string value gives null.
                return null;
            }
        }

        private void ReplaceInline(InlineCollection coll, ImageGuid ig)
        {
            Guid id = ig.Guid;
            
            // Captured on the calling thread so the continuation can touch the inline collection,
            // which belongs to that thread. FromCurrentSynchronizationContext throws
            // InvalidOperationException when there is no current synchronization context.
            TaskScheduler uiThread = TaskScheduler.FromCurrentSynchronizationContext();

            // Image bytes are fetched off the UI thread, one task per placeholder.
            Task<byte[]>.Factory.StartNew(() => SrvClient.LoadImage(id))
                .ContinueWith(r =>
                {
                    // The placeholder stays; the error goes to the log.
                    if (r.IsFaulted)
                    {
                        Settings.ServiceSettings.LoggerWrite("LoadImage " + id + ": " + r.Exception.GetBaseException().Message);
                        return;
                    }
                    Image image = new Image();
                    // The size comes from the placeholder, so the image takes the space the
                    // document author gave it.
                    image.Width = ig.Width;
                    image.Height = ig.Height;
                    image.Source = Utils.ByteArrayToBitmapSource(r.Result);
                    // Insert before remove: the placeholder must still be in the collection to
                    // serve as the InsertAfter anchor.
                    coll.InsertAfter(ig, new InlineUIContainer(image));
                    coll.Remove(ig);

                }, uiThread);


            
        }

        /// <summary>
        /// The binding is one-way; this always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
