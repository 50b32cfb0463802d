/*
 * xUnit tests that pin down the DllFile static helpers: each test writes small files into its own
 * temporary folder, calls the helpers, and checks the resulting files, names, sizes and read
 * results. Names strips folders and sorts, so comparisons do not depend on listing order. Two
 * reads run in a Task bounded by Wait(5000), so a read that never ends fails the test instead of
 * stalling it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using DllBasicStruct;
using Xunit;

namespace DllFile.Tests
{
    // Each test gets a fresh folder of its own, ending with a separator as moveDir and copyDir
    // want, and the folder is removed after the test.
    public class DllFileTest : IDisposable
    {
        /// <summary>
        /// The Guid keeps runs from sharing a folder, and paths are then built by plain
        /// concatenation such as dir + "a.txt".
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "DllFileTest-" + Guid.NewGuid()) + "/";
        /// <summary>
        /// Expected text uses the platform newline, which the writers are asserted to end rows
        /// with.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        public DllFileTest()
        {
            // xUnit builds a new instance for each test, so this runs once per test.
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Recursive, so subfolders a test made go too; copies written under the startup folder
            // lie outside it.
            Directory.Delete(dir, true);
        }

        private string Write(string name, string content)
        {
            File.WriteAllText(dir + name, content);
            return dir + name;
        }

        private static string[] Names(IEnumerable<string> paths)
        {
            return paths.Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void CopyToAnotherFileCopiesIntoTempUnderStartupPathWithAFreshName()
        {
            // The copies land in this folder, as the directory assertion below checks, so it is
            // made first.
            DllFile.mkDir(Application.StartupPath + "/temp");
            string src = Write("a.png", "picture");

            string first = DllFile.copyToAnotherFile(src, ".png");
            string second = DllFile.copyToAnotherFile(src, ".png");

            // Copying the same source twice yields two distinct paths, so neither copy overwrites
            // the other.
            Assert.NotEqual(first, second);
            foreach (string copy in new[] { first, second })
            {
                // Both sides go through GetFullPath, so a relative StartupPath or mixed separators
                // cannot make the same folder compare unequal.
                Assert.Equal(Path.GetFullPath(Application.StartupPath + "/temp"), Path.GetDirectoryName(Path.GetFullPath(copy)));
                Assert.EndsWith(".png", copy);
                Assert.Equal("picture", File.ReadAllText(copy));
                // Dispose only clears dir, so copies made here are removed by hand.
                File.Delete(copy);
            }
        }

        [Fact]
        public void CopyMoveRenameDeleteAndExists()
        {
            string a = Write("a.txt", "A");
            string b = Write("b.txt", "B");

            // Afterwards a.txt is deleted, b.txt is moved to d.txt and c.txt is renamed to e.txt,
            // so only d.txt and e.txt remain.
            DllFile.CopyFile(a, dir + "c.txt");
            DllFile.moveFile(b, dir + "d.txt");
            DllFile.reName(dir + "c.txt", dir + "e.txt");
            DllFile.deleteFile(a);

            Assert.False(DllFile.checkFileExists(a));
            Assert.False(DllFile.checkFileExists(b));
            Assert.False(DllFile.checkFileExists(dir + "c.txt"));
            Assert.Equal("B", File.ReadAllText(dir + "d.txt"));
            Assert.Equal("A", File.ReadAllText(dir + "e.txt"));
        }

        [Fact]
        public void MkDirAndListFilesAndSubfolders()
        {
            DllFile.mkDir(dir + "sub1");
            DllFile.mkDir(dir + "sub2");
            Write("a.txt", "");
            Write("b.txt", "");
            Write("c.log", "");

            // The pattern overload keeps only .txt files; without a pattern every file comes back,
            // and getSubDir returns the two folders but no files.
            Assert.Equal(new[] { "a.txt", "b.txt" }, Names(DllFile.getFileNameList(dir, "*.txt")));
            Assert.Equal(new[] { "a.txt", "b.txt", "c.log" }, Names(DllFile.getFileNameList(dir)));
            Assert.Equal(new[] { "sub1", "sub2" }, Names(DllFile.getSubDir(dir)));
        }

        [Fact]
        public void CopyDirAndMoveDir()
        {
            Directory.CreateDirectory(dir + "src");
            Directory.CreateDirectory(dir + "copy");
            Directory.CreateDirectory(dir + "move");
            File.WriteAllText(dir + "src/a.txt", "A");
            File.WriteAllText(dir + "src/b.txt", "B");

            DllFile.copyDir(dir + "src", dir + "copy/");
            // copyDir leaves the source files in place, unlike moveDir next.
            Assert.Equal(new[] { "a.txt", "b.txt" }, Names(Directory.GetFiles(dir + "src")));
            DllFile.moveDir(dir + "src", dir + "move/");

            // The src folder itself survives moveDir, since GetFiles on it succeeds, but it holds
            // no files.
            Assert.Empty(Directory.GetFiles(dir + "src"));
            Assert.Equal("A", File.ReadAllText(dir + "copy/a.txt"));
            Assert.Equal("B", File.ReadAllText(dir + "copy/b.txt"));
            Assert.Equal("A", File.ReadAllText(dir + "move/a.txt"));
            Assert.Equal("B", File.ReadAllText(dir + "move/b.txt"));
        }

        [Fact]
        public void DeleteFilesByPatternAndByAge()
        {
            Write("a.tmp", "");
            Write("b.tmp", "");
            Write("old.txt", "");
            Write("young.txt", "");
            // Under Mono on Linux a file's creation time follows an older last write time.
            File.SetLastWriteTime(dir + "old.txt", DateTime.Now.AddHours(-2));

            DllFile.deleteFilesInDir(dir, "*.tmp");
            Assert.Equal(new[] { "old.txt", "young.txt" }, Names(Directory.GetFiles(dir)));
            // old.txt is two hours old and young.txt was just written, so a limit of 3600 falls
            // between them and only old.txt is removed.
            DllFile.deleteOldFilesInDir(dir, 3600);

            Assert.Equal(new[] { "young.txt" }, Names(Directory.GetFiles(dir)));
        }

        [Fact]
        public void FileFacts()
        {
            string small = Write("small.txt", "0123456789");
            string big = Write("big.txt", new string('x', 2047));

            Assert.Equal(10, DllFile.getFileInfo(small).Length);
            Assert.Equal(1, DllFile.getFileLength(small));
            Assert.Equal(2, DllFile.getFileLength(big));
            Assert.Equal(10, DllFile.getFileBytes(small));
            Assert.Equal(2047, DllFile.getFileBytes(big));
            Assert.Equal("big.txt", DllFile.getNoPathFileName(big));
        }

        [Fact]
        public void ReadNonEmptyLinesInDefaultAndNamedEncoding()
        {
            string plain = Write("plain.txt", "one\n\ntwo\n");
            string chinese = dir + "gb.txt";
            File.WriteAllBytes(chinese, Encoding.GetEncoding("gb2312").GetBytes("中文\n\n文件\n"));

            // Empty lines are dropped: "one\n\ntwo\n" reads as two entries, loadText joins them
            // with nothing between, and loadTextWithRowSplit ends each with NL.
            Assert.Equal(new[] { "one", "two" }, DllFile.loadFileInfo(plain));
            Assert.Equal("onetwo", DllFile.loadText(plain));
            Assert.Equal("one" + NL + "two" + NL, DllFile.loadTextWithRowSplit(plain));
            // With a named encoding the bytes decode as gb2312, and the row-split text ends each
            // row with a literal \r\n rather than NL.
            Assert.Equal(new[] { "中文", "文件" }, DllFile.loadFileInfo(chinese, "gb2312"));
            Assert.Equal("中文\r\n文件\r\n", DllFile.loadTextWithRowSplit(chinese, "gb2312"));
            // An unknown encoding name throws instead of retrying for ever.
            Task<List<string>> unknown = Task.Run(() => DllFile.loadFileInfo(plain, "no-such-encoding"));
            // Wait rethrows the task's exception inside an AggregateException; if the read never
            // ended, Wait would return false and Assert.Throws would fail.
            Assert.IsAssignableFrom<ArgumentException>(Assert.Throws<AggregateException>(() => unknown.Wait(5000)).InnerException);
        }

        [Fact]
        public void LoadIntParaJoinsTheLinesIntoOneNumber()
        {
            // The empty line is dropped and "12" and "34" are joined into "1234" before parsing,
            // giving 1234.
            Assert.Equal(1234, DllFile.loadIntPara(Write("para.txt", "12\n\n34\n")));
        }

        [Fact]
        public void LoadWordVectorKeepsKeysOfTwoOrThreeCharacters()
        {
            // Traced: "ab" and "xyz" are kept with the rest of the line as the value; the empty
            // line and "nospace" have no key; "q" and "long" are too short or too long; the second
            // "xyz" replaces 0.3 with 0.4.
            string fileName = Write("vec.txt", "ab 0.1 0.2\nxyz 0.3\n\nnospace\nq 1\nlong 2\nxyz 0.4\n");

            // A repeated key must not make the read start again for ever.
            Task<Hashtable> read = Task.Run(() => DllFile.loadWordVector(fileName));
            // Wait returns false if the read is still going after five seconds.
            Assert.True(read.Wait(5000));
            Hashtable table = read.Result;

            Assert.Equal(2, table.Count);
            Assert.Equal("0.1 0.2", table["ab"]);
            Assert.Equal("0.4", table["xyz"]);
            // A missing file gives an empty table rather than an exception.
            Assert.Empty(DllFile.loadWordVector(dir + "missing.txt"));
        }

        [Fact]
        public void WriteText()
        {
            DllFile.writeNew("one", dir + "string.txt");
            // The null entry is skipped, so list.txt holds just a and b.
            DllFile.writeNew(new List<string> { "a", null, "b" }, dir + "list.txt");
            DllFile.writeNew(new List<int> { 1, -2 }, dir + "ints.txt");
            DllFile.writeStringList(new List<string> { "c", "d" }, dir + "strlist.txt");
            DllFile.writeStringList(new[] { "e", "f" }, dir + "array.txt");
            // These two write the text as given, with no trailing newline.
            DllFile.writeOneLine("g h", dir + "oneline.txt");
            DllFile.writeNew_withoutLn("i j", dir + "withoutln.txt");

            Assert.Equal("one" + NL, File.ReadAllText(dir + "string.txt"));
            Assert.Equal("a" + NL + "b" + NL, File.ReadAllText(dir + "list.txt"));
            Assert.Equal("1" + NL + "-2" + NL, File.ReadAllText(dir + "ints.txt"));
            Assert.Equal("c" + NL + "d" + NL, File.ReadAllText(dir + "strlist.txt"));
            Assert.Equal("e" + NL + "f" + NL, File.ReadAllText(dir + "array.txt"));
            Assert.Equal("g h", File.ReadAllText(dir + "oneline.txt"));
            Assert.Equal("i j", File.ReadAllText(dir + "withoutln.txt"));
        }

        [Fact]
        public void WriteRectanglesAndLinesOneARow()
        {
            List<Rectangle> rects = new List<Rectangle> { new Rectangle(0, 0, 10, 5), new Rectangle(1, 2, 3, 4) };
            List<Line> lines = new List<Line>
            {
                new Line(new Point(1, 2), new Point(3, 4)),
                null,
                new Line(new Point(-5, 0), new Point(6, 70)),
            };

            DllFile.writeNewRect(rects, dir + "plain.txt");
            // Passing true prefixes each row with its 1-based number and a comma.
            DllFile.writeNewRect(rects, dir + "numbered.txt", true);
            DllFile.writeNew(rects, dir + "rects.txt");
            // The null Line writes no row, leaving two rows for three entries.
            DllFile.writeNew(lines, dir + "lines.txt");

            string[] rows = { "{X=0,Y=0,Width=10,Height=5}", "{X=1,Y=2,Width=3,Height=4}" };
            Assert.Equal(rows, File.ReadAllLines(dir + "plain.txt"));
            Assert.Equal(new[] { "1," + rows[0], "2," + rows[1] }, File.ReadAllLines(dir + "numbered.txt"));
            Assert.Equal(rows, File.ReadAllLines(dir + "rects.txt"));
            Assert.Equal(new[] { "{X=1,Y=2},{X=3,Y=4}", "{X=-5,Y=0},{X=6,Y=70}" }, File.ReadAllLines(dir + "lines.txt"));
        }

        [Fact]
        public void AppendAndEditLines()
        {
            string fileName = dir + "log.txt";

            DllFile.addString(fileName, "a");
            DllFile.addString(fileName, "b");
            // FileAdd with false still appends after a and b instead of replacing the file.
            DllFile.FileAdd(fileName, "c", false);
            // The index is zero-based: 1 replaces the second line, b.
            DllFile.editString(fileName, 1, "B");

            Assert.Equal("a" + NL + "B" + NL + "c" + NL, File.ReadAllText(fileName));
        }

        [Fact]
        public void WriteAndReadBytes()
        {
            string fileName = dir + "data.bin";

            DllFile.writeBytesNew(new byte[] { 9, 9, 9, 9 }, fileName);
            // The second write replaces the whole file: three bytes remain, with no trailing 9
            // left from the first.
            DllFile.writeBytesNew(new byte[] { 0, 1, 255 }, fileName);

            Assert.Equal(new byte[] { 0, 1, 255 }, DllFile.LoadBytes(fileName));
        }

        [Fact]
        public void MissingFileReadsAsEmpty()
        {
            string missing = dir + "missing.txt";

            Assert.Empty(DllFile.loadFileInfo(missing));
            Assert.Empty(DllFile.loadFileInfo(missing, "gb2312"));
            Assert.Equal("", DllFile.loadText(missing));
            // Reading a missing file must not create it.
            Assert.False(File.Exists(missing));
        }

        [Fact]
        public void ReadErrorsThrow()
        {
            Assert.Throws<FormatException>(() => DllFile.loadIntPara(Write("para.txt", "twelve")));
            // A missing file also gives FormatException, while LoadBytes on a missing file gives
            // FileNotFoundException.
            Assert.Throws<FormatException>(() => DllFile.loadIntPara(dir + "missing.txt"));
            Assert.Throws<FileNotFoundException>(() => DllFile.LoadBytes(dir + "missing.bin"));
        }

        [Fact]
        public void SizeInKilobytesAndNameWithoutPath()
        {
            // The asserted sizes fit whole kilobytes plus one: 0/1024 = 0 gives 1, 1023/1024 = 0
            // gives 1, 1024/1024 = 1 gives 2.
            Assert.Equal(1, DllFile.getFileLength(Write("0.bin", "")));
            Assert.Equal(1, DllFile.getFileLength(Write("1023.bin", new string('x', 1023))));
            Assert.Equal(2, DllFile.getFileLength(Write("1024.bin", new string('x', 1024))));
            Assert.Equal("b.txt", DllFile.getNoPathFileName("C:\\a\\b.txt"));
            // Both backslash and slash count as separators, and a name with no folder comes back
            // unchanged.
            Assert.Equal("b.txt", DllFile.getNoPathFileName("C:\\a/b.txt"));
            Assert.Equal("b.txt", DllFile.getNoPathFileName("b.txt"));
        }

        [Fact]
        public void EditStringCreatesAMissingFileAndCountsOnlyNonEmptyLines()
        {
            // Index 5 is past the end of a missing file, yet the file is created holding only the
            // new line.
            DllFile.editString(dir + "new.txt", 5, "only");
            // Only non-empty lines are counted, so index 1 is b, and the blank lines are gone
            // after the rewrite.
            DllFile.editString(Write("old.txt", "a\n\nb\n\nc\n"), 1, "B");

            Assert.Equal("only" + NL, File.ReadAllText(dir + "new.txt"));
            Assert.Equal("a" + NL + "B" + NL + "c" + NL, File.ReadAllText(dir + "old.txt"));
        }

        [Fact]
        public void MoveDirGoesOnPastATargetThatExists()
        {
            Directory.CreateDirectory(dir + "src");
            Directory.CreateDirectory(dir + "obj");
            File.WriteAllText(dir + "src/a.txt", "new");
            File.WriteAllText(dir + "src/b.txt", "B");
            File.WriteAllText(dir + "obj/a.txt", "old");

            // obj/a.txt already exists, so a.txt stays in src and the target keeps its old
            // content, while b.txt still moves.
            DllFile.moveDir(dir + "src", dir + "obj/");

            Assert.Equal("new", File.ReadAllText(dir + "src/a.txt"));
            Assert.Equal("old", File.ReadAllText(dir + "obj/a.txt"));
            Assert.Equal("B", File.ReadAllText(dir + "obj/b.txt"));
        }

        [Fact]
        public void NullListWritesOneEmptyLine()
        {
            // The casts pick each writeNew overload; every null list gives a file holding a single
            // newline.
            DllFile.writeNew((List<string>)null, dir + "strings.txt");
            DllFile.writeNew((List<int>)null, dir + "ints.txt");
            DllFile.writeNew((List<Rectangle>)null, dir + "rects.txt");
            DllFile.writeNew((List<Line>)null, dir + "lines.txt");

            foreach (string name in new[] { "strings.txt", "ints.txt", "rects.txt", "lines.txt" })
            {
                Assert.Equal(NL, File.ReadAllText(dir + name));
            }
        }
    }
}
