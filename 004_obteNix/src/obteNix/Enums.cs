namespace obteNix
{
    /// <summary>What a download site serves: stored as an int in the project file.</summary>
    public enum MirrorType { Both, Server, Update }

    /// <summary>The site lists; the value is also the undo subsection of the list.</summary>
    public enum SiteType { Sites = 0, Upload = 2, UpdateAction = 3 }

    public enum ProxyType { DefaultIE = 0, NoProxy, CustomProxy }

    public enum ProductKeyType { Trial }

    /// <summary>The work the editor runs in the background.</summary>
    public enum AsyncStepOn { Idle, UploadingFiles }
}
