/*
 * Starts the action on a new foreground thread and returns at once without joining it.
 */
using System;
using System.Windows;
using NLog;
using System.Threading;


namespace ZalteRia
{
    public class NetExamHelper
    {

        static public void callFunctionFromThread(Action action)
        {
            Thread thread = new Thread(new ThreadStart(action));
            thread.Start();
        }

    }
}
