/*
 * Implements IMsgWindow by passing every call and its arguments unchanged to the matching static
 * member of MsgWindow, so code holding the interface gets the same behavior as direct static
 * calls.
 */
using Forward.Toolkit.WPF.Localization;
using System.Windows;

namespace Forward.NetExam.Common;

public class MsgWindowImpl : IMsgWindow
{
    public bool? Show(Window owner, string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
    {
        return MsgWindow.Show(owner, msg, title, msgType);
    }

    public bool? Show(Window owner, string msg, string yes, string no, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
    {
        return MsgWindow.Show(owner, msg, yes, no, title, msgType);
    }

    public bool? Show(Window owner, LocalizableString text, LocalizableString? title = null, MsgWindowType msgType = MsgWindowType.Informaton)
    {
        return MsgWindow.Show(owner, text, title, msgType);
    }

    /// <summary>
    /// The overloads without an owner pass MsgWindow.Show no window at all.
    /// </summary>
    public bool? Show(LocalizableString text, LocalizableString? title = null, MsgWindowType msgType = MsgWindowType.Informaton)
    {
        return MsgWindow.Show(text, title, msgType);
    }

    public bool? Show(string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
    {
        return MsgWindow.Show(msg, title, msgType);
    }

    /// <summary>
    /// This class keeps no state, so it cannot target one shown window; which window closes is left
    /// to MsgWindow.Close.
    /// </summary>
    public void Close()
    {
        MsgWindow.Close();
    }
}
