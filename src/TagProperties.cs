namespace IconChanger
{
    /// <summary>
    /// What a list entry stands for: its registry key, its file or folder, its icon and rank.
    /// </summary>
    public class TagProperties
    {
        public string Fullpath = string.Empty;
        public string Basepath = string.Empty;
        public string FileFolderPath = string.Empty;
        public string Imagepath = string.Empty;
        public string Rank = string.Empty;
        public bool isRegistry = false;
        public bool isFolder = false;
        public bool isSettingsFolder = false;
    }
}
