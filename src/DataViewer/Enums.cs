namespace DataViewer
{
    /// <summary>
    /// How the graph scales its analog signals: each on its own range, or all on one shared range.
    /// The lower-case names are the same values under the names the graph code uses.
    /// </summary>
    public enum SCALES
    {
        Individual = 0,
        individual = Individual,
        local = Individual,
        Global = 1,
        global = Global
    }

    /// <summary>
    /// Languages of the signal names; the names match the language picker's items.
    /// </summary>
    public enum LANGUAGES
    {
        english,
        deutsch
    }
}
