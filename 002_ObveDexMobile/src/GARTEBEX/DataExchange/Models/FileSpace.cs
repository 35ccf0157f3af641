/*
 * Models file spaces: FileSpaces wraps an array of FileSpace, and each FileSpace stores seven
 * string fields. A second group of properties presents a file space as a folder sitting at the
 * root. Those properties return fixed values and ignore anything assigned to them, so only the
 * stored fields carry real data. This lets a file space be listed next to file entries.
 */
using System;
using Brimeto.Contracts;

namespace GARTEBEX.DataExchange.Models
{
    public class FileSpaces
    {
        private FileSpace[] _filespaces;
        public FileSpace[] filespaces
        {
            get
            {
                return _filespaces;
            }
            set
            {
                _filespaces = value;
            }
        }
    }

    public class FileSpace
    {
        private string _orgId;
        private string _description;
        private string _fileSpaceId;
        private string _orgDisplayName;
        private string _orgShortname;
        private string _shortname;
        private string _title;

        /// <summary>
        /// Returns title, which is null until set.
        /// </summary>
        public override string ToString()
        {
            return this.title;
        }
        public string orgId
        {
            get
            {
                return _orgId;
            }
            set
            {
                _orgId = value;
            }
        }

        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public string fileSpaceId
        {
            get
            {
                return _fileSpaceId;
            }
            set
            {
                _fileSpaceId = value;
            }
        }

        public string orgDisplayName
        {
            get
            {
                return _orgDisplayName;
            }
            set
            {
                _orgDisplayName = value;
            }
        }

        public string orgShortname
        {
            get
            {
                return _orgShortname;
            }
            set
            {
                _orgShortname = value;
            }
        }
        public string shortname
        {
            get
            {
                return _shortname;
            }
            set
            {
                _shortname = value;
            }
        }

        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        #region IFileItem

        /// <summary>
        /// Every setter in this region discards its value, so these properties read back the same
        /// constant whatever is assigned.
        /// </summary>
        public string modifyTime
        {
            get
            {
                return String.Empty;
            }
            set
            {}
        }

        /// <summary>
        /// Returns the shortname field, not the title, so code that matches by FileName compares
        /// against shortname.
        /// </summary>
        public string FileName
        {
            get { return _shortname; }
            set { }
        }

        /// <summary>
        /// Always "/", so every file space reports that it sits at the root.
        /// </summary>
        public string Path
        {
            get
            {
                return "/";
            }
            set
            { }
        }

        /// <summary>
        /// DateTime.MinValue stands for "no modification time", together with Size 0 and an empty
        /// ModifiedBy.
        /// </summary>
        public DateTime Modified
        {
            get
            {
                return DateTime.MinValue;
            }
            set
            {}
        }

        public long Size
        {
            get
            {
                return 0;
            }
            set
            {}
        }

        /// <summary>
        /// Always true, so a file space is always treated as a folder.
        /// </summary>
        public bool IsFolder
        {
            get
            {
                return true;
            }
            set
            {}
        }

        /// <summary>
        /// Locked and IsLockable are get-only and always false, so a file space can never be
        /// checked out.
        /// </summary>
        public bool Locked
        {
            get
            {
                return false;
            }
        }

        public bool IsLockable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reads null; assigned values are dropped.
        /// </summary>
        public string RootName
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Returns the fixed key "FileSpace", where FileEntry returns "file" or "Folder".
        /// </summary>
        public string ImageDescription
        {
            get
            {
                return "FileSpace";
            }
        }

        public string TypeString
        {
            get
            {
                return "File space";
            }
        }

        /// <summary>
        /// Reads the same field as the lowercase description property, so both names always return
        /// the same value.
        /// </summary>
        public string Description
        {
            get
            {
                return this._description;
            }
        }

        /// <summary>
        /// Always empty, since no modifier is stored for a file space.
        /// </summary>
        public string ModifiedBy
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
