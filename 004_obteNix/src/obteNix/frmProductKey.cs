namespace obteNix
{
    /// <summary>The product key of this copy.</summary>
    public static class frmProductKey
    {
        /// <summary>No key is stored or checked by this program, so every copy runs as a trial.</summary>
        public static ProductKeyType GetProductType()
        {
            return ProductKeyType.Trial;
        }
    }

    /// <summary>What a silent build reports when the trial is over.</summary>
    public static class frmTrialExpired
    {
        public static readonly string TrialExpiredDescription = "Your trial period has expired. obteNix can no longer build updates.";
    }
}
