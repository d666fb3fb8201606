// Stand-in for MACTrackBarLib (MACTrackBar, a styled track bar): a plain Windows Forms TrackBar.
// FAST only imports the namespace; it sets and calls nothing of the control's own.
namespace MACTrackBarLib
{
    public class MACTrackBar : System.Windows.Forms.TrackBar { }
}
