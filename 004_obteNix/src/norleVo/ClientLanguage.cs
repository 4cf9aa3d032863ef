namespace norleVo
{
    /// <summary>The texts of the updater client in one language (the editor keeps two).</summary>
    public class ClientLanguage
    {
    }
}
