// Stand-in for Microsoft.WindowsAPICodePack (Dialogs, Shell, Shell.PropertySystem, Taskbar). FAST only
// imports these namespaces and calls none of their types, so each holds one type without members.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonOpenFileDialog { }
}

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject { }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public struct PropertyKey { }
}

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class TaskbarManager { }
}
