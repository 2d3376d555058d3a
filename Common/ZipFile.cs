/*
 * Packs files and folders into zip archives through one static ZipOutputStream, unpacks archives
 * into a folder, moves files to and from an FTP server, and offers small service, file and
 * IP-address checks. Building an archive takes a fixed order of calls: CreateZipFile opens the
 * shared stream, Zip_File and Zip_Directory add entries to it, and CloseZipStream finishes it;
 * because the stream and the entry-name start index are static, all ZipFile instances work on the
 * same archive. Extraction opens its own input stream on each call and writes only entries that
 * IsEntryInside places under the target folder. FtpOperation keeps the server URI, credential and
 * current directory in fields that a connect method fills before any transfer, and records
 * failures in errMesg instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;

namespace Common
{
    /// <summary>
    /// 压缩与解压功能解决方案
    /// </summary>
    public class ZipFile
    {
        
        /// <summary>
        /// Shared by every ZipFile instance: CreateZipFile sets it, Zip_File and Zip_Directory
        /// write to it, and CloseZipStream finishes and clears it. While it is null those calls
        /// fail inside their try and return false.
        /// </summary>
        public static ZipOutputStream ZipStream;//压缩文件时声明的变量，可以把它写成静态的。
        
        /// <summary>
        /// Holds the index where entry names start within a full path, and -1 when unset. For
        /// C:\a\src, LastIndexOf("\\") is 4, so entryNameStart is 5 and C:\a\src\x.txt is stored
        /// as src\x.txt.
        /// </summary>
        private static int entryNameStart=-1;
        
        public bool CreateZipFile(string zip_path) //创建压缩文件
        {
            // File.Create replaces any existing file at zip_path. Calling this while another
            // archive is still open replaces the static stream without finishing the earlier one,
            // so close that one with CloseZipStream first.
            try
            {
                entryNameStart = -1;
                FileStream FsStream = File.Create(zip_path);
                ZipStream = new ZipOutputStream(FsStream);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool CreateZipFile(string zip_path,string password)//创建加密压缩文件
        {
            // The password is set on the stream before any entry is added, so entries written
            // afterwards are encrypted with it until CloseZipStream.
            try
            {
                entryNameStart = -1;
                FileStream FsStream = File.Create(zip_path);
                ZipStream = new ZipOutputStream(FsStream);
                ZipStream.Password = password;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool CloseZipStream()//关闭压缩留
        {
            // Finish must come before Close so the archive's closing directory is written;
            // ZipStream is then set to null, so a later Zip_File or Zip_Directory returns false
            // until CreateZipFile runs again. With no open stream this returns false.
            try
            {
                ZipStream.Finish();//必须有此步
                ZipStream.Close();
                ZipStream = null;
                entryNameStart = -1;
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        public bool Zip_File(string FileToZip) //压缩指定文件
        {
            try
            {
                System.IO.FileStream fs = new System.IO.FileStream(FileToZip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                try
                {
                    // The entry name is the text after the last backslash: C:\data\log.txt is
                    // stored as log.txt, and a path with no backslash keeps its whole text because
                    // LastIndexOf gives -1 and the cut starts at 0.
                    ZipEntry ZipEn = new ZipEntry(FileToZip.Substring(FileToZip.LastIndexOf("\\") + 1));
                    ZipStream.PutNextEntry(ZipEn);
                    byte[] buffer = new byte[16384];
                    // size counts bytes written so far and the loop runs until it reaches
                    // fs.Length: a 40000-byte file takes reads of 16384, 16384 and 7232, and an
                    // empty file writes nothing and skips the loop.
                    int size = fs.Read(buffer, 0, buffer.Length);
                    ZipStream.Write(buffer, 0, size);
                    while (size < fs.Length)
                    {
                        int sizeRead = fs.Read(buffer, 0, buffer.Length);
                        ZipStream.Write(buffer, 0, sizeRead);
                        size += sizeRead;
                    }
                }
                catch
                {
                   // The source file is closed and not deleted.
                   fs.Close();
                   return false;
                }
                fs.Close();
                // The source is deleted only after its data is written and its handle closed, so
                // Zip_File moves a file into the archive rather than copying it.
                System.IO.File.Delete(FileToZip);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Zip_Directory(string in_path) //压缩目录
        {
            try
            {
                // The start index comes from the top folder so entry names begin with that
                // folder's own name; finally resets it to -1 so the next call recomputes it. A
                // trailing backslash changes this: for C:\a\src\ the index is 9 and C:\a\src\x.txt
                // is stored as x.txt.
                if (entryNameStart == -1)
                    entryNameStart = in_path.LastIndexOf("\\") + 1;
                return ForeachZip_Directory(in_path);
            }
            catch
            {
                return false;
            }
            finally
            {
                entryNameStart = -1;
            }
        }

        private bool ForeachZip_Directory(string in_path) //递归压缩目录
        {
            try
            {
                bool blTru;
                // Subfolders are walked depth-first before this folder's files, and the first
                // false result from a subfolder stops the walk at once, leaving the entries
                // already written in the stream.
                string[] KinderDir = System.IO.Directory.GetDirectories(in_path);
                Crc32 Crc = new Crc32();
                // Compression level 6 is set again on every call; Zip_File sets no level of its
                // own and uses whatever level the stream has at that moment.
                ZipStream.SetLevel(6);
                if (entryNameStart == -1)
                    entryNameStart = in_path.LastIndexOf("\\") + 1;
                foreach (string difPath in KinderDir)
                {
                    // A folder entry ends in a backslash, such as src\sub\, so empty folders are
                    // kept in the archive too.
                    ZipEntry ZipEn = new ZipEntry(difPath.Substring(entryNameStart) + "\\");
                    ZipStream.PutNextEntry(ZipEn);
                    
                    blTru = ForeachZip_Directory(difPath);
                    if (blTru != true)
                        return blTru;
                }
                string[] path = System.IO.Directory.GetFiles(in_path);
                foreach (string t_path in path)
                {
                    // Unlike Zip_File, source files are left in place; each handle is closed in
                    // finally even when a write fails.
                    System.IO.FileStream fs = new System.IO.FileStream(t_path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    try
                    {
                        ZipEntry ZipEn = new ZipEntry(t_path.Substring(entryNameStart));
                        ZipStream.PutNextEntry(ZipEn);
                        // Files are copied in 1 MB chunks with the same counting loop as Zip_File.
                        byte[] buffer = new byte[1048576];
                        int size = fs.Read(buffer, 0, buffer.Length);
                        ZipStream.Write(buffer, 0, size);
                        while (size < fs.Length)
                        {
                            int sizeRead = fs.Read(buffer, 0, buffer.Length);
                            ZipStream.Write(buffer, 0, sizeRead);
                            size += sizeRead;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    finally
                    {
                        fs.Close();
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
         }
        /// <summary>
        /// 解压出到指定路径
        /// </summary>
        /// <param name="inZip_path">压缩文件名</param>
        /// <param name="outDirectory_path">路径</param>
        /// <returns></returns>
        public bool unZipFile(string inZip_path, string outDirectory_path)  //解压
        {
            ZipInputStream ZipStream = null;
            FileStream FileStrm = null;
            try
            {
                // The local ZipStream hides the static field of the same name, so extracting does
                // not touch an archive that is being built.
                ZipStream = new ZipInputStream(File.OpenRead(inZip_path));
                ZipEntry ZipEn;
                string path=outDirectory_path;
                string strPath = " ";
                while ((ZipEn = ZipStream.GetNextEntry()) != null)
                {
                    // Entries are handled in archive order; one whose directory name comes back
                    // null is skipped, as is one that IsEntryInside places outside
                    // outDirectory_path.
                    strPath = Path.GetDirectoryName(ZipEn.Name);
                    if (strPath == null) continue;
                    if (!IsEntryInside(outDirectory_path, ZipEn.Name)) continue;
                    // strPath keeps only the first folder and its backslash: for src\sub\a.txt it
                    // becomes src\, while PathName stays src\sub.
                    if (strPath.IndexOf("\\") >= 0)
                    {
                        strPath = strPath.Substring(0, strPath.IndexOf("\\") + 1);
                    }
                    string PathName = Path.GetDirectoryName(ZipEn.Name);
                    string FileName = Path.GetFileName(ZipEn.Name);
                    // For src\sub\a.txt extracted to D:\o, path becomes D:\o\src\sub and the file
                    // is written to D:\o\src\sub\a.txt; for a folder entry such as src\, as
                    // ForeachZip_Directory writes, FileName is empty so only the folder is made.
                    if (PathName != " ")
                    {
                        // path is the entry's own folder, created here when it does not exist yet.
                        path = outDirectory_path + "\\" + PathName;
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                    }
                    else if (PathName == " " && FileName != "")
                    {
                        path = outDirectory_path;
                    }
                    else if (PathName != " " && FileName != "")
                    {
                        if (PathName.IndexOf("\\") > 0)
                            path = outDirectory_path + "\\" + PathName;
                    }
                    // This matches when PathName is a single folder (or none), which strPath keeps
                    // as it is.
                    if (PathName == strPath)
                    {
                        path = outDirectory_path + "\\" + strPath;
                    }
                    if (FileName != String.Empty)
                    {
                        // File.Create replaces a file that already exists at the target.
                        FileStrm = File.Create(path + "\\" + FileName);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            // Read gives the current entry's bytes in chunks of up to 2048 and
                            // returns 0 at the entry's end, which ends the copy.
                            size = ZipStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                FileStrm.Write(data, 0, size);
                            }
                            else
                                break;
                        }
                        FileStrm.Close();
                    }
                }
                ZipStream.Close();
                return true;
            }
            catch
            {
                // A failure returns false, but files already extracted stay on disk.
                return false;
            }
            finally
            {
                // On a failure the zip file and the file being written are closed here.
                if (FileStrm != null) FileStrm.Close();
                if (ZipStream != null) ZipStream.Close();
            }
        }
        /// <summary>
        /// 解压出到指定路径
        /// </summary>
        /// <param name="inZip_path">压缩文件名</param>
        /// <param name="outDirectory_path">路径</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public bool unZipFile(string inZip_path, string outDirectory_path,string password)  //解压
        {
            ZipInputStream ZipStream = null;
            FileStream FileStrm = null;
            try
            {
                ZipStream = new ZipInputStream(File.OpenRead(inZip_path));
                // The password is set before the first GetNextEntry so encrypted entries can be
                // read; the remaining steps match the overload above, and a read failure gives
                // false.
                ZipStream.Password = password;
                ZipEntry ZipEn;
                string path = outDirectory_path;
                string strPath = " ";
                while ((ZipEn = ZipStream.GetNextEntry()) != null)
                {
                    strPath = Path.GetDirectoryName(ZipEn.Name);
                    if (strPath == null) continue;
                    if (!IsEntryInside(outDirectory_path, ZipEn.Name)) continue;
                    if (strPath.IndexOf("\\") >= 0)
                    {
                        strPath = strPath.Substring(0, strPath.IndexOf("\\") + 1);
                    }
                    string PathName = Path.GetDirectoryName(ZipEn.Name);
                    string FileName = Path.GetFileName(ZipEn.Name);
                    if (PathName != " ")
                    {
                        path = outDirectory_path + "\\" + PathName;
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                    }
                    else if (PathName == " " && FileName != "")
                    {
                        path = outDirectory_path;
                    }
                    else if (PathName != " " && FileName != "")
                    {
                        if (PathName.IndexOf("\\") > 0)
                            path = outDirectory_path + "\\" + PathName;
                    }
                    if (PathName == strPath)
                    {
                        path = outDirectory_path + "\\" + strPath;
                    }
                    if (FileName != String.Empty)
                    {
                        FileStrm = File.Create(path + "\\" + FileName);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = ZipStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                FileStrm.Write(data, 0, size);
                            }
                            else
                                break;
                        }
                        FileStrm.Close();
                    }
                }
                ZipStream.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (FileStrm != null) FileStrm.Close();
                if (ZipStream != null) ZipStream.Close();
            }
        }

        private static bool IsEntryInside(string baseDir, string entryName)
        {
            // Each path is resolved with GetFullPath, which removes . and .. steps, and both the
            // entry's folder and its full path must begin with baseDir plus a backslash, ignoring
            // case. With baseDir D:\o, ..\x.txt resolves to D:\x.txt and is refused; the trailing
            // backslash on the root also refuses a sibling such as D:\other, which begins with
            // D:\o but not with D:\o\.
            string root = Path.GetFullPath(baseDir + "\\");
            string dir = Path.GetFullPath(baseDir + "\\" + Path.GetDirectoryName(entryName) + "\\");
            string full = Path.GetFullPath(baseDir + "\\" + entryName);
            return dir.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public List<string> getZipFileNameList(string inZip_path, string outDirectory_path, string password)  //解压
        {
            string tempName = "";
            // Returns the file name, without folders, of every entry that has one, in archive
            // order; folder entries add nothing and duplicates stay, so a\r.txt and b\r.txt give
            // r.txt twice.
            List<string> tempList = new List<string>();
            ZipInputStream ZipStream = null;
            try
            {
                ZipStream = new ZipInputStream(File.OpenRead(inZip_path));
                ZipStream.Password = password;
                ZipEntry ZipEn;
                string path = outDirectory_path;
                string strPath = " ";
                while ((ZipEn = ZipStream.GetNextEntry()) != null)
                {
                    strPath = Path.GetDirectoryName(ZipEn.Name);
                    if (strPath == null) continue;
                    if (strPath.IndexOf("\\") >= 0)
                    {
                        strPath = strPath.Substring(0, strPath.IndexOf("\\") + 1);
                    }
                    string PathName = Path.GetDirectoryName(ZipEn.Name);
                    string FileName = Path.GetFileName(ZipEn.Name);
                    tempName = FileName;
                    if (FileName != null && FileName != "")
                    {
                        tempList.Add(FileName);
                    }
                    // The list is filled before this check, so entries outside outDirectory_path
                    // are still listed; only the folder creation below is skipped for them.
                    if (!IsEntryInside(outDirectory_path, ZipEn.Name)) continue;
                    // Folders named by entries are created under outDirectory_path, but no file
                    // data is written.
                    if (PathName != " ")
                    {
                        if (!Directory.Exists(outDirectory_path + "\\" + PathName))
                        {
                            path = outDirectory_path + "\\" + PathName;
                            Directory.CreateDirectory(path);
                        }
                    }
                    else if (PathName == " " && FileName != "")
                    {
                        path = outDirectory_path;
                    }
                    else if (PathName != " " && FileName != "")
                    {
                        if (PathName.IndexOf("\\") > 0)
                            path = outDirectory_path + "\\" + PathName;
                    }
                    if (PathName == strPath)
                    {
                        path = outDirectory_path + "\\" + strPath;
                    }
                }
                ZipStream.Close();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (ZipStream != null) ZipStream.Close();
            }
            return tempList;
        }
    }
    /// <summary>
    /// FTP连接
    /// </summary>
    public class FtpOperation
    {

        /// <summary>
        /// Result of the most recent upload or download, which those methods also return.
        /// </summary>
        public bool bl = false;
        /// <summary>
        /// Set by ConnectFtp, ConFtp or SetFtpConnect and attached to every request
        /// CreateFtpWebRequest builds.
        /// </summary>
        public NetworkCredential networkCredential;//FTP连接凭证
        /// <summary>
        /// Starts at "/"; GetUriString and ShowFtpFileAndDirectory join it after ftpUriString to
        /// address files and folders.
        /// </summary>
        private string currentDir = "/";            //当前工作目录
        /// <summary>
        /// Built without a trailing slash, so the paths added after it start with the leading slash
        /// of currentDir.
        /// </summary>
        public string ftpUriString;//格式：ftp://192.168.0.202:21，指向FpTP服务器的URI地址。
        /// <summary>
        /// Message of the latest failure; a success does not clear it.
        /// </summary>
        public string errMesg;//错误信息
        //连接FTP
        public bool ConnectFtp(string ip, string port, string user, string password)
        {
            try
            {
                bool bol = false;
                // The URI and credential are stored before the listing is tried, so they stay set
                // even when this returns false.
                ftpUriString = "ftp://" + ip + ":" + port;
                networkCredential = new NetworkCredential(user, password);
                // Connecting succeeds only when listing the current directory succeeds; the reason
                // for a failure is left in errMesg.
                if(ShowFtpFileAndDirectory())
                {
                    bol = true;
                }
                else
                {
                    bol = false;
                }
                return bol;
            }
            catch
            {
                return false;
            }
        }
        //连接FTP
        public bool ConFtp(string ip, string port, string user, string password)
        {
            try
            {
                // Opens a plain TCP connection, reads the first block the server sends, up to 1024
                // bytes, and closes it; no login is sent, so user and password are stored but not
                // checked here. A non-numeric port makes Int32.Parse throw, which gives false.
                byte[] bytes = new byte[1024];

                TcpClient s = new TcpClient();
                int num_port = Int32.Parse(port);
                s.Connect(ip, num_port);
                // Receive waits until the server sends its first bytes or closes the socket, since
                // no timeout is set.
                int received = s.Client.Receive(bytes);
                s.Close();

                ftpUriString = "ftp://" + ip + ":" + port;
                networkCredential = new NetworkCredential(user, password);

                string result = System.Text.Encoding.ASCII.GetString(bytes, 0, received); //返回码
                // A server that closes the connection without a greeting gives an empty result.
                if (result != "" )
                {
                    return true;
                }
                else
                {
                    return false;
                } 
            }
            catch
            {
                return false;
            }
        }

        //连接FTP
        public bool SetFtpConnect(string ip, string port, string user, string password)
        {
            try
            {
                // Only stores the address and credential; no network call is made, so a wrong host
                // or login first shows up in an upload or download.
                ftpUriString = "ftp://" + ip + ":" + port;
                networkCredential = new NetworkCredential(user, password);
                return true;
            }
            catch
            {
                return false;
            }
            
        }

        //列出当前工作目录，检查能否连接
        private bool ShowFtpFileAndDirectory()
        {
            try
            {
                // The request goes to the root when currentDir is "/" and to ftpUriString plus
                // currentDir otherwise.
                string uri = string.Empty;
                if (currentDir == "/")
                {
                    uri = ftpUriString;
                }
                else
                {
                  uri=ftpUriString+currentDir;
                }
                string[] uris = uri.Split(' ');
                uri = uris[0];
                
                // Only whether the listing returns a response counts; the response is closed
                // without reading the listing.
                FtpWebRequest request = CreateFtpWebRequest(uri, WebRequestMethods.Ftp.ListDirectoryDetails);
                FtpWebResponse response = GetFtpResponse(request);
                if (response == null)
                {
                   return false;
                }
                response.Close();
                return true;
            }
            catch (Exception e)
            {
                errMesg = e.Message;
                return false;
            }
        }

        private FtpWebRequest CreateFtpWebRequest(string uri, string requestMethod)
        {
            try
            {
                // A failure here, such as a malformed URI, returns null; callers then fail on the
                // null request inside their own try.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
                request.Credentials = networkCredential;
                request.KeepAlive = true;//不建议设置，会引起无法正常关闭FTP连接
                // Binary mode sends the bytes unchanged, with no line-ending conversion.
                request.UseBinary = true;
                request.Method = requestMethod;
                return request;
            }
            catch
            {
                return null;
            }
        }

        private FtpWebResponse GetFtpResponse(FtpWebRequest request)
        {
            try
            {
                return (FtpWebResponse)request.GetResponse();
            }
            catch (Exception e)
            {
                // Any failure, including an FTP error reply, comes back as null, with its message
                // in errMesg.
                errMesg = e.Message;
                return null;
            }
        }

       /// <summary>
        /// 文件上传 已经具有文件的全路径名称
        /// </summary>
        /// <param name="filepath">全文件名输入文件+路径如：c:/1.doc</param>
        public bool UploadFile(string filepath)
        {
            FileStream fileStream = null;
            try
            {
                FileInfo fileInfo = new FileInfo(filepath);
                string foldName = GetUriString(fileInfo.Name);
                FtpWebRequest request = CreateFtpWebRequest(foldName, WebRequestMethods.Ftp.UploadFile);
                request.ContentLength = fileInfo.Length;
                int buffLength = 8196;
                byte[] buff = new byte[buffLength];
                fileStream = fileInfo.OpenRead();

                // The request stream must be closed before GetFtpResponse; that completes the
                // upload, and the response then carries the server's reply to the transfer.
                Stream strm = request.GetRequestStream();
                try
                {
                    int contentLen = fileStream.Read(buff, 0, buffLength);
                    // Copies 8196-byte chunks until Read returns 0 at the end of the file.
                    while (contentLen != 0)
                    {
                        strm.Write(buff, 0, contentLen);
                        contentLen = fileStream.Read(buff, 0, buffLength);
                    }
                }
                finally
                {
                    strm.Close();
                }
                fileStream.Close();
                FtpWebResponse response = GetFtpResponse(request);
                if (response == null)
                {
                    bl = false;
                    return bl;
                }
                response.Close();
                bl = true;
            }
            catch (Exception e)
            {
                errMesg = e.Message;
                bl = false;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
            return bl;
        }

        /// <summary>
        /// 文件上传 FTP地址外的文本名称
        /// </summary>
        /// <param name="filepath">本地文件名称已经文件夹全路径</param>
        /// <param name="dirname">FTP地址外的文本名称</param>
        public bool UploadFile(string filepath,string dirname)
        {
            FileStream fileStream = null;
            try
            {
                FileInfo fileInfo = new FileInfo(filepath);
                string foldName = GetUriString(dirname+"\\"+fileInfo.Name);
                FtpWebRequest request = CreateFtpWebRequest(foldName, WebRequestMethods.Ftp.UploadFile);
                request.ContentLength = fileInfo.Length;
                int buffLength = 1048576;
                byte[] buff = new byte[buffLength];
                fileStream = fileInfo.OpenRead();

                Stream strm = request.GetRequestStream();
                try
                {
                    int contentLen = fileStream.Read(buff, 0, buffLength);
                    while (contentLen != 0)
                    {
                        strm.Write(buff, 0, contentLen);
                        contentLen = fileStream.Read(buff, 0, buffLength);
                    }
                }
                finally
                {
                    strm.Close();
                }
                fileStream.Close();
                FtpWebResponse response = GetFtpResponse(request);
                if (response == null)
                {
                    bl = false;
                    return bl;
                }
                response.Close();
                bl = true;
            }
            catch (Exception e)
            {
                errMesg = e.Message;
                bl = false;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
            return bl;
        }

        //组成新的URI字符串
        private string GetUriString(string fileName)
        {
            string uri = string.Empty;
            if (currentDir.EndsWith("/"))
            {
                uri = ftpUriString + currentDir +fileName;
            }
            else
            {
                uri = ftpUriString + currentDir + "/" + fileName;
            }
            return uri;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filePath">本地路径</param>
        /// <param name="filename">本地文件名</param>
        public bool DownloadFile(string filePath,string filename)
        {
            FileStream outputStream = null;
            FtpWebResponse response = null;
            try
            {
                // The remote file is filename under currentDir, and the local copy is filePath, a
                // backslash and filename; File.Create replaces an existing local file.
                string uri = GetUriString(filename);
                
                FtpWebRequest request = CreateFtpWebRequest(uri, WebRequestMethods.Ftp.DownloadFile);
                response = GetFtpResponse(request);
                if (response == null)
                {
                    bl = false;
                    return bl;
                }
                Stream reader = response.GetResponseStream();
                int buffLength = 1048576;
                byte[] buff = new byte[buffLength];
                // The first chunk is read before the local file is created, so a failed request
                // leaves no local file, while an empty remote file still gives an empty local one.
                int contentLen = reader.Read(buff, 0, buff.Length);
                
                outputStream = File.Create(filePath + "\\" + filename);
                while (contentLen != 0)
                {
                    outputStream.Write(buff, 0, contentLen);
                    contentLen = reader.Read(buff, 0, buff.Length);
                }
                reader.Close();
                outputStream.Close();
                bl = true;
            }
            catch (Exception e)
            {
                errMesg = e.Message;
                bl = false;
            }
            finally
            {
                if (outputStream != null)
                    outputStream.Dispose();
                if (response != null)
                    response.Close();
            }
            return bl;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="filename"></param>
        /// <param name="dirname">文件的上传目录</param>
        public bool DownloadFile(string filePath, string filename, string dirname)
        {
            FileStream outputStream = null;
            FtpWebResponse response = null;
            try
            {
                // The remote path is dirname, a backslash and filename under currentDir, but the
                // local copy goes straight into filePath without dirname.
                string uri = GetUriString(dirname + "\\" + filename);

                FtpWebRequest request = CreateFtpWebRequest(uri, WebRequestMethods.Ftp.DownloadFile);
                response = GetFtpResponse(request);
                if (response == null)
                {
                    bl = false;
                    return bl;
                }
                Stream reader = response.GetResponseStream();
                int buffLength = 1048576;
                byte[] buff = new byte[buffLength];

                int contentLen = reader.Read(buff, 0, buff.Length);
                outputStream = File.Create(filePath + "\\" + filename);
                while (contentLen != 0)
                {
                    outputStream.Write(buff, 0, contentLen);
                    contentLen = reader.Read(buff, 0, buff.Length);
                }
                reader.Close();
                outputStream.Close();
                bl = true;
            }
            catch (Exception e)
            {
                errMesg = e.Message;
                bl = false;
            }
            finally
            {
                if (outputStream != null)
                    outputStream.Dispose();
                if (response != null)
                    response.Close();
            }
            return bl;
        }

   }

   /// <summary>
   /// Checks installed Windows services, creates and tests files, and tests IPv4 address text.
   /// </summary>
   public class Services
    {
       /// <summary>
       /// 判断服务是否存在
       /// </summary>
       /// <param name="serviceName"></param>
       /// <returns></returns>
        public bool ServiceIsExisted(string serviceName)
        {
            // ServiceName is matched with ==, so the test is exact and case-sensitive, and display
            // names are not compared.
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController s in services)
            {
                if (s.ServiceName == serviceName)
                {
                    return true;
                }
            }
            return false;
        }

       ///<summary>
       ///创建文件
       ///</summary>
       ///<param name="path">文件路径</param>
       ///<param name="filename">文件名称</param>
        public static void CreateFile(string path, string filename)
        {
            // path and filename are joined with no separator; File.Create empties an existing
            // file, and Close releases the handle at once.
            System.IO.File.Create(path + filename).Close();
        }

       ///<summary>
       ///判断文件存在
       ///</summary>
       ///<param name="path">文件路径</param>
       ///<param name="filename">文件名称</param>
        public static bool IsFileExist(string path, string filename)
        {
            bool bol=false;
            // path and filename are joined the same way as in CreateFile; a directory at that path
            // gives false.
            if (System.IO.File.Exists(path + filename))
            {
                bol = true;
            }
            else
            {
                bol = false;
            }
            return bol;
        }

       ///<summary>
       ///判断是否是符合IP地址的
       ///字符串
       ///</summary>
       ///<para name="str">要判断的字符串</para>
        public static bool ValidateIP(string str)
        {
            string testStr = @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$"; // ip地址测试字符串
            Regex rg = new Regex(testStr);
            if (rg.IsMatch(str))
            // 当验证通过时候返回true
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
