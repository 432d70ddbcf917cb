/*
 * Typed wrapper over the non-generic WeakReference whose Target and casting helpers hand back the
 * referent as T or a subtype, or null once it has been collected.
 */
using System;
using Forward.Toolkit.Extensions;
using System.Runtime.Serialization;

namespace Forward.Toolkit
{
    /// <summary>
    /// 一种可进行泛型Cast的WeakReference
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class WeakReference<T> : WeakReference where T:class
    {

        public WeakReference(object target) : base(target)
        {
        }

        public WeakReference(object target, bool trackResurrection) : base(target, trackResurrection)
        {
        }


        protected WeakReference(SerializationInfo info, StreamingContext context): base(info, context)
        {
        }

        public new T Target
        {
            // A live target that is not a T throws InvalidCastException, since the constructors
            // accept any object.
            get { return (T) base.Target; }
        }

        public static implicit operator WeakReference<T>(T obj)
        {
            return new WeakReference<T>(obj);
        }

        public TReturn Cast<TReturn>() where TReturn:T
        {
            return (TReturn) (IsAlive ? base.Target : null);
        }

        /// <summary>
        /// 尝试Cast或ToObj
        /// </summary>
        public TReturn TryCast<TReturn>(TReturn defaultValue = null) where TReturn:class
        {
            if(!IsAlive) return null;
            object val = base.Target;
            // An exact type match returns directly; anything else goes to the TryCast extension
            // along with the default.
            if(val is TReturn) return val as TReturn;

            return val.TryCast(defaultValue);
        }
    }
}
