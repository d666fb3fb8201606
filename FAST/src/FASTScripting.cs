using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Script editor: one call per line, written <c>[Label =] Function(param, ...)</c>; blank lines
    /// and lines starting with // are skipped. Run parses the lines into
    /// FASTScripting.ScriptFunctions, runs them with FASTMain.ExecuteScript off the UI thread and
    /// then shows FASTScripting.ScriptOutput.
    /// </summary>
    public class FASTScripting : Form
    {
        private readonly TextBox txtScript = new() { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new Font("Consolas", 10f), WordWrap = false };
        private readonly TextBox txtOutput = new() { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Bottom, Height = 150, ReadOnly = true };
        private readonly Button btnRun = new() { Text = "Run", Dock = DockStyle.Bottom };

        public FASTScripting()
        {
            Text = "FAST - Scripting";
            Size = new Size(600, 500);
            Controls.Add(txtScript);
            Controls.Add(btnRun);
            Controls.Add(txtOutput);
            btnRun.Click += BtnRun_Click;
        }

        private void BtnRun_Click(object sender, System.EventArgs e)
        {
            FASTGlobals.FASTScripting.ScriptFunctions.Clear();
            foreach (var line in txtScript.Lines.Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("//")))
            {
                // "ra = FASTConvertRAToHHMMSS(83.8)" gives label "ra", function and one parameter.
                var open = line.IndexOf('(');
                var call = open < 0 ? line : line.Substring(0, open);
                var eq = call.IndexOf('=');
                var args = open < 0 ? "" : line.Substring(open + 1).TrimEnd(')', ' ');
                FASTGlobals.FASTScripting.ScriptFunctions.Add(new FASTGlobals.FASTScripting.ScriptFunctionsClass
                {
                    OutParamLabel = eq < 0 ? "" : call.Substring(0, eq).Trim(),
                    Function = call.Substring(eq + 1).Trim(),
                    InputParams = args.Split(',').Select(a => (object)a.Trim().Trim('"')).Where(a => (string)a != "").ToList()
                });
            }
            btnRun.Enabled = false;
            txtOutput.Text = "Running...";
            new Thread(() =>
            {
                // ExecuteScript catches the errors of the actions but not those of the assignments.
                try { FASTGlobals.MainFormCompact.ExecuteScript(); }
                catch { FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); }
                // The window may have been closed meanwhile: then the output is dropped.
                try
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        txtOutput.Lines = FASTGlobals.FASTScripting.ScriptOutput.Concat(new[] { "Script ended" }).ToArray();
                        btnRun.Enabled = true;
                    }));
                }
                catch { }
            }) { IsBackground = true }.Start();
        }
    }
}
