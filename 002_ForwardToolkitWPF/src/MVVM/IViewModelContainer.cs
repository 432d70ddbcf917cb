namespace Forward.Toolkit.WPF.MVVM
{
    /// <summary>A view that holds its view model.</summary>
    public interface IViewModelContainer<T>
    {
        T ViewModel { get; set; }
    }
}
