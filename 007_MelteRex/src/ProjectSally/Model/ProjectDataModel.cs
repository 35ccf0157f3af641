/*
 * Describes one project for a list: its name and timestamps are fixed at construction, and two
 * flags track whether it is in use and whether it is checked.
 */
using System;

namespace ProjectSally.Model
{
    public class ProjectDataModel : BaseModel
    {
        bool _isCurrentProject;
        bool _isChecked;

        /// <summary>プロジェクト名</summary>
        public string Name { get; }
        /// <summary>作成日時</summary>
        public DateTime CreationTime{ get; }
       /// <summary>更新日時</summary>
        public DateTime LastWriteTime { get; }
        /// <summary>一覧表示用プロジェクト名</summary>
        public string ListName
        {
            get
            {
                // Computed on each read by comparing names with ProjectManager.CurrentProject; for
                // example, P1 while current shows as P1 （使用中）. It does not read IsCurrentProject.
                return (ProjectManager.CurrentProject != null &&
                        ProjectManager.CurrentProject.Name == Name) ?
                        (Name + " （使用中）") : Name;
            }
        }
        /// <summary>使用中フラグ</summary>
        public bool IsCurrentProject
        {
            get { return _isCurrentProject; }
            set { Set(ref _isCurrentProject, value); }
        }
        /// <summary>チェック状態</summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { Set(ref _isChecked, value); }
        }

        public ProjectDataModel(string name, DateTime ct, DateTime lwt)
        {
            // Name, CreationTime and LastWriteTime have getters only, so they are set here and
            // nowhere else.
            Name = name;
            CreationTime = ct;
            LastWriteTime = lwt;
        }
    }
}
