namespace GARVETEC.PhotoEditor
{
    /// <summary>
    /// The camera filters FilterUtil.AddFilterByType can add.
    /// </summary>
    public enum FilterType
    {
        Wiggle,
        AnalogTv,
        Halftone,
        Led,
        VintageAmaro,
        VintageToaster
    }
}
