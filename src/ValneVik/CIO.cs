/*
 * Static helpers for local disk access: text and byte writes, text, line, byte and stream reads,
 * existence checks, deletion, size and last-write time. Each takes a file name and a directory and
 * joins them through PathCombine. Text is written and read with a shared UTF-8 encoding that
 * writes no byte order mark. Most members swallow exceptions and return an empty or default value;
 * the two WriteFile overloads instead store the message in their ref error string, and
 * DeleteFolder lets exceptions reach the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace ValneVik
{
    /// <summary>
    /// 讀寫專用
    /// </summary>
    public class CIO
    {
        /// <summary>
        /// Passing false means no byte order mark is written; a StreamReader built with this
        /// encoding still detects and skips a mark already in a file.
        /// </summary>
        static UTF8Encoding m_utf8NoBom = new UTF8Encoding(false);

        /// 建立檔案
        static private void Create(string _sFilePath)
        {
            FileStream fs = null;
            try {
                // File.Create creates the file or truncates an existing one; the stream is closed
                // at once, so only an empty file is left, and any failure is ignored.
                fs = File.Create(_sFilePath);
            }
            catch
            {
            }
            finally {
                if (fs != null) { fs.Close(); }
            }
        }
        /// [\檢查路徑是否存在]
        /// <summary>
        /// _sPath:路徑
        /// </summary>
        public static void DirectoryExists(string _sPath)
        {
            try
            {
                if (!Directory.Exists(_sPath))
                {
                    // CreateDirectory also creates any missing parent folders; a failure is
                    // swallowed here and shows up later when WriteFile opens the file.
                    Directory.CreateDirectory(_sPath);
                }
            }
            catch
            {
            }
        }
        /// [合併路徑]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑        
        /// </summary>
        public static string PathCombine(string _sFileName, string _sPath)
        {
            // Arguments arrive as (name, directory) but Path.Combine takes the directory first; if
            // the name is a rooted path, Path.Combine returns it unchanged and the directory is
            // ignored.
            return Path.Combine(_sPath, _sFileName);
        }

        /// [\檢查檔案是否存在]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑        
        /// </summary>
        public static bool IsFileExists(string _sFileName, string _sPath)
        {
            string sPath = PathCombine(_sFileName, _sPath);
            return File.Exists(sPath);
        }
        /// [刪除檔案]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑        
        /// </summary>
        public static void DeleteFile(string _sFileName, string _sPath)
        {
            try
            {
                if (IsFileExists(_sFileName, _sPath))
                {
                    string sPath = PathCombine(_sFileName, _sPath);
                    File.Delete(sPath);
                }
            }
            catch {}
        }

        /// [刪除資料夾]
        /// <summary>
        /// _sPath:路徑
        /// </summary>
        public static void DeleteFolder(string _sSubfoldersName,string _sPath)
        {
            string sPath = Path.Combine(_sPath,_sSubfoldersName);
            if (Directory.Exists(sPath))
            {
                // Passing true removes all contents recursively; unlike the other members there is
                // no catch, so an IO error here throws to the caller.
                Directory.Delete(sPath, true);
            }
        }

        /// [寫入檔案]
        /// <summary>
        /// _bAppend:是否附加
        /// _sLine:內容
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// _sError:錯誤訊息        
        /// </summary>
        public static void WriteFile(bool _bAppend, string _sContent, string _sFileName, string _sPath, ref string _sError)
        {
            string sPath = PathCombine(_sFileName, _sPath);

            StreamWriter sw = null;
            try
            {
                DirectoryExists(_sPath);
                if (!File.Exists(sPath))
                {
                    Create(sPath);
                }
                sw = new StreamWriter(sPath, _bAppend, m_utf8NoBom);
                // Appending adds a line terminator after the content, so two appends of "a" and
                // "b" leave them on separate lines; an overwrite writes the content exactly as
                // given.
                if (_bAppend)
                {
                    sw.WriteLine(_sContent);
                }
                else
                {
                    sw.Write(_sContent);
                }
            }
            catch (Exception e)
            {
                // Only the message is recorded, and _sError is left untouched on success, so a
                // caller must clear it before the call to detect a new failure.
                _sError = e.Message;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                }
            }
        }
        /// [寫入檔案]
        /// <summary>
        /// _byteArr:內容
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// _sError:錯誤訊息        
        /// </summary>
        public static void WriteFile(byte[] _byteArr, string _sFileName, string _sPath, ref string _sError)
        {
            string sPath = PathCombine(_sFileName, _sPath);

            FileStream fs = null;
            try
            {
                DirectoryExists(_sPath);
                // 先移除檔案
                File.Delete(sPath);
                fs = new FileStream(sPath, FileMode.Create, FileAccess.Write);
                fs.Write(_byteArr, 0, _byteArr.Length);
            }
            catch (Exception e)
            {
                _sError = e.Message;
            }
            finally
            {
                if (fs != null) { fs.Close(); }
            }
        }

        /// [讀取為文字]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public static string ReadFile(string _sFileName, string _sPath)
        {
            string sLine = string.Empty;
            string sPath = PathCombine(_sFileName, _sPath);

            StreamReader sr = null;
            try
            {
                // A missing or unreadable file is swallowed and yields string.Empty, the same
                // result as an empty file.
                sr = new StreamReader(sPath, m_utf8NoBom);
                sLine = sr.ReadToEnd();
            }
            catch { }
            finally
            {
                if (sr != null) { sr.Close(); }
            }
            return sLine;
        }
        /// [讀取為字串陣列]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public static string[] ReadFileToArr(string _sFileName, string _sPath)
        {
            List<string> sList = new List<string>();
            string sLine = string.Empty;

            string sPath = PathCombine(_sFileName, _sPath);

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(sPath, m_utf8NoBom);
                while ((sLine = sr.ReadLine()) != null)
                {
                    sList.Add(sLine);
                }
            }
            catch { }
            finally
            {
                if (sr != null) { sr.Close(); }
            }
            return sList.ToArray();
        }
        /// [讀取為位元陣列]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public static byte[] ReadFileToBytes(string _sFileName, string _sPath)
        {
            string sPath = PathCombine(_sFileName, _sPath);
            FileStream fs = null;
            byte[] defArr = null;
            try
            {
                fs = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                // The buffer is sized to the whole file and filled with one Read call; if the file
                // cannot be opened, defArr stays null and null is returned.
                defArr = new byte[fs.Length];
                int len = fs.Read(defArr, 0, defArr.Length);
            }
            catch { }
            finally
            {
                if (fs != null) { fs.Close(); }
            }
            return defArr;
        }
        /// [讀取為Stream]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public static Stream ReadFileToStream(string _sFileName, string _sPath)
        {
            string sPath = PathCombine(_sFileName, _sPath);
            FileStream fs = null;
            byte[] defArr = null;
            try
            {
                fs = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                defArr = new byte[fs.Length];
                int len = fs.Read(defArr, 0, defArr.Length);
            }
            catch { }
            finally
            {
                if (fs != null) { fs.Close(); }
            }
            // A null buffer becomes an empty array, so the caller always gets a readable
            // MemoryStream, of length zero when the file could not be read.
            Stream mStream = new MemoryStream(defArr ?? new byte[0]);
            return mStream;
        }

        /// [讀取為檔案最後寫入時間]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public static long ReadFileLastWriteTime(string _sFileName, string _sPath)
        {
            long lResult = -1;
            string sPath = PathCombine(_sFileName, _sPath);
            try
            {
                FileInfo fi = new FileInfo(sPath);
                // ToFileTime converts the local time to a Windows file time, a count of
                // 100-nanosecond intervals; -1 is returned only if this throws.
                lResult = fi.LastWriteTime.ToFileTime();
            }
            catch { }
            return lResult;
        }

        /// [讀取為檔案大小]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public static long ReadFileSize(string _sFileName, string _sPath)
        {
            string sPath = PathCombine(_sFileName, _sPath);
            FileStream fs = null;
            // Stays 0 when the file cannot be opened, which matches the size of an empty file.
            long lResult = 0;
            try
            {
                fs = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                lResult = fs.Length;
            }
            catch { }
            finally
            {
                if (fs != null) { fs.Close(); }
            }
            return lResult;
        }
    }
}
