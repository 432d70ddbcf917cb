using System.Windows;
using System.Windows.Controls;
using Forward.Toolkit.Extensions;

namespace Forward.NetExam.Shared
{
  public class ComboBoxEx : ComboBox
  {
    /// <summary>
    /// Dependency properties registered on ComboBoxEx so they can be styled and bound; the defaults
    /// are true, 0, double.MaxValue and 0.0.
    /// </summary>
    public static readonly DependencyProperty ShowTrimmedProperty = DependencyProperty.Register("ShowTrimmed", typeof(bool), typeof(ComboBoxEx), new UIPropertyMetadata(true));
    /// <summary>
    /// Zero means no limit: every item is shown.
    /// </summary>
    public static readonly DependencyProperty MaxItemsToShowProperty = DependencyProperty.Register("MaxItemsToShow", typeof(int), typeof(ComboBoxEx), new UIPropertyMetadata(0));
    /// <summary>
    /// With double.MaxValue as the default maximum and 0.0 as the minimum, the drop-down width is
    /// unconstrained unless either is set.
    /// </summary>
    public static readonly DependencyProperty MaxDropDownWidthProperty = DependencyProperty.Register("MaxDropDownWidth", typeof(double), typeof(ComboBoxEx), new UIPropertyMetadata(double.MaxValue));
    public static readonly DependencyProperty MinDropDownWidthProperty = DependencyProperty.Register("MinDropDownWidth", typeof(double), typeof(ComboBoxEx), new UIPropertyMetadata(0.0));

    static ComboBoxEx()
    {
      // Points the default style lookup at a style keyed by ComboBoxEx, which must exist in the
      // theme resources or the control renders without a template.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBoxEx), new FrameworkPropertyMetadata(typeof(ComboBoxEx)));
    }

    /// <summary>
    /// Gets or sets a value indicating whether to show trimmed combobox content instead of standard elliptical content.
    /// </summary>
    /// <value><c>true</c> if trimmed content should be shown; otherwise, <c>false</c>. The default value is <c>true</c>.</value>
    public bool ShowTrimmed
    {
      get { return (bool)GetValue(ShowTrimmedProperty); }
      set { SetValue(ShowTrimmedProperty, value); }
    }

    /// <summary>
    /// Gets or sets maximum items to be shown at a time.
    /// </summary>
    /// <value>The maximum amount of items to show at a time. <b>Note:</b> If this property is set to 0, it means that numerous items are allowed to show and all items will be shown.</value>
    public int MaxItemsToShow
    {
      get { return (int)GetValue(MaxItemsToShowProperty); }
      set { SetValue(MaxItemsToShowProperty, value); }
    }

    /// <summary>
    /// Gets or sets the maximum width of the dropdown.
    /// </summary>
    /// <value>The maximum width of the dropdown.</value>
    public double MaxDropDownWidth
    {
      get { return (double)GetValue(MaxDropDownWidthProperty); }
      set { SetValue(MaxDropDownWidthProperty, value); }
    }

    /// <summary>
    /// Gets or sets the minimum width of the dropdown.
    /// </summary>
    /// <value>The minimum width of the dropdown.</value>
    public double MinDropDownWidth
    {
      get { return (double)GetValue(MinDropDownWidthProperty); }
      set { SetValue(MinDropDownWidthProperty, value); }
    }
  }
}
