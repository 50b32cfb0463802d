/*
 * Static helpers built on System.IO read and write whole text and byte files, append to files, and
 * copy, move and delete files and folder contents. Reads go through loadFileInfo, which returns
 * the non-empty lines and an empty list for a missing file; the text, number and line-edit helpers
 * build on it. Most writers replace the target through a new StreamWriter, writing one line per
 * item, while addString and FileAdd append. Many methods catch exceptions and print the message
 * and stack trace to the console instead of throwing, so callers get no error back from those
 * paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using DllBasicStruct;

namespace DllFile
{
    /// <summary>
    /// Every member is static and the class keeps no fields, so calls share no state beyond the
    /// files themselves.
    /// </summary>
    public class DllFile
    {
        /// <summary>
        /// Copies the file to a GUID-named file in the temp folder under the startup path and
        /// returns that new path, so the caller can use a copy without touching the source. The
        /// temp folder must already exist, or the copy throws.
        /// </summary>
        public static string copyToAnotherFile(String fileName, String ext = ".jpg")
        {
            // The extension defaults to ".jpg" whatever the source type is, and the GUID makes
            // each call produce a distinct name.
            String objFile = Application.StartupPath + "/temp/" + Guid.NewGuid() + ext;
            CopyFile(fileName, objFile);
            return objFile;
        }
        public static void moveFile(string srcPath, string objPath)
        {
            File.Move(srcPath, objPath);
        }

        /// <summary>
        /// Deletes each file directly in the folder whose creation time is more than oldSeconds
        /// before now. With oldSeconds 3600, a file created two hours ago (7200 seconds) is removed
        /// and one created 30 minutes ago is kept.
        /// </summary>
        public static void deleteOldFilesInDir(string path, int oldSeconds)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] fileInfos = dir.GetFiles();
                for (int i = 0; i < fileInfos.Length; i++)
                {
                    FileInfo fileInfo = fileInfos[i];
                    DateTime createTime = fileInfo.CreationTime;
                    // The comparison is strict and uses CreationTime, not the last write time, so
                    // a file that was rewritten recently can still count as old.
                    if (DateTime.Now.Subtract(createTime).TotalSeconds > oldSeconds)
                    {
                        String fileName = fileInfo.FullName;
                        // deleteFile prints and swallows errors for single files, so one locked
                        // file does not stop the loop.
                        deleteFile(fileName);
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Deletes the files matching the filter in the folder only, not in subfolders. Per-file
        /// errors are printed by deleteFile, and folder errors are printed here.
        /// </summary>
        public static void deleteFilesInDir(string path, string filter = "*.*")
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] fileInfos = dir.GetFiles(filter);
                for (int i = 0; i < fileInfos.Length; i++)
                {
                    FileInfo fileInfo = fileInfos[i];
                    String fileName = fileInfo.FullName;
                    deleteFile(fileName);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        public static System.IO.FileInfo getFileInfo(string fileName)
        {
            return new FileInfo(fileName);
        }
        /// <summary>
        /// Returns the size in kilobytes, rounded by integer division and then always increased by
        /// one: 2048 bytes gives 3, 1023 bytes gives 1, and an empty file gives 1.
        /// </summary>
        public static int getFileLength(String fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            return (int)(fileInfo.Length / 1024 + 1);
        }
        /// <summary>
        /// The long length is cast to int, so the result only holds for files under 2 GB.
        /// </summary>
        public static int getFileBytes(String fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);

            return (int)(fileInfo.Length);
        }
        /// <summary>
        /// Copies the file and then deletes the source rather than moving it. An existing
        /// newFileName is overwritten, and if the delete fails the message is printed and both
        /// files remain.
        /// </summary>
        public static void reName(string fileName, string newFileName)
        {
            CopyFile(fileName, newFileName);
            deleteFile(fileName);
        }
        /// <summary>
        /// Errors from CreateDirectory are printed, not thrown.
        /// </summary>
        public static void mkDir(String dir)
        {
            try
            {
                if (checkFileExists(dir) == false)
                    Directory.CreateDirectory(dir);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Normalizes backslashes to slashes and keeps the text after the last slash. For example,
        /// "C:\\a\\b.txt" gives "b.txt", and a name with no slash is returned whole because
        /// LastIndexOf gives -1.
        /// </summary>
        public static String getNoPathFileName(string fileName)
        {
            fileName = fileName.Replace("\\", "/");
            int index = fileName.LastIndexOf("/");
            return fileName.Substring(index + 1);
        }
        /// <summary>
        /// Returns the full paths of the matching files directly in the folder. The paths start
        /// with the folder text after its backslashes are turned into slashes.
        /// </summary>
        public static List<String> getFileNameList(string path, string searchPattern = "*.*")
        {
            path = path.Replace("\\", "/");
            string[] names = Directory.GetFiles(path, searchPattern);
            List<String> fileNames = new List<string>();
            foreach (string name in names)
            {
                fileNames.Add(name);
            }
            return fileNames;
        }
        /// <summary>
        /// Returns the full paths of the direct subfolders only; their contents are not searched.
        /// </summary>
        public static List<String> getSubDir(string dir)
        {
            List<String> subDirs = new List<string>();
            String searchPattern = "*.*";
            DirectoryInfo d = new DirectoryInfo(dir);
            DirectoryInfo[] directs = d.GetDirectories(searchPattern);
            foreach (DirectoryInfo di in directs)
            {
                subDirs.Add(di.FullName);
            }
            return subDirs;
        }

        /// <summary>
        /// Moves each matching file into objDir, keeping its name. Per-file failures are printed
        /// and skipped, so the remaining files still move.
        /// </summary>
        public static void moveDir(string srcDir, string objDir, string filter = "*.*")
        {
            try
            {
                DirectoryInfo d = new DirectoryInfo(srcDir);
                FileInfo[] files = d.GetFiles(filter);
                foreach (FileInfo file in files)
                {
                    try
                    {
                        String srcFile = file.FullName;
                        // Strips the folder and its separator from the full path, leaving the bare
                        // file name.
                        string fileName = srcFile.Substring(file.DirectoryName.Length + 1);
                        // The target is built by plain concatenation, so objDir needs a trailing
                        // separator: "D:/out/" + "a.txt" gives "D:/out/a.txt". File.Move throws if
                        // the target already exists.
                        String objFile = objDir + fileName;
                        moveFile(srcFile, objFile);
                    }
                    catch (Exception e2)
                    {
                        Console.WriteLine(e2.Message + e2.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Copies each matching file into objDir, overwriting any file of the same name. Unlike
        /// moveDir, the first failure ends the loop, so files after it are not copied.
        /// </summary>
        public static void copyDir(string srcDir, string objDir, string filter = "*.*")
        {
            try
            {

                DirectoryInfo d = new DirectoryInfo(srcDir);
                FileInfo[] files = d.GetFiles(filter);
                foreach (FileInfo file in files)
                {
                    String srcFile = file.FullName;
                    string fileName = srcFile.Substring(file.DirectoryName.Length + 1);
                    // As in moveDir, objDir must end with a separator for the file to land inside
                    // it.
                    String objFile = objDir + fileName;
                    CopyFile(srcFile, objFile);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// The true argument lets the copy overwrite an existing target instead of throwing.
        /// </summary>
        public static void CopyFile(string src, string obj)
        {
            File.Copy(src, obj, true);
        }
        public static bool checkFileExists(string fileName)
        {
            if (File.Exists(fileName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// A missing file is a no-op, and a failed delete is printed rather than thrown.
        /// </summary>
        public static void deleteFile(string fileName)
        {
            try
            {
                if (checkFileExists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Joins the non-empty lines with no separator, so "12" and "34" on two lines come back as
        /// "1234"; a missing file gives "".
        /// </summary>
        public static string loadText(string fileName)
        {
            List<String> lines = loadFileInfo(fileName);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < lines.Count; i++)
            {
                sb.Append(lines[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Ends each kept line with Environment.NewLine, so the result always ends with a line
        /// break unless the file has no non-empty lines.
        /// </summary>
        public static string loadTextWithRowSplit(String fileName)
        {
            List<String> lines = loadFileInfo(fileName);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < lines.Count; i++)
            {
                sb.AppendLine(lines[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uses a literal "\r\n" instead of Environment.NewLine and decodes with the named
        /// encoding.
        /// </summary>
        public static string loadTextWithRowSplit(String fileName, string encodeName)
        {
            List<String> lines = loadFileInfo(fileName, encodeName);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < lines.Count; i++)
            {
                sb.Append(lines[i] + "\r\n");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Builds a table from lines of the form "key rest". Only keys of 2 or 3 characters are
        /// kept, and the value is everything after the first space as one string. Lines without a
        /// space are skipped, and a key that appears again keeps its last value.
        /// </summary>
        public static Hashtable loadWordVector(string fileName)
        {
            bool done = false;
            Hashtable dict = new Hashtable();
            int count = 0;
            while (!done)
            {
                try
                {

                    // The table is cleared at the start of every attempt, so a retry after a read
                    // error does not keep entries from the failed pass.
                    dict.Clear();
                    if (!checkFileExists(fileName))
                    {
                        done = true;
                        return dict;
                    }
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        while (sr.Peek() >= 0)
                        {
                            count++;
                            if (count % 10000 == 0)
                            {
                                System.Console.Write(count / 10000 + " ");
                            }
                            String line = sr.ReadLine();
                            if (line != null && line != "")
                            {

                                int spaceIndex = line.IndexOf(" ");
                                if (spaceIndex < 0)
                                    continue;
                                string key = line.Substring(0, spaceIndex);
                                if (key.Length >= 2 && key.Length <= 3)
                                {
                                    String vals = line.Substring(spaceIndex + 1);
                                    dict[key] = vals;
                                }
                            }

                        }
                    }
                    done = true;
                }
                catch (Exception ex)
                {
                    // After printing, the loop starts the read again from the beginning of the
                    // file; only a full pass or a missing file ends it.
                    System.Console.WriteLine(ex.Message + ex.StackTrace);
                }
            }
            return dict;
        }
        /// <summary>
        /// Reads the file as one concatenated string and converts it to int. A missing file yields
        /// "", and any text that is not a plain integer makes Convert.ToInt32 throw.
        /// </summary>
        public static int loadIntPara(String fileName)
        {
            Console.WriteLine(fileName);
            String txt = loadText(fileName);
            System.Console.WriteLine(txt);
            return Convert.ToInt32(txt);
        }
        /// <summary>
        /// Same as the single-argument overload, but the text is decoded with the named encoding
        /// and a failed attempt is retried at once, without a pause. An unknown encoding name throws
        /// ArgumentException before any attempt.
        /// </summary>
        public static List<String> loadFileInfo(string fileName, string encodeName)
        {
            bool done = false;
            List<string> lines = new List<string>();
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(encodeName);
            while (!done)
            {
                try
                {
                    // Clearing first keeps a retried read from appending to lines gathered before
                    // the failure.
                    lines.Clear();
                    if (!checkFileExists(fileName))
                    {
                        done = true;
                        return lines;
                    }
                    using (StreamReader sr = new StreamReader(fileName, encoding))
                    {
                        while (sr.Peek() >= 0)
                        {
                            String line = sr.ReadLine();
                            if (line != null && line != "")
                            {
                                lines.Add(line);
                            }

                        }
                    }
                    done = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.StackTrace + fileName);
                }
            }
            return lines;
        }

        /// <summary>
        /// Returns the file's non-empty lines, using StreamReader's default detection (byte order
        /// mark, else UTF-8). A missing file returns an empty list rather than throwing.
        /// </summary>
        public static List<String> loadFileInfo(string fileName)
        {
            bool done = false;
            List<string> lines = new List<string>();
            while (!done)
            {
                try
                {
                    // Each attempt starts from an empty list, so lines from a partial read are
                    // never duplicated.
                    lines.Clear();
                    if (!checkFileExists(fileName))
                    {
                        done = true;
                        return lines;
                    }
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        while (sr.Peek() >= 0)
                        {
                            String line = sr.ReadLine();
                            // Empty lines are dropped, so indexes into the result count only
                            // non-empty lines.
                            if (line != null && line != "")
                            {
                                lines.Add(line);
                            }

                        }
                    }
                    done = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.StackTrace);
                    Console.WriteLine("continue load file:" + fileName);
                    // After a read error it waits 10 ms and retries, with no limit, so a file held
                    // open elsewhere delays the caller until a read succeeds.
                    System.Threading.Thread.Sleep(10);
                }
            }
            return lines;
        }

        /// <summary>
        /// Replaces the file and writes one item per line; a null item gives an empty line.
        /// </summary>
        public static void writeStringList(List<string> list, string fileName)
        {
            StreamWriter SW;

            SW = new StreamWriter(fileName);
            for (int i = 0; i < list.Count; i++)
            {
                String str = list[i];
                SW.WriteLine(str);
            }
            SW.Close();
        }

        public static void writeStringList(string[] list, string fileName)
        {
            StreamWriter SW;

            SW = new StreamWriter(fileName);
            for (int i = 0; i < list.Length; i++)
            {
                String str = list[i];
                SW.WriteLine(str);
            }
            SW.Close();
        }

        /// <summary>
        /// Writes each rectangle in Rectangle.ToString form. With writeNumber, a 1-based index
        /// comes first, so the first line reads "1,{X=0,Y=0,Width=5,Height=5}".
        /// </summary>
        public static void writeNewRect(List<Rectangle> list, String fileName, bool writeNumber = false)
        {
            StreamWriter SW;
            SW = new StreamWriter(fileName);
            for (int i = 0; i < list.Count; i++)
            {
                int num = i + 1;
                String str = list[i].ToString();
                if (writeNumber)
                {
                    SW.WriteLine(num + "," + str);
                }
                else{
                    SW.WriteLine(str);
                }
               
            }
            SW.Close();
        }

        /// <summary>
        /// Both paths leave the content followed by a line break: a new file is written through
        /// writeNew, and an existing one is appended with addLine true.
        /// </summary>
        public static void addString(String fileName, String content)
        {
            if (!checkFileExists(fileName))
            {
                List<string> list = new List<string>();
                list.Add(content);
                writeNew(list, fileName);

            }
            else
            {
                FileAdd(fileName, content, true);
            }
        }

        //追加文件
        public static void FileAdd(string Path, string strings, bool addLine = true)
        {
            // File.AppendText creates the file if it is missing and opens it positioned at the
            // end.
            StreamWriter sw = File.AppendText(Path);
            sw.Write(strings);
            if (addLine)
            {
                sw.WriteLine();
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();
        }
        /// <summary>
        /// Replaces the line at pos and rewrites the whole file. pos counts only non-empty lines
        /// because loadFileInfo drops blank ones, and those blank lines vanish from the rewritten
        /// file. A pos outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public static void editString(String fileName, int pos, String content)
        {
            if (!checkFileExists(fileName))
            {
                List<string> list = new List<string>();
                list.Add(content);
                writeNew(list, fileName);
            }
            else
            {
                List<String> allLines = loadFileInfo(fileName);
                allLines[pos] = content;
                writeNew(allLines, fileName);
            }
        }

        /// <summary>
        /// Replaces the file with the content exactly, adding no line break.
        /// </summary>
        public static void writeNew_withoutLn(String content, String fileName)
        {
            StreamWriter SW;

            SW = new StreamWriter(fileName);
            SW.Write(content);
            SW.Close();
        }


        public static void writeBytesNew(byte[] bytes, String fileName)
        {
            // FileMode.Create makes a new file or truncates an existing one before the bytes are
            // written.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }

        /// <summary>
        /// FileMode.Open throws if the file is missing, and the buffer is sized to the file's full
        /// length.
        /// </summary>
        public static byte[] LoadBytes(String fileName)
        {
            //Open a file for reading
            FileStream fs = new FileStream(fileName, FileMode.Open);
            byte[] content = new byte[fs.Length];
            fs.Read(content, 0, (int)fs.Length);
            fs.Close();
            return content;
        }
        /// <summary>
        /// Wraps the string in a one-item list, so the file gets the content followed by one line
        /// break.
        /// </summary>
        public static void writeNew(String content, String fileName)
        {
            List<string> list = new List<string>();
            list.Add(content);
            writeNew(list, fileName);
        }
        /// <summary>
        /// Overwrites the file with one rectangle per line. A null list leaves a file holding just
        /// one line break.
        /// </summary>
        public static void writeNew(List<Rectangle> list, String fileName)
        {
            bool done = false;
            while (!done)
            {
                try
                {
                    StreamWriter SW;

                    SW = new StreamWriter(fileName);
                    if (list == null)
                    {
                        SW.WriteLine("");
                        SW.Close();
                        return;
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        Rectangle l = list[i];
                        String line = l.ToString();
                        SW.WriteLine(line);
                    }
                    SW.Close();
                    done = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.StackTrace);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes each Line through its own ToString; null entries are skipped, so no blank line
        /// takes their place.
        /// </summary>
        public static void writeNew(List<Line> list, String fileName)
        {
            bool done = false;
            while (!done)
            {
                try
                {
                    StreamWriter SW;

                    SW = new StreamWriter(fileName);
                    if (list == null)
                    {
                        SW.WriteLine("");
                        SW.Close();
                        return;
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) 
                            continue;
                        String line = list[i].ToString();
                        SW.WriteLine(line);
                    }
                    SW.Close();
                    done = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.StackTrace);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes one integer per line in its default ToString form.
        /// </summary>
        public static void writeNew(List<int> list, String fileName)
        {
            bool done = false;
            while (!done)
            {
                try
                {
                    StreamWriter SW;

                    SW = new StreamWriter(fileName);
                    if (list == null)
                    {
                        SW.WriteLine("");
                        SW.Close();
                        return;
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        String line = list[i].ToString();
                        SW.WriteLine(line);
                    }
                    SW.Close();
                    done = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.StackTrace);
                    return;
                }
            }
        }


        /// <summary>
        /// Overwrites the file with the string and no trailing line break. Errors are printed with
        /// the file name and not thrown.
        /// </summary>
        public static void writeOneLine(String str, String fileName)
        {
            bool done = false;
            while (!done)
            {
                try
                {
                    StreamWriter SW;

                    SW = new StreamWriter(fileName);
                    SW.Write(str);
                    SW.Close();
                    done = true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(fileName);
                    System.Console.WriteLine(ex.Message + ex.StackTrace);
                    return;
                }
            }
        }


        /// <summary>
        /// The general list writer that writeNew(String), addString and editString rely on. Null
        /// entries are skipped, a null list leaves one empty line, and errors print the file name
        /// and return.
        /// </summary>
        public static void writeNew(List<String> list, String fileName)
        {
            bool done = false;
            while (!done)
            {
                try
                {
                    StreamWriter SW;

                    SW = new StreamWriter(fileName);
                    if (list == null)
                    {
                        SW.WriteLine("");
                        SW.Close();
                        return;
                    }
                    for (int i = 0; i < list.Count; i++)
                    {

                        if (list[i] != null)
                        {
                            String line = list[i];
                            SW.WriteLine(line);
                        }
                    }
                    SW.Close();
                    done = true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(fileName);
                    System.Console.WriteLine(ex.Message + ex.StackTrace);
                    return;
                }
            }
        }
    }
}
