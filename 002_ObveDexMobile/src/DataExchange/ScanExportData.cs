/*
 * Holds the scan export's working data: the list of scans shown for selection and the output
 * folder and file name. Each ScanDataEditItem carries one scan's display values, its selection
 * flag and an untyped object passed in when the item is created.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DataExchange
{
    public class ScanExportData
    {
        public List<ScanDataEditItem> ScanList { get; set; }
        public string FolderPath { get; private set; }
        public string FileName { get; private set; }

        /// <summary>
        /// The folder and the file name are set only together, through this method.
        /// </summary>
        public void SetPath(string path, string fileName)
        {
            FolderPath = path;
            FileName = fileName;
        }
    }

    public class ScanDataEditItem
    {
        public ScanDataEditItem(int scanIndex, object dbData)
        {
            this.ScanIndex = scanIndex;
            this.DbDataObject = dbData;
        }

        /// <summary>
        /// Set only by the constructor. Code that reads it must cast it to the type it expects.
        /// </summary>
        public object DbDataObject { get; private set; }

        public int ScanIndex { get; set; }

        public string StationName { get; set; }
        public string ScanTime { get; set; }
        public int DataCount { get; set; }
        public string Frame { get; set; }
        public string Density { get; set; }
        public DateTime LastWriteTime { get; set; }

        /// <summary>
        /// Starts true, so every newly created scan is checked until the user unchecks it.
        /// </summary>
        public bool IsSelected { get; set; } = true;
    }
}
