/*
 * Makes the shared MainViewModel.Current instance available as a property that views can bind to.
 */
using NetExamClient;
using Forward.Toolkit.MVVM;

namespace NetExam.Client.ViewModels
{
    public class ViewModelLocator : ViewModelBase
    {
        public MainViewModel MainViewModel
        {
            get { return MainViewModel.Current; }
        }
    }
}
