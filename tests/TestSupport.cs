using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

// The tests share the current directory, the thread's UI culture and the message loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pedit.tests
{
    internal static class TestSupport
    {
        public static ResMan english = new ResMan("pedit.src.strings", "en");

        /// <summary>
        /// Runs p_action, answers each message box it opens with p_answer and returns their
        /// captions.
        /// </summary>
        public static List<String> answer(DialogResult p_answer, Action p_action)
        {
            List<String> captions = new List<String>();
            Timer timer = new Timer();

            timer.Interval = 20;
            timer.Tick += (s, e) =>
            {
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    if (form.Modal && form.DialogResult == DialogResult.None)
                    {
                        captions.Add(form.Text);
                        form.DialogResult = p_answer;
                    }
                }
            };
            timer.Start();
            try { p_action(); }
            finally { timer.Dispose(); }
            return captions;
        }

        public static String tempDir()
        {
            String dir = Path.Combine(Path.GetTempPath(), "pedit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static String entry(String p_first, String p_second)
        {
            return p_first.PadRight(24) + p_second.PadRight(24);
        }

        /// <summary>
        /// Writes p_lines to p_name in a new folder and opens it in a model, as File > Open does.
        /// </summary>
        public static model open(String p_name, params String[] p_lines)
        {
            String file = Path.Combine(tempDir(), p_name);
            File.WriteAllLines(file, p_lines);

            model m = new model(english, new Translate(english));
            m.Filename = file;
            Assert.True(m.read());
            return m;
        }
    }
}
