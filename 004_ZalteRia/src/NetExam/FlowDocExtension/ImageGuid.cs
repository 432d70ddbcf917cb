using System;
using System.Windows;
using System.Windows.Documents;

namespace NetExam.FlowDocExtension
{
    /// <summary>
    /// Inline element that carries an image identifier and size as dependency properties, so they
    /// can be set in XAML and bound.
    /// </summary>
    public class ImageGuid : Inline
    {
        public ImageGuid()
        {

        }

        /// <summary>
        /// Defaults to 0.0. Values passed to SetValue must be doubles, because an int does not
        /// match the registered type.
        /// </summary>
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Width.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width",
                                         typeof(double),
                                         typeof(ImageGuid),
                                         new UIPropertyMetadata(0.0));

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Height.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height",
                                         typeof(double),
                                         typeof(ImageGuid),
                                         new UIPropertyMetadata(0.0));

        public string Id
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Id.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id",
                                         typeof(string),
                                         typeof(ImageGuid),
                                         new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Id is parsed on every read. A null, empty or malformed Id gives Guid.Empty instead of
        /// throwing, so callers must treat Guid.Empty as no image.
        /// </summary>
        public Guid Guid
        {
            get
            {
                Guid guid;
                if (!Guid.TryParse(this.Id, out guid))
                {
                    return Guid.Empty;
                }

                return guid;
            }
        }
    }
}
