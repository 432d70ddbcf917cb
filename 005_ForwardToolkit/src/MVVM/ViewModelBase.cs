using System;

namespace Forward.Toolkit.MVVM
{
    /// <summary>Base of the view models: notifying and disposable.</summary>
    public abstract class ViewModelBase : NotifyableObject, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
