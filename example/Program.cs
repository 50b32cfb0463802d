/*
 * Copies the one file named on the command line into the temp folder under the startup folder with
 * the same extension, then prints the copy's bare name, size in kilobytes and bytes, and non-empty
 * line count.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono Example.exe FILE");
                // Any other argument count exits with 1.
                return 1;
            }
            String fileName = args[0];
            // copyToAnotherFile needs the temp folder under the startup folder to exist.
            DllFile.DllFile.mkDir(Application.StartupPath + "/temp");
            String copy = DllFile.DllFile.copyToAnotherFile(fileName, Path.GetExtension(fileName));
            Console.WriteLine("copy: " + DllFile.DllFile.getNoPathFileName(copy));
            Console.WriteLine("size: " + DllFile.DllFile.getFileLength(copy) + " KB, " + DllFile.DllFile.getFileBytes(copy) + " bytes");
            Console.WriteLine("non-empty lines: " + DllFile.DllFile.loadFileInfo(copy).Count);
            return 0;
        }
    }
}
