// Stand-in for the Logicross set-up: the file system (root folder) that the library's files live under.
namespace Logicross
{
    public static class Setup
    {
        public static Support.WindowsFileSystem CurrentFileSystem { get; private set; }

        public static void FileSystem(Support.WindowsFileSystem fileSystem)
        {
            CurrentFileSystem = fileSystem;
        }
    }
}

namespace Logicross.Support
{
    public class WindowsFileSystem
    {
        public string RootDir { get; set; }
    }
}
