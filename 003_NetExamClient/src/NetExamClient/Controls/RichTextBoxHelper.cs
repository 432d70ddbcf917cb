/*
 * Lets a FlowDocument be bound to a RichTextBox through the attached Document property. Each
 * change copies the new document into the control's own Document. A null value is ignored, so the
 * control keeps its previous document.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace NetExamClient.Controls
{
	public class RichTextBoxHelper
	{
		public static readonly DependencyProperty DocumentProperty = DependencyProperty.RegisterAttached(
			"Document", typeof(FlowDocument), typeof(RichTextBoxHelper), new PropertyMetadata(OnDocumentChanged));

		public static FlowDocument GetDocument(DependencyObject dependencyObject)
		{
			return (FlowDocument)dependencyObject.GetValue(DocumentProperty);
		}

		public static void SetDocument(DependencyObject dependencyObject, FlowDocument Document)
		{
			dependencyObject.SetValue(DocumentProperty, Document);
		}

		private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The property only works on a RichTextBox; any other target fails at this cast.
			var control = (RichTextBox)d;
			if (e.NewValue != null) control.Document = (FlowDocument)e.NewValue;
		}
	}
}
