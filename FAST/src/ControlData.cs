using System.Drawing;

namespace FAST
{
    /// <summary>
    /// Name, size, location and font of one control, as dumped and written to a layout file.
    /// </summary>
    public class ControlData
    {
        public string Name;
        public Size Size;
        public Point Location;
        public Font Font;
    }
}
