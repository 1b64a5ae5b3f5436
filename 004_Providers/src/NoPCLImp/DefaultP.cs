/*
 * Implements the PclFile and PclFolder abstractions directly over System.IO paths. PclFileImp
 * keeps one path string and maps each operation onto File, FileInfo or FileStream calls. Its UTF-8
 * text writers put a three-byte header at the start of an empty stream only. Temporary names come
 * from the system first and fall back to a counter-named file under the application data folder.
 * PclFolderImp joins names onto its folder path, and several of its listing and delete methods
 * swallow exceptions.
 */
using System;
using System.Text;
using System.IO;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// Wraps one file path; no I/O happens until a method is called.
    /// </summary>
    public class PclFileImp : PclFile
    {
        string FileName;
        public PclFileImp(string fn)
        {
            if (fn != null)
                if (fn.Length > 7)
                    if (fn.Substring(0, 7).ToLower() == "file://")
                        fn = fn.Substring(7);
            FileName = fn;
        }

        public string GetLongFileName()
        {
            return FileName;
        }

        public string onlyWin32GetFileName()
        {
            return FileName;
        }

        /// <summary>
        /// Returns only the last path segment, so "c:\dir\a.txt" gives "a.txt".
        /// </summary>
        public string GetShortFileName2()
        {
            return Path.GetFileName(FileName);
        }

        public delegate void SaveTextHandler(string fname,string text, bool isAppnedOrNew);
        /// <summary>
        /// Static and assignable, so replacing it changes how WriteAllTextUtf8 writes for every
        /// instance; AppendUtfText does not go through it.
        /// </summary>
        public static SaveTextHandler SaveTextProc = SimpleSaveTextProc;

        static void SimpleSaveTextProc(string fname, string text, bool isAppnedOrNew)
        {
            // When isAppnedOrNew is false the mode is Create, which overwrites a file that already
            // exists.
            using (Stream fs = new FileStream(fname, isAppnedOrNew?FileMode.Append:FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                // In Create mode the stream is always empty here, so the header is written; in
                // Append mode it is written only for a new or empty file, never in the middle of
                // existing text.
                if (fs.Length == 0)
                {
                    byte[] bom = new byte[] { 0xEF, 0xBB, 0xBF };
                    fs.Write(bom, 0, 3);
                }
                byte[] data = Encoding.UTF8.GetBytes(text);
                fs.Write(data, 0, data.Length);
            }
        }
    
        /// <summary>
        /// Returns null instead of throwing when the file is missing; a null encoding means UTF-8.
        /// </summary>
        public string[] ReadAllLines(Encoding encoding=null)
        {
            if (File.Exists(FileName))
                return File.ReadAllLines(FileName, encoding == null?Encoding.UTF8:encoding);
            else
                return null;
        }

        public string ReadAllText(Encoding encoding=null)
        {
            if (File.Exists(FileName))
                return File.ReadAllText(FileName, encoding == null ? Encoding.UTF8 : encoding);
            else
                return null;
        }

        /// <summary>
        /// Passes false, so the file's contents are replaced rather than appended.
        /// </summary>
        public void WriteAllTextUtf8(string text)
        {
            SaveTextProc(FileName, text, false);
        }

        public void WriteAllLinesDef(string[] lines)
        {
            File.WriteAllLines(FileName, lines);
        }

        /// <summary>
        /// A null encoding falls back to Encoding.UTF8.
        /// </summary>
        public void WriteAllLinesEnc(string[] lines, Encoding encoding = null)
        {
            File.WriteAllLines(FileName, lines, encoding == null ? Encoding.UTF8 : encoding);
        }

        public void WriteAllTextEnc(string lines, Encoding encoding = null)
        {
            File.WriteAllText(FileName, lines, encoding == null ? Encoding.UTF8 : encoding);
        }

        public void WriteAllBytes(byte[] data)
        {
            File.WriteAllBytes(FileName, data);
        }

        public byte[] ReadAllBytes()
        {
            return File.ReadAllBytes(FileName);
        }

        /// <summary>
        /// Same header rule as the default save routine, but always in append mode and independent
        /// of SaveTextProc.
        /// </summary>
        public void AppendUtfText(string text)
        {
            using (Stream fs = new FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                if (fs.Length == 0)
                {
                    byte[] bom = new byte[] { 0xEF, 0xBB, 0xBF };
                    fs.Write(bom, 0, 3);
                }
                byte[] data = Encoding.UTF8.GetBytes(text);
                fs.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Shared by all callers and not persisted, so numbering restarts at 0 in each process.
        /// </summary>
        static int g_tmpNumber = 0;
        /// <summary>
        /// Uses Path.GetTempFileName when it succeeds; if it throws or yields an empty string,
        /// builds a name in a "temp" folder under the application data path. If that folder cannot
        /// be created, logs the error and returns the file from API.Owner.File_FromUri("temp.dat").
        /// </summary>
        public static PclFile GetTempFileName()
        {
            String t = "";
            try
            {
                t = Path.GetTempFileName();
            }
            catch { }
            if(String.IsNullOrEmpty(t))
            {
                string dir = Path.Combine(PEMain.st.InitParameters.ApplicationDataPath.GetPath(), "temp");
                try
                {
                    if(!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                }
                catch
                {
                    JalmeTec.TaskManager._m.m_Log.WriteLine("Error in temp file name generation");
                    return API.Owner.File_FromUri("temp.dat");
                }
                // With the counter at 0 this gives "<dir><separator>0.temp_file", then 1.temp_file
                // on the next fallback; the file itself is not created here.
                t = String.Format("{0}{1}{2}.temp_file", dir, API.DirectorySeparatorChar, g_tmpNumber++);
            }
            return new PclFileImp(t);
        }

        public bool IsExists()
        {
            return File.Exists(FileName);
        }

        public void DeleteFile()
        {
            File.Delete(FileName);
        }

        public Stream OpenExistsStreamForRead()
        {
            // FileShare.ReadWrite lets other handles keep reading and writing the file while this
            // stream is open.
            return new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public Stream OpenOrCreateStreamForWrite()
        {
            // FileMode.Create truncates an existing file to zero length.
            return new FileStream(FileName, FileMode.Create);
        }

        public void AfterCloseLastStream()
        {
        }

        public void CopyTo(PclFile dest)
        {
            // The true argument overwrites an existing destination.
            File.Copy(GetLongFileName(), dest.GetLongFileName(), true);
        }

        public void MoveTo(PclFile dest)
        {
            File.Move(GetLongFileName(), dest.GetLongFileName());
        }

        public long GetFileSize()
        {
            FileInfo fi = new FileInfo(FileName);
            return fi.Length;
        }

        public DateTime GetWriteDateTime()
        {
            FileInfo fi = new FileInfo(FileName);
            // Returned in UTC, not local time.
            return fi.LastWriteTimeUtc;
        }

        public PclFile OpenOtherFileInSameFodler(string name)
        {
            // Resolves a name relative to this file's directory; the result may not exist.
            return new PclFileImp(Path.Combine(Path.GetDirectoryName(FileName), name));
        }

        public void ClearReadOnlyAttributes()
        {
            var attrs = File.GetAttributes(FileName);
            // Clears only the read-only bit and keeps every other attribute.
            File.SetAttributes(FileName, attrs & ~FileAttributes.ReadOnly);
        }
    }

    /// <summary>
    /// Wraps one folder path; file and subfolder names are joined onto it with Path.Combine.
    /// </summary>
    public class PclFolderImp : PclFolder
    {
        string FolderName;
        public PclFolderImp(string folder)
        {
            FolderName = folder;
        }

        public string GetPath()
        {
            return FolderName;
        }

        /// <summary>
        /// The empty path is what IsEmpty reports as true, as it does for null.
        /// </summary>
        public static PclFolder Empty()
        {
            return new PclFolderImp("");
        }

        public bool IsEmpty()
        {
            return String.IsNullOrEmpty(FolderName);
        }


        /// <summary>
        /// Creates the subfolder when missing and returns a wrapper for it either way.
        /// </summary>
        public PclFolder OpenOrCreateFolder(string folder)
        {
            var f = Path.Combine(FolderName, folder);
            if (!Directory.Exists(f))
                Directory.CreateDirectory(f);
            return new PclFolderImp(f);
        }

        public PclFile OpenFileInfo(string f)
        {
            return new PclFileImp(Path.Combine(FolderName, f));
        }

        public PclFolder OpenDirInfo(string f)
        {
            return new PclFolderImp(Path.Combine(FolderName, f));
        }

        public bool FileExists(string fn)
        {
            return File.Exists(Path.Combine(FolderName, fn));
        }

        public bool DirectoryExists()
        {
            return Directory.Exists(FolderName);
        }

        /// <summary>
        /// Returns names without their directory part; any exception, such as a missing folder,
        /// yields an empty array, indistinguishable from a folder with no matches.
        /// </summary>
        public string[] GetShortFileNames(string mask)
        {
            try
            {
                var l = Directory.GetFiles(FolderName, mask);
                for (int i = 0; i < l.Length; i++)
                    l[i] = Path.GetFileName(l[i]);
                return l;
            }catch { }
            return new string[0];
        }

        public string[] GetDirectoriesShortNames()
        {
            try
            {
                var l = Directory.GetDirectories(FolderName);
                for (int i = 0; i < l.Length; i++)
                    l[i] = Path.GetFileName(l[i]);
                return l;
            }catch { }
            return new string[0];
        }

        /// <summary>
        /// Errors are swallowed, so the caller cannot tell whether the file was removed.
        /// </summary>
        public void DeleteFile(string fn)
        {
            try
            {
                if (FileExists(fn))
                    File.Delete(Path.Combine(FolderName, fn));
            }
            catch { }
        }

        /// <summary>
        /// Directory.Delete without the recursive flag fails on a non-empty folder, and that
        /// failure is swallowed.
        /// </summary>
        public void DeleteDirectory()
        {
            try
            {
                if (DirectoryExists())
                    Directory.Delete(FolderName);
            }
            catch { }
        }

        public void CreateDirectory()
        {
            Directory.CreateDirectory(FolderName);
        }

        public void MoveTo(PclFolder dest)
        {
            Directory.Move(FolderName, dest.GetPath());
        }
    }
}
