/*
 * Holds the folder name and the next scan name for scans kept in the instrument's internal
 * storage. The folder name is checked when it is set: a value longer than 255 characters raises an
 * ArgumentException, and any of : * ? < > | \ / " raises an InvalidCharacterException listing
 * every match found.
 */
using System;
using System.Text.RegularExpressions;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Scanner;

// ReSharper disable once CheckNamespace
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal class ManagementInternalStorage : IManagementInternalStorage
    {
        private string _instrumentFileFolder;

        public ScanManageType ScanManageType => ScanManageType.InternalStorage;

        public string InstrumentFileFolder
        {
            get { return _instrumentFileFolder;}
            set
            {
                // Length is checked before the characters, so a long value with bad characters
                // reports the length error.
                if(value.Length>255)
                    throw new ArgumentException("This value should not longer than 255 characters.", "InstrumentFileFolder");
                MatchCollection matches = Regex.Matches(value, "[\\:\\*\\?\\<\\>\\|\\\\\\/\"]");
                if (matches.Count>0)
                {
                    string invalidCharacters = "";
                    for (int i = 0; i < matches.Count; i++)
                    {
                        Match errorCharactor = matches[i];
                        // Each match is followed by a separator; for example, "a:b?c" produces ":,
                        // ?, ".
                        invalidCharacters += errorCharactor.Value + ", ";
                    }

                    throw new InvalidCharacterException(invalidCharacters);
                }
                _instrumentFileFolder = value;
            }
        }

        /// <summary>
        /// Not validated, unlike the folder.
        /// </summary>
        public string NextScanName { get; set; }
    }

}
