/*
 * Runs the updater window inside a single-threaded message loop until it closes.
 */
using System;
using System.Windows.Forms;

namespace SolroNor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new SPQUpdater());
        }
    }
}
