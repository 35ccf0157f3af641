using System;
using System.IO;
using System.Linq;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Describes one local file to upload; the constructor fails if the file is missing, so an
    /// instance always starts from a file that existed.
    /// </summary>
    public class UploadFileInfo
    {
        /// <summary>
        /// Gets the uploading path of file on server.
        /// </summary>
        /// <remarks>e.g. /foldername/test.jpg</remarks>
        public string UploadFilePath { get; private set; }
        /// <summary>
        /// Gets the full disk path on which file is located.
        /// </summary>
        public string DiskFilePath { get; private set; }
        /// <summary>
        /// The file name of file.
        /// </summary>
        public string FileName { get; private set; }
        /// <summary>
        /// File extension of file.
        /// </summary>
        public string FileExtension { get; private set; }
        /// <summary>
        /// Length in bytes taken once at construction; later changes to the file are not reflected.
        /// </summary>
        public long FileSize { get; private set; }
        /// <summary>
        /// Initializes a new <see cref="UploadFileInfo"/>.
        /// </summary>
        /// <param name="filePath">The disk file path.</param>
        /// <param name="uploadFilePath">The sever file path.</param>
        public UploadFileInfo(string filePath, string uploadFilePath)
        {
            // FileInfo caches state, so Exists and Length reflect the file at this moment only.
            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
                throw new FileNotFoundException();

            DiskFilePath = filePath;
            FileName = Path.GetFileName(filePath);
            FileExtension = Path.GetExtension(filePath);
            FileSize = fileInfo
                .Length;
            // Guarantees a leading slash, e.g. "folder/a.jpg" becomes "/folder/a.jpg"; a null
            // uploadFilePath throws here.
            if (!(uploadFilePath.StartsWith("/")))
                uploadFilePath = "/" + uploadFilePath;
            UploadFilePath = uploadFilePath;
        }
		
		/// <summary>
		/// Reads bytes from offset index up to readLength (or the file length when readLength is
		/// -1) and returns them; returns an empty array if the file has since been removed.
		/// </summary>
		public byte[] GetFileBytes(int index, int readLength)
        {
            // Rejects an index at or past the requested end, e.g. index 10 with readLength 10; a
            // readLength of zero or less skips this check.
            if (index >= readLength && readLength > 0)
                throw new ArgumentException("Index cannot be greater than read length.");

            byte[] fileBytes = null;
			if (!File.Exists(this.DiskFilePath))
				return new byte[0];

			// FileMode.Open throws if the file disappears between the existence check and here.
			using (var fStream = new FileStream(this.DiskFilePath, FileMode.Open, FileAccess.Read))
			{
                using (var mStream = new MemoryStream())
                {
                    long length = fStream.Length;
                    // readLength caps the end offset, not the count, e.g. file 100 bytes,
                    // readLength 40 gives length 40.
                    if (readLength > 1 && readLength < length)
                        length = readLength;
                    byte[] buffer = new byte[8182];

                    fileBytes = new byte[(length - index)];
                    int readFileLength = 0; int readCount = 0;
                    // Seeking before the loop means reading starts at index; the loop counts
                    // readLength minus index so reading stops at the end offset.
                    fStream.Position = index;
                    if (readLength == -1)
                        readLength = (int)length;
                    readLength -= index;

                    while (readFileLength < readLength)
                    {
                        readCount = fStream.Read(buffer, 0, buffer.Length);

                        if (readCount <= 0)
                            break;

                        readFileLength += readCount;

                        // Trims the last buffer so no more than readLength bytes are written in
                        // total, e.g. 8182 read with 8000 wanted writes only 8000.
                        if (readFileLength > readLength)
                        {
                            mStream.Write(buffer, 0, readCount - (readFileLength - readLength));
                        }
                        else
                        {
                            mStream.Write(buffer, 0, readCount);
                        }
                    }
                    mStream.Flush();
                    // The memory stream result replaces the preallocated array, so the returned
                    // length is what was actually read.
                    fileBytes = mStream.ToArray();
                }
			}

            return fileBytes;
        }
    }
}
