namespace GameData.Journeys
{
    /// <summary>
    /// A journey made up during play; its name carries an index that keeps it unique.
    /// </summary>
    public interface ICustomJourneyInfo
    {
        string name { get; }
        /// <summary>
        /// 1-based; raising it changes the name.
        /// </summary>
        uint nameIndex { get; set; }
    }
}
