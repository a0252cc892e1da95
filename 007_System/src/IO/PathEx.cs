using System.IO;

namespace System.IO
{
    /// <summary>
    /// Every assignment to Directory or Name recomputes FullName and creates the directory if it
    /// does not exist, which is a file system side effect.
    /// </summary>
    public class PathEx
    {
        private string _directory = string.Empty;
        private string _name = string.Empty;
        private string _fullname = string.Empty;

        public string Directory {
            get
            {
                return _directory;
            }
            set
            {
                _directory = value;
                SetFullName(_directory, _name);
            }
        }
        public string Name 
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                SetFullName(_directory, _name);
            }
        }
        public string FullName
        {
            get
            {
                return _fullname;
            }
        }
        public PathEx(string directory, string name)
        {
            // The Directory setter runs while Name is still empty, so the folder is created before
            // the name is known.
            Directory = directory;
            Name = name;
            SetFullName(directory, name);
        }
        public PathEx(string fullname)
        {
            // A root such as "C:\" has no parent folder and stands for itself.
            Directory = Path.GetDirectoryName(fullname) ?? fullname;
            Name = Path.GetFileName(fullname);
            SetFullName(Directory, Name);
        }

        // Private function to create the full name
        private void SetFullName(string directory, string name)
        {
            // A bare file name has an empty folder: the working folder, which exists.
            if (directory != string.Empty && !System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            // Joined with the platform's separator: "C:\a\" or "C:\a" with "b.txt" gives "C:\a\b.txt".
            _fullname = Path.Combine(directory, name);
        }
    }
}
