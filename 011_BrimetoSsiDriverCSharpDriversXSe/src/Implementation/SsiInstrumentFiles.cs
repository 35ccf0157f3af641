/*
 * Presents the instrument's storage as a file system: it reports space and permissions, lists one
 * current folder, downloads files and projects with per-file cancellation, renames and deletes
 * projects and scans, and erases all storage. Most operations first check the card and derive
 * permissions afresh from FileSystemInformation. The erase waits on _running and _runStarted,
 * which UpdateRunState sets from run-state updates that must keep arriving while the erase runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Files;
using Brimeto.Ssi.Interfaces.Files;
using Brimeto.Ssi.Interfaces.Scanner;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiInstrumentFiles : SsiInstrumentFilesBase
{
    private readonly XSeriesSensorImpl _sensor;
    private CancellationTokenSource _cancellationTokenSourceDelete;
    /// <summary>
    /// Pairs each running download with its cancellation source so CancelDownload can find it; an
    /// entry is added when a download starts and removed when it ends or is cancelled.
    /// </summary>
    private readonly List<Tuple<IFileInfo, CancellationTokenSource>> _cancellationTokenSourceDownloadList = [];
    /// <summary>
    /// Folder passed to ReadFileListInternal by ReadFileList and DeleteFile; StepBack resets it to
    /// null rather than to a parent folder.
    /// </summary>
    private IFolderInfo _currentFolder;
    private bool _running;
    /// <summary>
    /// Set by UpdateRunState when a run-started update arrives, and reset before each command.
    /// </summary>
    private bool _runStarted;

    public SsiInstrumentFiles(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
    }

    /// <summary>
    /// Built anew on each read by querying the instrument, so every access makes four instrument
    /// calls.
    /// </summary>
    public override FileSystemInformation FileSystemInformation
    {
        get
        {
            var fileSystemInformation = new FileSystemInformation
            {
                AvailableFreeSpace = _sensor.Instrument.SdCardFreeSpace(),
                TotalSize = _sensor.Instrument.TotalSize()
            };

            var isPresent = _sensor.Instrument.StorageIsPresent();
            var isWritable = _sensor.Instrument.StorageIsWritable();
            // Permission is left unset when storage is absent; write access is granted only
            // together with read access and only when storage is present.
            if (isPresent)
            {
                fileSystemInformation.Permission = FileSystemPermission.Readable;
            }

            if (isPresent && isWritable)
            {
                fileSystemInformation.Permission = FileSystemPermission.Writable | FileSystemPermission.Readable;
            }

            return fileSystemInformation;
        }
    }
    public override void DownloadFile(IFileInfo srcFileInfo, string destFolderPath)
    {
        if (srcFileInfo == null)
        {
            throw new ArgumentNullException(nameof(srcFileInfo));
        }

        if (string.IsNullOrEmpty(destFolderPath))
        {
            throw new ArgumentNullException(nameof(destFolderPath));
        }

        _sensor.CheckConnection();
        _sensor.CheckSDCard(false);

        if (!FileSystemInformation.Permission.HasFlag(FileSystemPermission.Readable))
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(DownloadFile)), new UnauthorizedAccessException());
        }

        // The source is registered before the transfer so CancelDownload can reach it while the
        // transfer runs, and finally removes it however the transfer ends.
        var cancellationTokenSource = new CancellationTokenSource();
        var item = new Tuple<IFileInfo, CancellationTokenSource>(srcFileInfo, cancellationTokenSource);
        try
        {
            _cancellationTokenSourceDownloadList.Add(item);

            if (srcFileInfo.Type == FileType.Project)
            {
                // Projects are handed to the sensor together with the same token and progress
                // callback.
                _sensor.DownloadProject(destFolderPath, srcFileInfo, cancellationTokenSource.Token, OnFileDownloadProgress);
            }
            else
            {
                // The destination joins folder and name with a forward slash, so a folder of out
                // and a name of a.txt gives out/a.txt; progress is reported per file through
                // OnFileDownloadProgress.
                _sensor.Instrument.DownloadFile(destFolderPath + "/" + srcFileInfo.Name, srcFileInfo.Path,
                    srcFileInfo.Name,
                    srcFileInfo.Size, cancellationTokenSource.Token, delegate(int progress) { OnFileDownloadProgress(progress, srcFileInfo); });
            }
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(DownloadFile)), ex);
        }
        finally
        {
            _cancellationTokenSourceDownloadList.Remove(item);
        }
    }

    public override void CancelDownload(IFileInfo srcFileInfo)
    {
        Tuple<IFileInfo, CancellationTokenSource> item = null;
        // Matches by reference, not by content, so only the same IFileInfo instance that was
        // passed to DownloadFile cancels that download; no match does nothing.
        foreach (var value in _cancellationTokenSourceDownloadList)
        {
            if (value.Item1 == srcFileInfo)
            {
                item = value;
                break;
            }
        }

        if (item != null)
        {
            item.Item2.Cancel(false);
            _cancellationTokenSourceDownloadList.Remove(item);
        }
    }

    public override IEnumerable<IFileInfo> ReadFileList()
    {
        _sensor.CheckConnection();
        _sensor.CheckSDCard(false);
        if (!FileSystemInformation.Permission.HasFlag(FileSystemPermission.Readable))
        {
            throw new UnauthorizedAccessException();
        }

        try
        {
            return _sensor.ReadFileListInternal(_currentFolder, OnReadFileListProgress);
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(ReadFileList)), ex, "Failed to read file list.");
        }

        // Reached only if LogAndThrowException returns without throwing.
        return null;
    }

    public override void DeleteAllFiles()
    {
        try
        {
            _cancellationTokenSourceDelete = new CancellationTokenSource();
            StartAndWaitForCommand(_sensor.Instrument.EraseSdCardStorage);
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(DeleteAllFiles)), ex, "Failed to delete files.");
        }
    }
    
    /// <summary>
    /// The busy check sits outside the try, so a failed check goes straight to the caller and skips
    /// the release in finally.
    /// </summary>
    private void StartAndWaitForCommand(Action command)
    {
        _sensor.CheckSensorBusy(true);
        try
        {
            // Cleared before the command so that only a run-started update arriving afterwards
            // ends the first wait; if no such update arrives, the first loop never ends.
            _runStarted = false;
            command?.Invoke();
            while(!_runStarted)
            {
                Task.Delay(500).Wait();
            }            
            // Polls once a second until an update reports that the run has stopped.
            while(_running)
            {
                Task.Delay(XSeriesConstants.WAIT_TIME_ONE_SECOND_MS).Wait();
            }
            var exception = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
            if (exception != null)
            {
                _sensor.LogAndThrowException(Logger.GetMethodName(nameof(StartAndWaitForCommand)), exception, "", "");
            }
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(StartAndWaitForCommand)), ex, "", "");
        }
        finally
        {
            _sensor.ReleaseInstrumentBusy();
        }
    }

    public override void CancelDeleteAllFiles()
    {
        // Does nothing before the first DeleteAllFiles, since the source is created there.
        _cancellationTokenSourceDelete?.Cancel(false);
    }

    public override void UploadFile(string srcFile, IFileInfo destFileInfo)
    {
        _sensor.CheckSDCard(true);
        if (!FileSystemInformation.Permission.HasFlag(FileSystemPermission.Writable))
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(UploadFile)), new UnauthorizedAccessException());
        }

        throw new UnauthorizedAccessException();
    }

    public override void CancelUpload()
    {
        throw new UnauthorizedAccessException();
    }

    public override void CopyFile(IFileInfo srcFileInfo, IFileInfo destFileInfo)
    {
        _sensor.CheckSDCard(true);
        if (!FileSystemInformation.Permission.HasFlag(FileSystemPermission.Writable))
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(CopyFile)), new UnauthorizedAccessException());
        }

        throw new UnauthorizedAccessException();
    }

    public override void CancelCopy()
    {
        throw new UnauthorizedAccessException();
    }

    public override void Rename(IFileInfo srcFileInfo, string newName)
    {
        _sensor.CheckSDCard(true);
        if (!FileSystemInformation.Permission.HasFlag(FileSystemPermission.Writable))
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(Rename)), new UnauthorizedAccessException());
        }
        
        try
        {
            // Only projects held as FolderInfo are renamed, by their project id; anything else
            // raises OperationNotSupportedException, which the catch below passes to
            // LogAndThrowException with a rename failure message.
            if (srcFileInfo.Type == FileType.Project && srcFileInfo is FolderInfo info)
            {
                _sensor.Instrument.RenameProject(newName, info.ProjectUuid);
            }
            else
            {
                throw new OperationNotSupportedException("Renaming files is not supported.");
            }

        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(Rename)),ex, "Failed to rename file.");
        }
    }

    public override void StepInto(IFolderInfo folderInfo)
    {
        // Holds one level only: StepBack returns to null, not to a parent, and CurrentFolder
        // returns whatever was last stored.
        _currentFolder = folderInfo;
    }

    public override void StepBack()
    {
        _currentFolder = null;
    }

    public override IFolderInfo CurrentFolder()
    {
        return _currentFolder;
    }

    public override void DeleteFile(IFileInfo srcFileInfo)
    {
        _sensor.CheckSDCard(false);
        if (!FileSystemInformation.Permission.HasFlag(FileSystemPermission.Writable))
        {
            // no write permission
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(DeleteFile)), new UnauthorizedAccessException());
        }
        
        try
        {
            switch (srcFileInfo.Type)
            {
                case FileType.Project:
                    // A Project entry that is not an IFolderInfo falls through without deleting
                    // anything or throwing.
                    if (srcFileInfo is IFolderInfo info)
                    {
                        _sensor.Instrument.DeleteProject(info.ProjectUuid);
                    }

                    break;
                case FileType.ScanFile:
                    if (srcFileInfo is IScanFileInfo scanFileInfo)
                    {
                        // Rereads the current folder's listing with a no-op progress callback and
                        // refuses the delete if an entry with the same scan id is locked.
                        foreach (var fileInfo in _sensor.ReadFileListInternal(_currentFolder, (i, info) => { }))
                        {
                            if(fileInfo is ScanFileInfo scanFile && scanFile.ScanUuid == scanFileInfo.ScanUuid && scanFile.Locked)
                            {
                                _sensor.LogAndThrowException(Logger.GetMethodName(nameof(DeleteFile)), new OperationNotSupportedException("Delete is not possible, File is locked."));
                            }
                        }
                        _sensor.Instrument.DeleteScanFile(scanFileInfo.ScanUuid);
                    }

                    break;
                case FileType.Panorama:
                    throw new OperationNotSupportedException("Deleting panorama files is not supported, try to delete the scan file instead.");
                default:
                    throw new OperationNotSupportedException("Deleting files is not supported, try to delete the scan file instead.");
            }
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(DeleteFile)), ex, "Failed to delete file.");
        }
    }

    /// <summary>
    /// Takes run-state updates: a true running value marks the run as started for
    /// StartAndWaitForCommand, a false one ends its second wait, and a file system change raises
    /// the file system changed event.
    /// </summary>
    public void UpdateRunState(bool running, bool fileSystemChanged)
    {
        _running = running;
        if (running)
        {
            _runStarted = true;
        }
        if (fileSystemChanged)
        {
            OnFileSystemChanged(EventArgs.Empty);
        }
    }
}
