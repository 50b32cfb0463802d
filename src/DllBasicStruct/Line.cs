using System;
using System.Drawing;

namespace DllBasicStruct
{
    /// <summary>
    /// A line segment from one point to another. DllFile.writeNew(List&lt;Line&gt;) writes each one
    /// as a row, in the same text form that System.Drawing gives its own points.
    /// </summary>
    public class Line
    {
        private Point start;
        private Point end;

        public Line(Point start, Point end)
        {
            this.start = start;
            this.end = end;
        }

        public override String ToString()
        {
            // A Line from (1,2) to (3,4) gives "{X=1,Y=2},{X=3,Y=4}".
            return start.ToString() + "," + end.ToString();
        }
    }
}
