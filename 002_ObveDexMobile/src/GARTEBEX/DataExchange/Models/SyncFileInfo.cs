/*
 * Holds the file models used during sync. SyncFileInfo describes one local file or folder with its
 * sync state. It keeps the root and the relative path apart and joins them in FullPath. FileEntry
 * is a server listing entry whose nested entries form a tree. Its raw string fields are parsed
 * again on each read into Modified, Created and Size, and combined into Locked and IsLockable.
 * FileEntries wraps a top-level array of entries together with the names of the file space and
 * organization they belong to. Both entry arrays start empty rather than null, so walking the tree
 * needs no null check unless a null is assigned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Brimeto.Contracts;
using System.Linq;
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// This object represents a base object that gets yielded from a IFileWalker.  It represents a file
    /// that can be synced to SiteWorks, along with metadata that is required to perform the work.
    /// </summary>
    public class SyncFileInfo 
    {
        /// <summary>
        /// Starts empty, so FullPath and string operations work before RelativePath is ever
        /// assigned.
        /// </summary>
        private string _relativePath = string.Empty;

        #region IFileItemWithState

        /// <summary>
        /// The state members below are plain auto-properties; nothing in this class changes them,
        /// so the sync logic that uses this object sets and reads them.
        /// </summary>
        public SyncAction Action { get; set; }

        public bool WasPreviouslySyncd { get; set; }

        public DateTime? ModifiedOnRemote { get; set; }

        public DateTime? ModifiedOnLocal { get; set; }

        public bool PhysicallyExists { get; set; }

        /// <summary>
        /// After sync, will return true if the file in question exists on the remote server.
        /// </summary>
        public bool IsRemoteFile { get; set; }

        public object LinkedItem { get; set; }

        public string Identifier { get; set; }
        
        #endregion

        #region IFileItem

        public string FileName { get; set; }

        /// <summary>
        /// Kept without a leading separator because Path.Combine returns its second argument alone
        /// when that argument is rooted, which would make FullPath drop Root.
        /// </summary>
        public string RelativePath
        {
            get
            {
                return _relativePath;
            }

            set
            {
                // Strips only one leading separator: on Windows "\docs\a.txt" becomes "docs\a.txt"
                // and "\\x" becomes "\x". The value must not be null, since StartsWith is called
                // on it.
                if (value.StartsWith(Path.DirectorySeparatorChar.ToString()))
                    _relativePath = value.Substring(1);
                else
                    _relativePath = value;
            }
        }

        public string Root { get; set; }

        public long Size { get; set; }

        public DateTime SyncDate { get; set; }

        public object Tag { get; set; }

        public bool IsDirectory { get; set; }

        /// <summary>
        /// Same form as the result of Utilities.GetMD5AsBase64, which is the Base64 of the file's
        /// MD5 hash, or an empty string if the file could not be read.
        /// </summary>
        public string MD5AsBase64 { get; set; }

        public string MD5 { get; private set; }

        #endregion

        public string FullPath
        {
            get
            {
                // A null Root or RelativePath counts as empty, so Path.Combine never gets a null.
                // For example, Root "C:\sync" and RelativePath "a\b.txt" give "C:\sync\a\b.txt",
                // and a null Root gives just "a\b.txt".
                var rootLocal = this.Root == null ? string.Empty : this.Root;
                var pathLocal = this.RelativePath == null ? string.Empty : this.RelativePath;
               return Path.Combine(rootLocal, pathLocal);
            }
        }

        public override string ToString()
        {
            // Returns FileName, which may be null.
            return this.FileName;
        }

        /// <summary>
        /// Gets the extension for this resource, if it exists
        /// </summary>
        public string GetExtension()
        {
            var extension = string.Empty;
            try
            {
                // Path.GetExtension includes the dot, so "plan.pdf" gives ".pdf" and "readme"
                // gives an empty string; any exception leaves the empty default in place.
                extension = Path.GetExtension(this.FileName);
            }
            catch(Exception)
            {
                // Drop this exception onto the floor, as we already have the other info we need 
            }
            return extension;
        }

        /// <summary>
        /// Gets the name of the file without its extension.  If the file is a folder, the 'full file name' is used, and the method just returns it, because it doesn't have an extension, as it's a folder.
        /// </summary>
        public string GetNameWithoutExtension()
        {
            // No exception is caught here, unlike GetExtension, so a name that Path rejects throws
            // to the caller. "plan.pdf" gives "plan".
            return Path.GetFileNameWithoutExtension(this.FileName);
        }

        /// <summary>
        /// Create a shallow copy of the &lt;see cref="SyncFileInfo"/&gt; item.
        /// </summary>
        public SyncFileInfo Copy()
        {
            // MemberwiseClone copies the field values only, so the copy and the original share the
            // same LinkedItem and Tag objects; changing those objects shows up in both.
            return (SyncFileInfo)this.MemberwiseClone();
        }

    }

    /// <summary>
    /// Mirrors one server listing entry. The lowercase properties hold the raw values, and the
    /// properties in the region below derive typed or combined values from them.
    /// </summary>
    public class FileEntry
    {
        private string _acl;
        private string _createMember;
        private string _createMemberDisplayName;
        private string _createTime;
        /// <summary>
        /// Child entries; an empty default lets a recursive walk stop at leaves without a null
        /// check.
        /// </summary>
        private FileEntry[] _entries = new FileEntry[0];
        private string _entryName;
        private string _iconCls;
        private bool _isFolder;
        private bool _leaf;
        private string _modifyMemberdisplayname;
        private string _modifyMember;
        private string _modifyTime;
        private bool _notifications;
        private string _type;
        private string _fileSize;
        private string fileSpaceName;
        private string fileSpaceId;
                         
        public string acl
        {
            get
            {
                return _acl;
            }
            set
            {
                _acl = value;
            }
        }

        public string createMember
        {
            get
            {
                return _createMember;
            }
            set
            {
                _createMember = value;
            }
        }

        public string createMemberDisplayName
        {
            get
            {
                return _createMemberDisplayName;
            }
            set
            {
                _createMemberDisplayName = value;
            }
        }

        public string createTime
        {
            get
            {
                return _createTime;
            }
            set
            {
                _createTime = value;
            }
        }

        public FileEntry[] entries
        {
            get { return _entries; }
            set { _entries = value; }
        }

        public string entryName
        {
            get
            {
                return _entryName;
            }
            set
            {
                _entryName = value;
            }
        }

        public string iconCls
        {
            get
            {
                return _iconCls;
            }
            set
            {
                _iconCls = value;
            }
        }

        public bool isFolder
        {
            get
            {
                return _isFolder;
            }
            set
            {
                _isFolder = value;
            }
        }

        public bool leaf
        {
            get
            {
                return _leaf;
            }
            set
            {
                _leaf = value;
            }
        }

        public string modifyMemberdisplayname
        {
            get
            {
                return _modifyMemberdisplayname;
            }
            set
            {
                _modifyMemberdisplayname = value;
            }
        }


        public string modifyMember
        {
            get
            {
                return _modifyMember;
            }
            set
            {
                _modifyMember = value;
            }
        }

        public string modifyTime
        {
            get
            {
                return _modifyTime;
            }
            set
            {
                _modifyTime = value;
            }
        }

        public string checkoutmemberid { get; set; }

        public bool notifications
{
            get
            {
                return _notifications;
            }
            set
            {
                _notifications = value;
            }
        }

        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string size
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
            }
        }

        public bool workingcopy { get; set; }
        
        #region IFileItem

        /// <summary>
        /// Read-only in effect: returns entryName and ignores assignments.
        /// </summary>
        public string FileName
        {
            get { return this.entryName; }
            set { }
        }

        public DateTime Modified
        {
            get
            {
                // Parsed again on every read; a null or unparsable modifyTime makes DateTime.Parse
                // throw, and assigned values are discarded.
                var dt = DateTime.Parse(_modifyTime);
                return dt;
            }
            set
            { }
        }

        public DateTime Created
        {
            get
            {
                // Same rule as Modified, applied to createTime.
                var dt = DateTime.Parse(_createTime);
                return dt;
            }
            set
            { }
        }
        
        public long Size
        {
            get
            {
                long result = 0;
                // Utilities.TryParse yields 0 on failure, so "1024" gives 1024 while null, "" or
                // "12 KB" give 0.
                Utilities.Utilities.TryParse(_fileSize, out result);
                return result;
            }
            set
            { }
        }

        public bool IsFolder
        {
            get { return this._isFolder; }
            set { }
        }

        /// <summary>
        /// For example, workingcopy false and checkoutmemberid "42" reads as locked; the same entry
        /// with workingcopy true, or with checkoutmemberid null or empty, does not.
        /// </summary>
        public bool Locked
        {
            // add logic/fix for a bug in Convert API - we need to know name of entry that has been checked out (if anyone)
            get { return !this.workingcopy && this.checkoutmemberid != null && this.checkoutmemberid != string.Empty; }
        }

        public bool IsLockable
        {
            // Only non-folder entries that are not working copies can be locked.
            get { return !this.workingcopy && !this.isFolder; }
        }

        /// <summary>
        /// Stores the file space name in its own field; the server listing properties above never
        /// set it.
        /// </summary>
        public string RootName
        {
            get
            {
                return this.fileSpaceName;
            }

            set
            {
                this.fileSpaceName = value;
            }
        }

        public string ImageDescription
        {
            get
            {
                if (!_isFolder) // note to importing/synchronization logic: Image provider uses the extension, not the actual file typse, for resource selection.  Just a fallback here if we don't have an extension on a file.
                    return "file";

                // Folders return "Folder" and files return lowercase "file", so anyone comparing
                // these keys must match the exact case.
                return "Folder";
            }
        }

        public string TypeString
        {
            get
            {
                if (_isFolder)
                    return "Folder";

                // Files report their extension with the dot, e.g. ".dwg"; a file with no extension
                // gives an empty string.
                return Path.GetExtension(this.FileName);
            }
        }

        public string Description
        {
            // Always empty; the entry keeps no description.
            get { return ""; }
        }

        public string ModifiedBy
        {
            get { return this._modifyMemberdisplayname; }
        }

        public string FileSpaceId
        {
            get
            {
                return this.fileSpaceId;
            }

            set
            {
                this.fileSpaceId = value;
            }
        }

        #endregion
        
    }
    /// <summary>
    /// List of files
    /// </summary>
    public class FileEntries
    {
        /// <summary>
        /// Top-level listing; starts as an empty array like FileEntry.entries.
        /// </summary>
        private FileEntry[] _entries = new FileEntry[0];
        private string _fileSpaceShortName;
        private string fileSpaceTitle;
        private string orgShortname;
        private string orgTitle;

        public FileEntry[] entries
        {
            get
            {
                return _entries;
            }
            set
            {
                _entries = value;
            }
        }

        public string fileSpaceShortName
        {
            get
            {
                return _fileSpaceShortName;
            }
            set
            {
                _fileSpaceShortName = value;
            }
        }

        public string FileSpaceTitle
        {
            get
            {
                return fileSpaceTitle;
            }

            set
            {
                fileSpaceTitle = value;
            }
        }

        public string OrgShortname
        {
            get
            {
                return orgShortname;
            }

            set
            {
                orgShortname = value;
            }
        }

        public string OrgTitle
        {
            get
            {
                return orgTitle;
            }

            set
            {
                orgTitle = value;
            }
        }
    }
}
