/*
 * Points the file-system root at the folder of a database path, then opens or deletes the project
 * named after that file. ScanDBInitialize sets the root, initializes ProjectManager and opens the
 * job, in that order. ScanDBDelete sets the root, refreshes the project list and deletes the
 * project whose name matches. Both rely on SetupRoot first, because App.RootDir is shared state
 * that the manager calls read.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    public class ProjectSallyJobTools
    {
        public static async Task ScanDBInitialize(DataCenter dataCenter)
        {
            var jobName = dataCenter.DBConnection.DBPath;
            SetupRoot(jobName);
            ProjectSally.ProjectManager.Initialize();
            await ScanOpenJob(jobName);
        }

        public static void ScanDBDelete(FileInfo fileInfo)
        {
            SetupRoot(fileInfo.FullName);
            ProjectSally.ProjectManager.ProjectListInit();
            foreach (var project in ProjectSally.ProjectManager.ProjectList)
            {
                // Matching uses the file name without its extension, so "A.db" matches a project
                // named "A"; only the first match is deleted.
                if (project.Name == Path.GetFileNameWithoutExtension(fileInfo.Name))
                {
                    ProjectSally.ProjectManager.DeleteProject(project);
                    break;
                }
            }
        }

        private static void SetupRoot(string fullPath)
        {
            SiteMeasure.App.RootDir = Path.GetDirectoryName(fullPath);
            Logicross.Setup.FileSystem(new Logicross.Support.WindowsFileSystem()
            {
                RootDir = SiteMeasure.App.RootDir
            });
        }

        private static async Task ScanOpenJob(string fullPath)
        {
            var jobName = Path.GetFileNameWithoutExtension(fullPath);
            // For example, the path "/jobs/A.db" gives the root "/jobs" and the job "A", and the
            // check is for "/jobs/A/database.ntdb". If that file exists, the current project is
            // closed; otherwise a project named "A" is created.
            if (File.Exists(Path.Combine(Path.Combine(SiteMeasure.App.RootDir, jobName), "database.ntdb")))
            {
                ProjectSally.ProjectManager.CloseProject();
            }
            else
            {
                ProjectSally.ProjectManager.CreateProject(jobName);
            }

            // The list is refreshed after the create or close step, so a project that was just
            // created can be found and opened.
            ProjectSally.ProjectManager.ProjectListInit();
            foreach (var project in ProjectSally.ProjectManager.ProjectList)
            {
                if (project.Name == jobName)
                {
                    // Only the first project whose name matches is opened; if none matches,
                    // nothing is opened.
                    await ProjectSally.ProjectManager.OpenProject(project);
                    break;
                }
            }
        }
    }
}
