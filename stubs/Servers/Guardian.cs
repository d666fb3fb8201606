// Stand-in for FAST Guardian, the watchdog FAST starts beside itself as FASTGuardian.exe when a session starts with the
// Guardian enabled (FASTMain.SessionExecution.cs executesession): <polling ms> <FAST.exe> <session-active file> <must-restart file>
// <alive file> <max gap ms> <log folder>. While the session-active file exists it looks at the alive file every polling
// period; once that file is gone or older than the max gap it ends FAST (the process that started it) and starts FAST.exe
// again, which resumes the session the must-restart file names (checkIfResumeFromDeviceFailures). It logs in the log folder.
// FAST quotes the paths, so they come whole, with the backslashes of its Windows paths, which are read here as '/'.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace FASTStubs.Servers;

public static class Guardian
{
    public static int Run(string[] a)
    {
        a = a.Select(x => x.Replace('\\', '/')).ToArray();
        int polling = int.Parse(a[0]), gap = int.Parse(a[5]);
        // The parent process: the fourth field of /proc/self/stat
        var fast = Process.GetProcessById(int.Parse(File.ReadAllText("/proc/self/stat").Split(')')[1].Split(' ')[2]));
        var log = $@"{a[6]}\GuardianLog_{FASTTools.Tools.GetTimeStamp()}.txt";
        void Log(string s) => File.AppendAllText(log, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {s}{Environment.NewLine}");
        Log($"Watching FAST (process {fast.Id}) while {a[2]} exists: {a[4]} every {polling} ms, max gap {gap} ms");
        while (File.Exists(a[2]))
        {
            Thread.Sleep(polling);
            if (!File.Exists(a[2]) || File.Exists(a[4]) && (DateTime.Now - File.GetLastWriteTime(a[4])).TotalMilliseconds <= gap) continue;
            Log(File.Exists(a[4]) ? $"FAST last alive at {File.GetLastWriteTime(a[4]):HH:mm:ss}: ending it" : "No alive file: ending FAST");
            if (!fast.HasExited) fast.Kill();
            fast.WaitForExit();
            Log($"Starting {a[1]} again (process {Process.Start(a[1]).Id}), to resume {(File.Exists(a[3]) ? File.ReadAllText(a[3]) : "no session")}");
            return 0;
        }
        Log("The session has ended");
        return 0;
    }
}
