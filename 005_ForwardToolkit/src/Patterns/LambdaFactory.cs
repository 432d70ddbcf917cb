using System;

namespace Forward.Toolkit.Patterns
{
    /// <summary>A factory that makes each object by running the lambda it was given.</summary>
    public class LambdaFactory<T>
    {
        private readonly Func<T> _create;

        public LambdaFactory(Func<T> create)
        {
            _create = create;
        }

        public T Create()
        {
            return _create();
        }
    }
}
