using System;

namespace Forward.Toolkit.Patterns.EventAggregator
{
    /// <summary>
    /// Represents a subscription token of the CompositEvent.
    /// </summary>
    /// <typeparam name="TEvent">The type of event.</typeparam>
    /// <typeparam name="TEventArgs">The type of argument.</typeparam>
    internal class CompositSubscriptionToken<TEvent, TEventArgs> : SubscriptionToken where TEvent : CompositEvent<TEventArgs>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositSubscriptionToken&lt;TEvent, TEventArgs&gt;"/> class.
        /// </summary>
        /// <param name="invokator">The action to be proxy.</param>
        /// <param name="keepSubscriberAlive">If true, when this subscriber is pushed to the end of the stack of Invocation List will be kept even if the reference is collected. Otherwise, it will have its first occurrence removed.</param>
        public CompositSubscriptionToken(Action<TEventArgs> invokator, bool keepSubscriberAlive) : base(invokator, typeof(TEvent), keepSubscriberAlive)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the action associated with this subscription.
        /// </summary>
        public Action<TEventArgs> Delegate
        {
            // The cast relies on the constructor, which only accepts an Action<TEventArgs>, so
            // base.Delegate always holds that type here. Subscribers to a
            // CompositEvent<TEventArgs> receive the event data through this typed action.
            get { return (Action<TEventArgs>)base.Delegate; }
        }

        #endregion
    }
}
