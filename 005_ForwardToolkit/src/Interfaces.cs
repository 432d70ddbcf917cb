using System;

namespace Forward.Toolkit
{
    /// <summary>Runs work on the thread that owns a UI dispatcher.</summary>
    public interface IDispatcher
    {
        bool IsAlive { get; }

        bool CheckAccess();

        void Invoke(Action action);

        void BeginInvoke(Action action);

        T Invoke<T>(Func<T> action);

        T Invoke<TArg, T>(Func<TArg, T> action, TArg arg);

        void BeginInvokeAfter(Action action, TimeSpan timeout);
    }

    /// <summary>An object whose users lock on its SyncRoot.</summary>
    public interface ISyncronizable
    {
        object SyncRoot { get; }
    }
}
