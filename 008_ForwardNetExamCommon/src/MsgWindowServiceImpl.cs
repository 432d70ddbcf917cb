/*
 * Implements IMsgWindowService by passing every call's arguments unchanged to the matching static
 * MsgWindow method and returning its result, so callers can depend on the interface while
 * MsgWindow does the showing; the class holds no fields.
 */
using System.Windows;
using NLog;
using Forward.Toolkit.WPF.Localization;

namespace Forward.NetExam.Common
{
    public class MsgWindowServiceImpl : IMsgWindowService
    {
        public bool? Show(Window owner, string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
        {
           return MsgWindow.Show(owner, msg, title, msgType);
        }
        public bool? Show(Window owner, string msg,string yes,string no, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
        {
             return MsgWindow.Show(owner, msg, yes, no, title, msgType);
        }

        public bool? Show(Window owner, LocalizableString text, LocalizableString title = null, MsgWindowType msgType = MsgWindowType.Informaton)
        {
             return MsgWindow.Show(owner, text, title, msgType);
        }

        /// <summary>
        /// This and the next overload take no owner and call MsgWindow.Show without one.
        /// </summary>
        public bool? Show(LocalizableString text, LocalizableString title = null, MsgWindowType msgType = MsgWindowType.Informaton)
        {
            return MsgWindow.Show(text, title, msgType);
        }

        public bool? Show(string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
        {
            return MsgWindow.Show(msg, title, msgType);
        }

        /// <summary>
        /// MsgWindow.Close is static, so this call is not tied to this instance or to one Show
        /// call.
        /// </summary>
        public void Close()
        {
            MsgWindow.Close();
        }
    }
}
