/*
 * An attached property that lets XAML bind HTML text to a WebBrowser, which has no bindable
 * content property. Each new value makes the browser navigate to that string.
 */
using System.Windows;

namespace NetExamClient.Controls
{
    public class WebBrowserHelper
    {
        public static readonly DependencyProperty DocumentTextProperty = DependencyProperty.RegisterAttached(
            "DocumentText",
            typeof(string),
            typeof(WebBrowserHelper),
            new PropertyMetadata(OnDocumentTextChanged));

        public static string GetDocumentText(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(DocumentTextProperty);
        }

        public static void SetDocumentText(DependencyObject dependencyObject, string DocumentText)
        {
            dependencyObject.SetValue(DocumentTextProperty, DocumentText);
        }

        private static void OnDocumentTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The target must be a WebBrowser; attaching to anything else makes this cast throw.
            var webBrowser = ((System.Windows.Controls.WebBrowser)d);
            // A null value is ignored, so the previous page stays shown.
            if (e.NewValue != null) webBrowser.NavigateToString((string)e.NewValue);
        }
    }
}
