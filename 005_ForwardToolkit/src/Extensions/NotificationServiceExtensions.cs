/*
 * Pushes a notification built from a title and a body. The plain-string overload wraps each string
 * in a LocalizableString and forwards to the localizable overload, which builds a
 * SimpleNotificationMessage and passes it to the service.
 */
using Forward.Toolkit.Localization;
using Forward.Toolkit.Notifications;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对通知服务的扩展操作。</summary>
    public static class NotificationServiceExtensions
    {
        /// <summary>推送一条包含了指定的标题和正文的消息。</summary>
        /// <param name="svc">要对其进行操作的通知服务。</param>
        /// <param name="title">消息的标题。</param>
        /// <param name="text">消息的正文。</param>
        public static void PushMessage(this INotificationService svc, string title, string text)
        {
            // Each string is used as both the resource ID and the default value of its
            // LocalizableString.
            svc.PushMessage(new LocalizableString(){DefaultValue = title, ResourceID = title}, new LocalizableString(){DefaultValue = text, ResourceID = text});
        }

        /// <summary>推送一条包含了指定的标题和正文的消息。</summary>
        /// <param name="svc">要对其进行操作的通知服务。</param>
        /// <param name="title">消息的标题。</param>
        /// <param name="text">消息的正文。</param>
        public static void PushMessage(this INotificationService svc, LocalizableString title, LocalizableString text)
        {
            svc.PushMessage(new SimpleNotificationMessage(title, text));
        }
    }
}
