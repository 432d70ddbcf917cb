/*
 * Declares a message-box contract: Show overloads take plain or localizable text, an optional
 * owner window, title and message type, and return a nullable bool, while Close takes no
 * arguments.
 */
using System.Windows;

using Forward.Toolkit.WPF.Localization;

namespace Forward.NetExam.Common
{
    public interface IMsgWindowService
    {
        bool? Show(Window owner, string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton);

        /// <summary>
        /// Adds two strings, yes and no, before the optional title and type.
        /// </summary>
        bool? Show(Window owner, string msg, string yes, string no, string title = "", MsgWindowType msgType = MsgWindowType.Informaton);
       
        bool? Show(Window owner, LocalizableString text, LocalizableString title = null, MsgWindowType msgType = MsgWindowType.Informaton);

        bool? Show(LocalizableString text, LocalizableString title = null, MsgWindowType msgType = MsgWindowType.Informaton);

        bool? Show(string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton);

        void Close();
    }
}
