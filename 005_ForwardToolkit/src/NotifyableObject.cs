using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Forward.Toolkit.Extensions;

namespace Forward.Toolkit
{
    /// <summary>
    /// Base of objects that announce their property changes.
    /// </summary>
    public abstract class NotifyableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(Property.GetName(property));
        }

        /// <summary>
        /// Stores a new value; when it differs from the old one, announces the property and then
        /// runs <paramref name="onChanged"/>.
        /// </summary>
        protected void UpdateProperty<T>(Expression<Func<T>> property, ref T field, T value, Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;
            OnPropertyChanged(property);
            onChanged?.Invoke();
        }
    }

    public static class NotifyPropertyChangedExtensions
    {
        /// <summary>
        /// Stores a new value; when it differs from the old one, raises <paramref name="handler"/>
        /// for the property on behalf of <paramref name="source"/>.
        /// </summary>
        public static void UpdateProperty<TSource, T>(this TSource source, Expression<Func<TSource, T>> property, ref T field, T value, PropertyChangedEventHandler handler)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;
            handler?.Invoke(source, new PropertyChangedEventArgs(Property.GetName(property)));
        }
    }
}
