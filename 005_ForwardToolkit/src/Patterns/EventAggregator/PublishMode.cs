namespace Forward.Toolkit.Patterns.EventAggregator
{
    /// <summary>
    /// Defines the publish the event behavior.
    /// </summary>
    public enum PublishMode
    {
        /// <summary>
        /// Defines the Invoke behavior.
        /// </summary>
        Invoke,

        /// <summary>
        /// Defines the Post behavior.
        /// </summary>
        Post,

        /// <summary>
        /// Defines exceptional behavior where event is always executed on a new thread.
        /// </summary>
        NewThread,
    }
}
