namespace Forward.Toolkit.MVVM
{
    /// <summary>Base of the view models: notifying.</summary>
    public abstract class ViewModelBase : NotifyableObject
    {
    }
}
