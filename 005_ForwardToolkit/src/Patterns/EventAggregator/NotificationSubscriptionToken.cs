using System;

namespace Forward.Toolkit.Patterns.EventAggregator
{
    /// <summary>
    /// Represents a subscription token of the Notification.
    /// </summary>
    /// <typeparam name="TEvent">The type of event.</typeparam>
    internal class NotificationSubscriptionToken<TEvent> : SubscriptionToken where TEvent : Notification
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationSubscriptionToken&lt;TEvent&gt;"/> class.
        /// </summary>
        /// <param name="invokator">The action to be proxy.</param>
        /// <param name="keepSubscriberAlive">If true, when this subscriber is pushed to the end of the stack of Invocation List will be kept even if the reference is collected. Otherwise, it will have its first occurrence removed.</param>
        public NotificationSubscriptionToken(Action invokator, bool keepSubscriberAlive) : base(invokator, typeof(TEvent), keepSubscriberAlive)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the action associated with this subscription.
        /// </summary>
        public Action Delegate
        {
            // The cast cannot fail because the constructor only accepts a parameterless Action.
            // Notification subscribers carry no event data, so this token exposes no typed
            // argument.
            get { return (Action)base.Delegate; }
        }

        #endregion
    }
}
