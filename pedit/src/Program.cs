using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace pedit
{
    internal static class Program
    {
        /// <summary>
        /// Starts pedit in the current directory, where lib/, dtbmaster.ini and dtbserver.ini are
        /// looked for.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ResMan rm = new ResMan("pedit.src.strings", CultureInfo.CurrentUICulture.Name);
            Translate translate = new Translate(rm);
            String dir = Directory.GetCurrentDirectory();

            Application.Run(new peditw(rm, translate, new Master(dir, rm), new Server(dir, rm)));
        }
    }
}
