// Stand-in for Ookii.Dialogs and Ookii.Dialogs.WinForms (Vista-style common dialogs). FAST only imports
// the namespaces and calls none of their dialogs, so each holds its dialog type without members.
namespace Ookii.Dialogs
{
    public class VistaFolderBrowserDialog { }
}

namespace Ookii.Dialogs.WinForms
{
    public class VistaFolderBrowserDialog { }
}
