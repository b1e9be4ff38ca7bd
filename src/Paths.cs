/// <summary>
/// Fixed names the scripts share.
/// </summary>
public static class Paths
{
    /// <summary>The Pool's effect kinds, as indices into its Prefabs.</summary>
    public static class poolName
    {
        public const int FootPool = 1;
    }
}
