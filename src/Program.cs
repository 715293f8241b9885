/*
 * Runs the Main form's message loop until that form closes.
 */
using System;
using System.Windows.Forms;

namespace CSVExtension
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Main());
        }
    }
}
