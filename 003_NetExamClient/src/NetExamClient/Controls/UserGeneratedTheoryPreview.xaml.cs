/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace NetExamClient.Controls
{
    public partial class UserGeneratedTheoryPreview : UserControl
    {
        public UserGeneratedTheoryPreview()
        {
            InitializeComponent();
        }
    }
}
