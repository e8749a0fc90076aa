namespace ElvaFen.Models.Preference
{
    /// <summary>
    /// Preference のキー
    /// </summary>
    public static class PreferenceKey
    {
        public const string IsSavePrintHistory = "IsSavePrintHistory";
    }
}
