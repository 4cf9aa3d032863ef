namespace norleVo.Common
{
    /// <summary>Progress of a delta encoding: percentage, whether it ended, whether it failed.</summary>
    public delegate void DeltaDLLProgress(int percentDone, bool done, bool error);

    /// <summary>Asked during long work; true stops it.</summary>
    public delegate bool IsCancelledDelegate();
}
