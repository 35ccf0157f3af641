/*
 * Builds and parses the colon-prefixed text commands of a file-listing and transfer exchange, and
 * answers listing and fetch requests from a local root folder. Outgoing commands are built by
 * putting a _CommandList prefix in front of the data. For incoming ones, GetCommandType picks the
 * type and GetData strips the prefix. The remainder is then either answered from disk through
 * BTHelper (AnalyzeCommand, GetFileInfo) or turned into SyncFileInfo records (SetFileInfo,
 * GetSyncData). Request paths are joined to PathRootLocal and checked by IsUnderLocalRoot before
 * anything is listed. The instance fields feed only the parameterless SendInfo, SendFile and
 * RecvFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARTEBEX.DataExchange.Models;

namespace GARTEBEX.DataExchange.Devices
{
    public class BTCommand
    {
        private String _relativePath { get; set; }
       
        public String RelativePath
        {
            get { return _relativePath; }
        }

        private DateTime? _modifiedOnRemote { get; set; }
        /// <summary>
        /// Formats with the current culture's default DateTime format, and GetSyncData reads it
        /// back with DateTime.Parse, so both ends must share a culture for the date to round-trip.
        /// </summary>
        private String ModifiedOnRemote
        {
            get
            {
                if (!this._modifiedOnRemote.HasValue)
                    return String.Empty;
                else
                    return this._modifiedOnRemote.ToString();
            }
        }

        private Int64 _size { get; set; }
        public String Size
        {
            get { return this._size.ToString(); }
        }

        /// <summary>
        /// The member names double as wire prefixes: GetData strips ToString().Length + 1
        /// characters, so renaming a member without changing its _CommandList text breaks parsing.
        /// PSH and NON have no _CommandList entry, so GetCommandType never returns them and MakeStr
        /// would throw KeyNotFoundException for them.
        /// </summary>
        public enum Type
        {
            GetDirectory,
            GetFiles,
            SendFile,
            RecvFile,
            SendInfo,
            EOF,
            ACK,
            NAK,
            PSH,
            NON
        }
        private static String PathRootLocal = "C:\\Brimeto Synchronizer Data\\PC";

        public BTCommand() { }

        public BTCommand(String relativePath)
        {
            _relativePath = relativePath;
        }

        public BTCommand(String relativePath, DateTime? modifiedOnRemote, Int64 size)
        {
            _relativePath = relativePath;
            _modifiedOnRemote = modifiedOnRemote;
            _size = size;
        }

        /// <summary>
        /// GetCommandType takes the first of these prefixes the message starts with; no prefix here
        /// begins another, so enumeration order doesn't change the result.
        /// </summary>
        static readonly Dictionary<Type, String> _CommandList = new Dictionary<Type, string>()
        {
            {Type.GetDirectory,"GetDirectory:"},
            {Type.GetFiles,"GetFiles:"},
            {Type.SendFile,"SendFile:"},
            {Type.RecvFile,"RecvFile:"},
            {Type.SendInfo,"SendInfo:"},
            {Type.EOF,"EOF:"},
            {Type.ACK,"ACK:"},
            {Type.NAK,"NAK:"}
        };

        /// <summary>
        /// Returns directory names in path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public String GetDirectory(String path)
        {
            return this.MakeStr(Type.GetDirectory, path);
        }

        /// <summary>
        /// Returns file names in path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public String GetFiles(String path)
        {
            return this.MakeStr(Type.GetFiles, path);
        }

        /// <summary>
        /// Sends the file to remote machine.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public String SendFile(String path)
        {
            return this.MakeStr(Type.SendFile, path);
        }

        /// <summary>
        /// Receives the file from remote machine.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public String RecvFile(String path)
        {
            return this.MakeStr(Type.RecvFile, path);
        }

        /// <summary>
        /// Returns the file information command.
        /// </summary>
        /// <returns></returns>
        public String SendInfo()
        {
            // Returns an empty string instead of a command with blank fields when the path or date
            // is missing; GetFileInfo still adds that empty string to its reply.
            if (String.IsNullOrEmpty(this._relativePath) 
                || !this._modifiedOnRemote.HasValue)
                return String.Empty;

            // Example: path Job1\a.txt with size 2048 gives SendInfo:Job1\a.txt,<date>,2048.
            // Fields are comma-separated, so a path holding a comma later yields more than three
            // fields and GetSyncData returns null for it.
            return String.Format("{0}{1},{2},{3}", _CommandList[Type.SendInfo],
                this.RelativePath,
                this.ModifiedOnRemote,
                this.Size);
        }

        /// <summary>
        /// Sends the file to remote machine.
        /// </summary>
        /// <returns></returns>
        public String SendFile()
        {
            if (String.IsNullOrEmpty(this._relativePath) 
                || !this._modifiedOnRemote.HasValue)
                return String.Empty;

            return String.Format("{0}{1},{2},{3}", _CommandList[Type.SendFile],
                this.RelativePath,
                this.ModifiedOnRemote,
                this.Size);
        }

        /// <summary>
        /// Receives the file from remote machine.
        /// </summary>
        /// <returns></returns>
        public String RecvFile()
        {
            // Only the path is needed here; date and size are not checked or sent.
            if (String.IsNullOrEmpty(this._relativePath))
                return String.Empty;

            return String.Format("{0}{1}", _CommandList[Type.RecvFile], this.RelativePath);
        }

        /// <summary>
        /// Returns EOF command.
        /// </summary>
        /// <returns></returns>
        public String EOF()
        {
            return _CommandList[Type.EOF];
        }

        /// <summary>
        /// Returns ACK command.
        /// </summary>
        /// <returns></returns>
        public String ACK()
        {
            return _CommandList[Type.ACK];
        }

        /// <summary>
        /// Returns NAK command with message.
        /// </summary>
        /// <param name="mes"></param>
        /// <returns></returns>
        public String NAK(String mes)
        {
            // A null or empty message gives the bare NAK: prefix.
            if(!String.IsNullOrEmpty(mes))
                return String.Format("{0}{1}", _CommandList[Type.NAK], mes);

            return _CommandList[Type.NAK];
        }

        /// <summary>
        /// Analyzes the received command. & Returns the Command Type (GetDirectory, GetFiles ...)
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="sendList"></param>
        /// <param name="sendInfo"></param>
        /// <returns></returns>
        public BTCommand.Type AnalyzeCommand(String mes, ref List<String> sendList, ref SyncFileInfo sendInfo)
        {
            // A null list returns -1 cast to Type, which matches no member, before the message is
            // read; callers must pass a non-null list even for types that never fill it.
            if (sendList == null)
                return (BTCommand.Type)(-1);

            // Null, empty and unknown messages also come back as -1, match no case and are
            // returned unchanged.
            var type = this.GetCommandType(mes);

            switch (type)
            {
                //Sends the name of directory.
                case BTCommand.Type.GetDirectory:
                    // Folders go out by name only, files by relative path; both replies end with
                    // EOF: (see GetFileInfo).
                    sendList = this.GetFileInfo(mes, type, false);
                    break;
                
                //Sends the name of file in the directory.
                case BTCommand.Type.GetFiles:
                    sendList = this.GetFileInfo(mes, type, true);
                    break;

                // Receives full path of file from client computer.
                case BTCommand.Type.RecvFile:
                    {
                        // Trace: RecvFile:\Job1\a.txt? gives \Job1\a.txt?; dropping the last and
                        // then the first character leaves Job1\a.txt, which is joined to
                        // PathRootLocal. Those two characters are removed without checking what
                        // they are.
                        String data = this.GetData(mes, type);
                        if (!String.IsNullOrEmpty(data))
                        {
                            // Remove '?' from data.
                            data = data.Substring(0, data.Length - 1);
                            // Remove '\\' from removed data.
                            data = data.Substring(1);
                            // If data is itself rooted, Path.Combine returns it unchanged, and ..
                            // segments are kept, so the check below must run on the combined path.
                            data = Path.Combine(PathRootLocal, data);

                            if (!IsUnderLocalRoot(data))
                            {
                                // A path outside the root gives null just like a missing file, so
                                // the caller cannot tell the two apart.
                                sendInfo = null;
                                break;
                            }

                            String dir = Path.GetDirectoryName(data);
                            List<SyncFileInfo> files = null;
                            files = BTHelper.GetLocalFiles(dir);
                            // Lists the file's whole folder and matches FullPath with ==, so case
                            // and separators must equal the combined path exactly; no match leaves
                            // sendInfo null.
                            sendInfo = files.Where(x => x.FullPath == data).FirstOrDefault();
                        }
                        else
                        {
                            sendInfo = null;
                        }
                        break;
                    }

                // These types are only classified; sendList and sendInfo keep what the caller
                // passed in.
                case BTCommand.Type.SendInfo:
                    break;

                case BTCommand.Type.EOF:
                    break;

                case BTCommand.Type.ACK:
                    break;

                case BTCommand.Type.NAK:
                    break;

            }

            return type;
        }

        /// <summary>
        /// GetFullPath resolves . and .. segments. Adding one trailing separator to both sides
        /// keeps a sibling such as PC2 from passing as under PC, while the root itself still
        /// passes. Case is ignored, and any exception, such as one for illegal path characters,
        /// counts as outside.
        /// </summary>
        private static Boolean IsUnderLocalRoot(String path)
        {
            try
            {
                String root = Path.GetFullPath(PathRootLocal)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                String full = Path.GetFullPath(path)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private BTCommand.Type GetCommandType(String mes)
        {
            if(String.IsNullOrEmpty(mes))
                return (BTCommand.Type)(-1);

            try
            {
                // Returns the key of the first prefix the message starts with.
                if (_CommandList.Any(x => mes.StartsWith(x.Value)))
                {
                    var item = _CommandList.Where(x => mes.StartsWith(x.Value)).First();
                    return item.Key;
                }

                return (BTCommand.Type)(-1);
            }
            catch
            {
                // Any exception while matching becomes the same -1 result.
                return (BTCommand.Type)(-1);
            }

        }

        /// <summary>
        /// Gets the name of folder or file & If you has file information then it's to sent.
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="type"></param>
        /// <param name="isFile"></param>
        /// <returns></returns>
        private List<String> GetFileInfo(String mes, Type type, Boolean isFile = false)
        {
            // The reply ends with one EOF: entry whether or not any entries come before it. An
            // empty or escaping path therefore still gets an answer, an empty listing.
            List<String> names = new List<string>();

            #region [ Split Message ]
            // Same trimming as the RecvFile branch: last and first characters dropped, the rest
            // joined to PathRootLocal.
            String root = this.GetData(mes, type);
            if (!String.IsNullOrEmpty(root))
            {
                // Remove '?' from data.
                root = root.Substring(0, root.Length - 1);
                // Remove '\\' from removed data.
                root = root.Substring(1);
                root = Path.Combine(PathRootLocal, root);


                List<SyncFileInfo> files = null;
                if (!IsUnderLocalRoot(root))
                {
                    // An escaping path yields an empty listing rather than an error.
                    files = new List<SyncFileInfo>();
                }
                else if (isFile)
                {
                    files = BTHelper.GetLocalFiles(root);
                }
                else
                {
                    files = BTHelper.GetLocalJobLists(root);
                }


                // Each entry becomes one SendInfo line, with files named by RelativePath and
                // folders by FileName; an entry lacking a name or date adds an empty string
                // instead.
                foreach (SyncFileInfo file in files)
                {
                    //If you has file information then it's to sent.
                    BTCommand cmd = new BTCommand(isFile ? file.RelativePath : file.FileName,
                                                file.ModifiedOnLocal,
                                                file.Size);
                    String data = cmd.SendInfo();
                    names.Add(data);
                }
            }

           

            BTCommand BTCommand = new BTCommand();
            String strEOF = BTCommand.EOF();
            names.Add(strEOF);
            #endregion

            return names;
        }
        
        /// <summary>
        /// Sets Sync Files Info from list of messages.
        /// </summary>
        /// <param name="list"></param>
        public List<SyncFileInfo> SetFileInfo(List<String> list)
        {
            // Null input gives an empty list. Messages GetSyncData rejects are skipped, so the
            // result can be shorter than the input.
            List<SyncFileInfo> infos = new List<SyncFileInfo>();
            if (list == null)
                return infos;

            foreach (String msg in list)
            {
                // GetData strips nine characters, the length of SendInfo:, whatever the message
                // actually begins with.
                String data = this.GetData(msg, BTCommand.Type.SendInfo);
                if (!String.IsNullOrEmpty(data))
                {
                    var info = this.GetSyncData(data);
                    if (info != null)
                        infos.Add(info);
                }
            }

            return infos;
        }

        /// <summary>
        /// Set file information from message.
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public SyncFileInfo SetFileInfo(String mes, Type type)
        {
            // Returns null for empty input, for nothing after the prefix, or for data GetSyncData
            // rejects.
            if (String.IsNullOrEmpty(mes))
                return null;

            String data = this.GetData(mes,type);
            if (String.IsNullOrEmpty(data))
                return null;

            return this.GetSyncData(data);
        }

        /// <summary>
        /// Returns the value of command. (ex. message.GetData(message, BTCommand.Type.GetDirectory) -> message = BTCommand.Type."SendInfo:".)
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private String GetData(String mes, Type type)
        {
            if (String.IsNullOrEmpty(mes))
                return String.Empty;

            // Cuts by length only: for GetFiles it drops nine characters, the name plus the colon,
            // without checking them. So mes must begin with that prefix and be at least that long.
            return  mes.Substring(type.ToString().Length + 1); //include colon
        }

        /// <summary>
        /// Returns command with data.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private String MakeStr(Type type, String str)
        {
            // Null or empty data returns an empty string rather than a bare prefix.
            if (String.IsNullOrEmpty(str))
                return String.Empty;

            return String.Format("{0}{1}", _CommandList[type], str);
        }

        /// <summary>
        /// Set file information from message.
        /// </summary>
        /// <param name="mes"></param>
        /// <returns></returns>
        private SyncFileInfo GetSyncData(String mes)
        {
            if (String.IsNullOrEmpty(mes))
                return null;

            try
            {
                //Remove '?' from data.
                mes = mes.Substring(0, mes.Length - 1);
                // Trace: Job1\a.txt,<date>,2048? loses its last character and splits into three
                // fields, giving RelativePath Job1\a.txt, FileName a.txt and Size 2048. Any other
                // field count returns null, and a bad date or number throws and is caught as null.
                String[] elements = mes.Split(',');
                if (elements.Length != 3)
                    return null;
                DateTime date = DateTime.Parse(elements[1]);
                Int64 length = Int64.Parse(elements[2]);
                // The one parsed date fills both ModifiedOnRemote and SyncDate; IsRemoteFile is
                // set true and PhysicallyExists false.
                SyncFileInfo info = new SyncFileInfo()
                {
                    FileName = Path.GetFileName(elements[0]),
                    ModifiedOnRemote = date,
                    IsRemoteFile = true,
                    PhysicallyExists = false,
                    RelativePath = elements[0],
                    Size = length,
                    SyncDate = date,
                };
                return info;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
