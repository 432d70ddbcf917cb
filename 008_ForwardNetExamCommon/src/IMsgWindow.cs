/*
 * Declares the contract for showing a message window: overloads that vary by optional owner
 * window, plain or localizable text and custom button captions, plus a Close call.
 */
using Forward.Toolkit.WPF.Localization;
using System.Windows;

namespace Forward.NetExam.Common;

public interface IMsgWindow
{
    bool? Show(Window owner, string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton);

    bool? Show(Window owner, string msg, string yes, string no, string title = "", MsgWindowType msgType = MsgWindowType.Informaton);

    /// <summary>
    /// The localizable overloads default the title to null, while the string overloads default it
    /// to an empty string.
    /// </summary>
    bool? Show(Window owner, LocalizableString text, LocalizableString? title = null, MsgWindowType msgType = MsgWindowType.Informaton);

    bool? Show(LocalizableString text, LocalizableString? title = null, MsgWindowType msgType = MsgWindowType.Informaton);

    bool? Show(string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton);

    void Close();
}
