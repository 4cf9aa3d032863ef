using System;

namespace obteNix
{
    /// <summary>A recently opened project.</summary>
    public class ProjectHistory
    {
        public string Title;
        public string FullDirectory;
        public DateTime DateModified;

        public ProjectHistory(string title)
        {
            Title = title;
        }
    }
}
