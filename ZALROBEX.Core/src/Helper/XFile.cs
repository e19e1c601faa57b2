/*
 * Static file helpers. They load and save DataSets as XML under Global.UserDataPath, read and
 * update key/value entries in App.config, and read and write whole files. They also copy, delete
 * and measure folders, and turn a base64 payload in a SOAP stream into a file. SaveXML and OpenXML
 * work as a pair: the schema is written with the data so reading rebuilds typed tables, and
 * UpdateDSPDataSetByXML adds columns a DataSet lacks. Failure handling differs by method. Some
 * return null, an empty string or false, and some only log to the console. Others, including the
 * Delete helpers apart from DeletePath, let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ZALROBEX.Core.Helper
{
    public class XFile
    {
        public XFile() { }

        /// <summary>
        /// Shorthand for the three-argument overload, with waitCursor set to true.
        /// </summary>
        public static DataSet OpenXML(string FileName, ref DataSet ds)
        {
            return OpenXML(FileName, ref ds, true);
        }

        /// <summary>
        /// Open file to DataSet
        /// </summary>
        /// <param name="FileName">filename only</param>
        /// <param name="ds"></param>
        /// <param name="waitCursor"></param>
        /// <returns></returns>
        public static DataSet OpenXML(string FileName, ref DataSet ds, bool waitCursor)
        {
            // Returns null rather than an empty DataSet when the file is missing under
            // Global.UserDataPath or the read fails. A null ds is replaced through ref before
            // reading, so the caller keeps that new DataSet even if the read then throws.
            try
            {
                if (!File.Exists(Path.Combine(Global.UserDataPath, FileName)))
                {
                    return null;
                }

                if (ds == null)
                    ds = new DataSet();

                string strXMLpath = Path.Combine(Global.UserDataPath, FileName);

                // ReadXml merges into whatever tables ds already holds rather than clearing them
                // first. Passing a filled DataSet therefore adds the file's rows to its existing
                // data.
                ds.ReadXml(strXMLpath);

                return ds;
            }
            catch
            {
                return null;
            }
        }

        public static void SaveXML(DataSet ds, string FileName)
        {
            // Nothing is written when there is no DataSet or no first table, so an existing file
            // is left unchanged.
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0] == null)
                return;

            // Makes sure the data folder exists first. GetPath hides its own errors, so a folder
            // that could not be created shows up only as a write failure below.
            GetPath(Global.UserDataPath);
            string strXMLpath = Path.Combine(Global.UserDataPath, FileName);

            try
            {
                XmlTextWriter myWriter = new XmlTextWriter(strXMLpath, System.Text.Encoding.UTF8);
                // WriteSchema stores the column definitions with the rows, which lets OpenXML
                // restore column types when it reads the file back.
                ds.WriteXml(myWriter, XmlWriteMode.WriteSchema);
                myWriter.Flush();
                myWriter.Close();

            }
            catch (Exception ex)
            {
                // Failures go only to the console; the caller gets no signal that the file was not
                // saved.
                Console.WriteLine("Fail to Save XML to {0}: {1}", FileName, ex.ToString());
            }
        }

        /// <summary>
        /// Builds a single table with one column per public property of T, typed like that
        /// property, then adds one row per list item. Example: a list of two NavItem objects gives
        /// columns Id (int) and Text (string) and two rows. An empty list still yields the columns
        /// with no rows.
        /// </summary>
        public static DataSet ConvertToDataSet<T>(IList<T> list)
        {
            DataSet returnDs = new DataSet();
            DataTable returnDt = new DataTable();
            PropertyInfo[] infos = typeof(T).GetProperties();
            foreach (PropertyInfo info in infos)
            {
                returnDt.Columns.Add(info.Name, info.PropertyType);
            }

            foreach (T entity in list)
            {
                DataRow entityRow = returnDt.NewRow();
                foreach (PropertyInfo info in infos)
                {
                    entityRow[info.Name] = info.GetValue(entity);
                }
                returnDt.Rows.Add(entityRow);
            }

            returnDs.Tables.Add(returnDt);
            return returnDs;

        }

        /// <summary>
        /// Creates the folder if it is missing and ignores any error, so afterwards the caller
        /// cannot be sure the folder exists.
        /// </summary>
        public static void GetPath(string PathName)
        {
            if (!(Directory.Exists(PathName)))
            {

                try
                {
                    Directory.CreateDirectory(PathName);
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// With no asset provider, this reads App.config from Global.CurrentPath.
        /// </summary>
        public static string ReadAppSetting(string Key)
        {
            return ReadAppSetting(null, Key);
        }
        /// <summary>
        /// Returns the value attribute of the first element under the root's first child whose key
        /// attribute equals Key, compared case-sensitively. Example: given
        /// configuration/appSettings/add key="Url" value="x", the key Url returns x. An absent key
        /// and any failure both give an empty string, as does an empty value.
        /// </summary>
        public static string ReadAppSetting(IAssetFile assetFile, string Key)
        {
            try
            {
                XmlDocument DocumentNode = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the config are not
                // fetched while loading.
                DocumentNode.XmlResolver = null;
                XmlNodeList root;


                // When an asset provider is given, App.config is read from packaged assets;
                // otherwise the file under Global.CurrentPath is used.
                if (assetFile != null)
                {
                    //Android
                    using (StreamReader sr = new StreamReader(assetFile.OpenAssetFile("App.config")))
                    {
                        DocumentNode.Load(sr);
                    }
                }
                else
                {
                    //Windows
                    string strXMLpath = Path.Combine(Global.CurrentPath, "App.config");

                    DocumentNode.Load(strXMLpath);
                }

                //Get root node collection and node
                root = DocumentNode.DocumentElement.ChildNodes.Item(0).ChildNodes;

                for (int i = 0; i < root.Count; i++)
                {
                    // Every child checked before the match must carry a key attribute. A child
                    // without one, such as a comment, makes this line throw, and the catch then
                    // returns an empty string even if the key appears later.
                    if (root.Item(i).Attributes["key"].Value == Key)
                    {
                        return root.Item(i).Attributes["value"].Value.ToString();
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fail to get app key {0}: {1}", Key, ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Sets the value attribute of every child whose key matches, then saves the file. An
        /// absent key adds no entry, but the file is still rewritten. Only the copy under
        /// Global.CurrentPath is changed, never an asset file.
        /// </summary>
        public static void WriteAppSetting(string Key, string Value)
        {
            try
            {
                string strXMLpath = Path.Combine(Global.CurrentPath, "App.config");
                FileInfo fInfo = new FileInfo(strXMLpath);
                //CE fail to save file with read only attribute
                if ((fInfo.Attributes & FileAttributes.ReadOnly) != 0)
                {
                    // Subtracting the flag clears ReadOnly. This line runs only when that bit is
                    // set, so the subtraction cannot change any other attribute bits.
                    fInfo.Attributes = (FileAttributes)(fInfo.Attributes - FileAttributes.ReadOnly);
                }
                XmlDocument DocumentNode = new XmlDocument();
                DocumentNode.XmlResolver = null;
                DocumentNode.Load(strXMLpath);

                XmlNodeList root;

                //Get root node collection and node
                root = DocumentNode.DocumentElement.ChildNodes.Item(0).ChildNodes;

                for (int i = 0; i < root.Count; i++)
                {
                    if (root.Item(i).Attributes["key"].Value == Key)
                    {
                        root.Item(i).Attributes["value"].Value = Value;
                    }
                }
                DocumentNode.Save(strXMLpath);

            }
            catch (Exception ex)
            {
                // Errors, including a missing App.config, are only logged, and the setting stays
                // as it was.
                Console.WriteLine("Fail to write app key {0}: {1}", Key, ex.ToString());
            }
        }


        /// <summary>
        /// Reads the whole file into one buffer sized from its length. Any error gives null, so a
        /// missing file and an unreadable one look the same.
        /// </summary>
        public static byte[] ReadFile(string FileName)
        {
            try
            {
                // FileMode.Open without an access argument asks for read/write access, so a file
                // marked read-only cannot be opened and the method returns null.
                FileStream f = new FileStream(FileName, FileMode.Open);
                byte[] content = new byte[f.Length];
                f.Read(content, 0, Convert.ToInt32(f.Length));
                f.Close();
                return content;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// write a file calling "FileName".
        /// Ex.  Global.UserDataPath & "\Database.mdb"
        /// </summary>
        /// <param name="Content"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static bool WriteFile(byte[] Content, string FileName)
        {
            FileStream f = null;
            try
            {
                //Delete the existing file
                if (File.Exists(FileName))
                {
                    File.Delete(FileName);
                }

                //Create a new one
                f = new FileStream(FileName, FileMode.CreateNew, FileAccess.Write);
                f.Write(Content, 0, Content.Length);
                f.Flush();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (f != null)
                {
                    f.Close();
                }
            }
        }

        /// <summary>
        /// Delete specified file
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        public static void DeleteFile(string FilePath, string FileName)
        {
            // Deleting a missing file does nothing. Other errors, such as a read-only file,
            // propagate to the caller.
            FileName = Path.Combine(FilePath, FileName);

            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
        }

        /// <summary>
        /// Deletes only the top-level files of DirName; subfolders and the folder itself remain. A
        /// read-only file throws and stops the loop partway through.
        /// </summary>
        public static void DeleteDFile(string DirName)
        {
            if (Directory.Exists(DirName))
            {
                foreach (string f in Directory.GetFiles(DirName))
                {
                    File.Delete(f);
                }
            }
        }
        /// <summary>
        /// Recurses into subfolders first and clears read-only flags before each delete. It removes
        /// only files, so the empty folder tree stays in place.
        /// </summary>
        public static void DeleteDFileR(string FolderName)
        {
            // Deletes all files and subfolders from the specified folder recursively.
            if (Directory.Exists(FolderName))
            {
                foreach (string s in Directory.GetDirectories(FolderName))
                {
                    DeleteDFileR(s);
                }
                foreach (string fil in Directory.GetFiles(FolderName))
                {
                    FileInfo f = new FileInfo(fil);
                    if ((f.Attributes & FileAttributes.ReadOnly) != 0)
                    {
                        f.Attributes = (FileAttributes)(f.Attributes - FileAttributes.ReadOnly);
                    }
                    File.Delete(fil);
                }
            }
        }

        /// <summary>
        /// Exception: Settings.xml, Group.xml, PO.xml
        /// </summary>
        /// <param name="FolderName"></param>
        public static bool DeleteDPathR(string FolderName)
        {
            // bDel turns false once anything is kept, and that result passes up to the caller, so
            // a parent folder is removed only when every subfolder under it was fully emptied.
            // Example: a/b/Settings.xml keeps both b and a, while the other files in both are
            // still deleted.
            bool bDel = true;
            // Deletes this path and all folders and files under it recursively.
            if (Directory.Exists(FolderName))
            {
                foreach (string s in Directory.GetDirectories(FolderName))
                {
                    if (DeleteDPathR(s))
                        Directory.Delete(s);
                    else
                        bDel = false;
                }
                foreach (string fil in Directory.GetFiles(FolderName))
                {
                    // The match is a case-sensitive substring test on the full path. Any path
                    // containing one of these names is kept, including a file such as OldPO.xml or
                    // any file inside a folder whose name contains one of them.
                    if ((fil.IndexOf("Settings.xml") == -1) && (fil.IndexOf("Group.xml") == -1)
                        && (fil.IndexOf("PO.xml") == -1))
                    {
                        FileInfo f = new FileInfo(fil);
                        if ((f.Attributes & FileAttributes.ReadOnly) != 0)
                        {
                            f.Attributes = (FileAttributes)(f.Attributes - FileAttributes.ReadOnly);
                        }

                        File.Delete(fil);

                    }
                    else
                    {
                        bDel = false;
                    }
                }
            }
            return bDel;
        }

        /// <summary>
        /// Removes the folder itself only when DeleteDPathR reports that nothing was kept;
        /// otherwise the kept files and the folders holding them remain.
        /// </summary>
        public static void DeleteDFilePath(string FolderName)
        {
            if (Directory.Exists(FolderName))
            {
                if (DeleteDPathR(FolderName))
                    Directory.Delete(FolderName);
            }
        }

        /// <summary>
        /// return the content of a file.
        /// Warning: only for text file.
        /// </summary>
        /// <param name="assetFile"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string GetFileContent(IAssetFile assetFile, string fileName)
        {
            // Returns an empty string when there is no asset provider or opening or reading fails,
            // so an empty file and a failure look alike.
            if (assetFile == null)
                return "";

            try
            {
                using (StreamReader sr = new StreamReader(assetFile.OpenAssetFile(fileName)))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Unlike the asset overload, this one lets errors propagate, though a missing file gives
        /// an empty string. The reader uses UTF-8 unless a byte-order mark says otherwise.
        /// </summary>
        public static string GetFileContent(string FullPathFileName)
        {
            if (File.Exists(FullPathFileName))
            {
                FileStream fs = new FileStream(FullPathFileName, FileMode.Open, FileAccess.Read);
                string strTemp;
                StreamReader sr = new StreamReader(fs);
                strTemp = sr.ReadToEnd();
                fs.Close();
                return strTemp;
            }
            else
                return "";
        }

        /// <summary>
        /// Sums file lengths in bytes recursively, and a missing folder counts as 0. Example: a
        /// folder with a 100-byte file and a subfolder holding a 50-byte file gives 150.
        /// </summary>
        public static long GetFolderSize(string FolderName)
        {
            long lngFolderSize = 0;
            if (Directory.Exists(FolderName))
            {
                foreach (string FolderNameTemp in Directory.GetDirectories(FolderName))
                {
                    lngFolderSize = lngFolderSize + GetFolderSize(FolderNameTemp);
                }
                foreach (string FilePath in Directory.GetFiles(FolderName))
                {
                    FileInfo f = new FileInfo(FilePath);
                    lngFolderSize = lngFolderSize + f.Length;
                }
            }
            return lngFolderSize;
        }

        /// <summary>
        /// Base64-decodes soapStream from its start into poFileName, replacing any existing file,
        /// then closes soapStream and deletes po.tmp under Global.CurrentPath. Deleting the old
        /// file happens outside the try, so an error there reaches the caller. Errors inside the
        /// try are swallowed, which can leave a partial output file.
        /// </summary>
        public static void WritePOCabFile(Stream soapStream, string poFileName)
        {
            if (soapStream == null)
                return;

            if (File.Exists(poFileName))
            {
                File.Delete(poFileName);
            }

            try
            {
                FileStream fs = new FileStream(poFileName, FileMode.Create);
                // Setting Position requires a seekable stream. It makes decoding start from the
                // first byte whatever was read before.
                soapStream.Position = 0;
                DecodeBase64Stream(soapStream, fs);
                fs.Flush();
                fs.Close();
                soapStream.Flush();
                soapStream.Close();
                File.Delete(Global.CurrentPath + "\\po.tmp");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies only the text between the opening GetPostOrderResult tag and the next '&lt;' from
        /// source to dest, reading 1024-byte chunks. The first chunk must contain the whole opening
        /// tag. Example: a first chunk ending in &lt;GetPostOrderResult&gt;abcd with no further
        /// '&lt;' writes abcd and keeps reading. A next chunk ef==&lt;/GetPostOrderResult&gt; then
        /// writes ef== and stops.
        /// </summary>
        public static void CopyPOSoapStream(Stream source, Stream dest)
        {
            bool headerRead = false;
            bool endRead = false;
            byte[] buf = new byte[1024];

            int c = 0;
            do
            {
                c = source.Read(buf, 0, buf.Length);

                if (!headerRead)
                {
                    //skip header: <GetPostOrderResult></GetPostOrderResult>
                    string text = System.Text.Encoding.ASCII.GetString(buf, 0, c);
                    int pos = text.IndexOf("<GetPostOrderResult>");
                    // 20 is the length of "<GetPostOrderResult>", so pos + 20 is the first payload
                    // byte, and the search for the closing '<' starts there. ASCII decoding maps
                    // one byte to one character, so string positions are also byte offsets.
                    int end = text.IndexOf("<", pos + 20);
                    if (end == -1)
                    {
                        // No closing tag in this chunk, so everything after the opening tag is
                        // payload: c - pos - 20 bytes.
                        dest.Write(buf, pos + 20, c - pos - 20);
                    }
                    else
                    {
                        // The whole payload fits in the first chunk, so copying stops after this
                        // write.
                        dest.Write(buf, pos + 20, end - pos - 20);
                        endRead = true;
                    }
                    headerRead = true;
                }
                else
                {
                    //skip end</GetPostOrderResult>
                    int pos = System.Text.Encoding.ASCII.GetString(buf, 0, c).IndexOf("<");
                    // Later chunks are copied up to the first '<', which marks the closing tag. A
                    // chunk with no '<' is copied whole.
                    if (pos == -1)
                    {
                        dest.Write(buf, 0, c);
                    }
                    else
                    {
                        dest.Write(buf, 0, pos);
                        endRead = true;
                    }
                }

            } while (c != 0 && !endRead);
        }

        /// <summary>
        /// Reads base 64 encoded data from source and writes the decoded bytes to result.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="result"></param>
        private static void DecodeBase64Stream(Stream source, Stream result)
        {
            byte[] bOut = new byte[1024];
            byte[] buf = new byte[1024];

            int c = 0;
            do
            {
                // Each 1024-byte chunk is decoded on its own. This works because 1024 is a
                // multiple of 4, so every full chunk holds whole base64 groups and decodes to 768
                // bytes. The input must contain no line breaks or other characters that would
                // shift the grouping.
                c = source.Read(bOut, 0, bOut.Length);
                string content = System.Text.Encoding.ASCII.GetString(bOut, 0, c);
                // An empty read at the end of the stream stops the loop before decoding. A chunk
                // that is not valid base64 makes FromBase64String throw a FormatException to the
                // caller.
                if (content == "")
                    break;

                buf = Convert.FromBase64String(content);
                result.Write(buf, 0, buf.Length);
            } while (c != 0);
        }

        /// <summary>
        /// Copies only the top-level files of sourcePath into targetPath, which must already exist.
        /// With overwrite false, an existing target file throws; the catch then ends the whole copy
        /// at that file, and earlier copies stay in place.
        /// </summary>
        public static void CopyFiles(string sourcePath, string targetPath, bool overwrite)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(sourcePath);
                if (dir == null || !dir.Exists)
                    return;

                FileInfo[] files = dir.GetFiles();

                foreach (FileInfo file in files)
                {
                    string strTargetFile = Path.Combine(targetPath, file.Name);
                    file.CopyTo(strTargetFile, overwrite);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fail to copy files from '{0}' to '{1}': {2}",
                                  sourcePath, targetPath, ex.ToString());
            }
        }

        /// <summary>
        /// Copies one file into targetPath under the same name. A missing source returns quietly,
        /// and other errors are only logged.
        /// </summary>
        public static void CopyFile(string sourceFile, string targetPath, bool overwrite)
        {
            try
            {
                FileInfo file = new FileInfo(sourceFile);
                if (file == null || !file.Exists)
                    return;

                string strTargetFile = Path.Combine(targetPath, file.Name);
                file.CopyTo(strTargetFile, overwrite);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fail to copy file '{0}' to '{1}': {2}",
                                  sourceFile, targetPath, ex.ToString());
            }
        }

        /// <summary>
        /// Deletes the tree bottom-up: subfolders, then files, then the folder itself. Each
        /// recursive call catches its own errors, so after a failure in a subfolder the parent
        /// still deletes its own files. Its final Delete then fails on the non-empty folder and is
        /// logged.
        /// </summary>
        public static void DeletePath(string path)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                if (dir == null || !dir.Exists)
                    return;

                DirectoryInfo[] dirs = dir.GetDirectories();
                foreach (DirectoryInfo subdir in dirs)
                {
                    DeletePath(subdir.FullName);
                }

                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    file.Delete();
                }

                dir.Delete();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fail to delete path '{0}': {1}", path, ex.ToString());
            }
        }

        /// <summary>
        /// Adds string-typed columns to the Dispatch and Request tables when the file under
        /// Global.UserDataPath contains those elements and ds lacks the columns. No rows are read,
        /// and existing rows get no value in the new columns. The XPath matches such elements
        /// anywhere in the file. If an element is present, ds must already hold the matching table;
        /// otherwise ds.Tables returns null and the call throws. Load errors also reach the caller.
        /// </summary>
        public static void UpdateDSPDataSetByXML(string FileName, ref DataSet ds)
        {
            if (!File.Exists(Path.Combine(Global.UserDataPath, FileName)))
            {
                return;
            }

            string strXMLpath = Path.Combine(Global.UserDataPath, FileName);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(strXMLpath);
            XmlElement root = doc.DocumentElement;

            #region [Patch fix: not read all xml data to dataset]
            // check if the element exits in the xml file or not
            if (root.SelectSingleNode("//Dispatch/Request_Description") != null)
            {
                if (ds.Tables["Dispatch"].Columns.Contains("Request_Description") == false)
                {
                    DataColumn col = new DataColumn("Request_Description");
                    ds.Tables["Dispatch"].Columns.Add(col);
                }
            }

            if (root.SelectSingleNode("//Dispatch/Event_GUID") != null)
            {
                if (ds.Tables["Dispatch"].Columns.Contains("Event_GUID") == false)
                {
                    DataColumn col = new DataColumn("Event_GUID");
                    ds.Tables["Dispatch"].Columns.Add(col);
                }
            }

            if (root.SelectSingleNode("//Request/Dispatch_Cat") != null)
            {
                if (ds.Tables["Request"].Columns.Contains("Dispatch_Cat") == false)
                {
                    DataColumn col = new DataColumn("Dispatch_Cat");
                    ds.Tables["Request"].Columns.Add(col);
                }
            }
            #endregion
        }
    }
}
