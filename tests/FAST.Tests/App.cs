// Starts the program once for the tests as its users do: Program.Main on its own UI thread, with the
// message loop the background loops marshal to; the main form is then FASTGlobals.MainFormCompact.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FAST.Tests
{
    static class App
    {
        static readonly Lazy<FASTMain> form = new Lazy<FASTMain>(Start);
        public static FASTMain Form => form.Value;

        static FASTMain Start()
        {
            Environment.CurrentDirectory = Path.GetDirectoryName(new Uri(typeof(FASTMain).Assembly.CodeBase).LocalPath);
            Environment.SetEnvironmentVariable("FAST_STUB_CATALOGUE", Path.Combine(Environment.CurrentDirectory, "astap"));
            // The stand-in site's longitude puts M13, where most tests point, two hours east of the meridian at any hour of the day
            double gmst = 18.697374558 + 24.06570982441908 * (DateTime.UtcNow - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays;
            Environment.SetEnvironmentVariable("FAST_STUB_SITE", "45," + Math.IEEERemainder((16.695 - 2 - gmst) * 15, 360).ToString(System.Globalization.CultureInfo.InvariantCulture));
            var main = typeof(FASTMain).Assembly.GetType("FAST.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            var ui = new Thread(() => main.Invoke(null, null)) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            for (int i = 0; i < 1200 && !(FASTGlobals.MainFormCompact?.IsHandleCreated == true && FASTGlobals.MainFormCompact.Visible); i++) Thread.Sleep(100);
            return FASTGlobals.MainFormCompact ?? throw new TimeoutException("the main window did not open");
        }

        /// <summary>Runs a FASTMain method (any access) on the UI thread, as its handlers run.</summary>
        public static object Call(string name, params object[] args) => Form.Invoke(new Func<object>(() =>
        {
            var m = typeof(FASTMain).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(x => x.Name == name && x.GetParameters().Length == args.Length);
            try { return m.Invoke(m.IsStatic ? null : Form, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }));

        /// <summary>A FASTMain field (a control, most often).</summary>
        public static T Field<T>(string name) => (T)typeof(FASTMain).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Form);

        /// <summary>Clicks through a designer-wired handler, as a user's click does.</summary>
        public static void Click(string handler) => Call(handler, Form, EventArgs.Empty);

        /// <summary>The newest lines of the main log, newest first.</summary>
        public static string Log(int lines) => (string)Form.Invoke(new Func<string>(() => string.Join("\n", Field<System.Windows.Forms.ListBox>("lsbLog").Items.Cast<object>().Reverse().Take(lines))));

        /// <summary>No connect or disconnect of the mount, camera, focuser or filter wheel is still running on its thread.</summary>
        public static bool DeviceThreadsIdle() => new[] { FASTGlobals.FASTThreads.ConnectMount, FASTGlobals.FASTThreads.ConnectCamera, FASTGlobals.FASTThreads.ConnectFocuser, FASTGlobals.FASTThreads.ConnectFilterWheel }.All(t => t?.IsAlive != true);

        public static bool WaitFor(Func<bool> done, int seconds = 60)
        {
            for (int i = 0; i < seconds * 10; i++) { if (done()) return true; Thread.Sleep(100); }
            return done();
        }
    }
}
