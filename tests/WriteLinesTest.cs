using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DllBasicStruct;
using Xunit;

namespace DllFile.Tests
{
    public class WriteLinesTest
    {
        [Fact]
        public void WriteNewWritesOneRowPerLineAndSkipsNull()
        {
            string fileName = Path.GetTempFileName();
            List<Line> lines = new List<Line>
            {
                new Line(new Point(1, 2), new Point(3, 4)),
                null,
                new Line(new Point(-5, 0), new Point(6, 70)),
            };

            DllFile.writeNew(lines, fileName);

            Assert.Equal(new[] { "{X=1,Y=2},{X=3,Y=4}", "{X=-5,Y=0},{X=6,Y=70}" }, File.ReadAllLines(fileName));
            File.Delete(fileName);
        }
    }
}
