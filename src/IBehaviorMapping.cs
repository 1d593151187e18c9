namespace HTPAPI
{
    /// <summary>
    /// Gives a behavior the value and the weight of the map at the puck's position.
    /// </summary>
    public interface IBehaviorMapping
    {
        /// <summary>Samples the map at the given point.</summary>
        void MapBehavior(int x, int y);

        /// <summary>The value from the last sample.</summary>
        double GetValue();

        /// <summary>The alpha from the last sample, 0–100.</summary>
        int GetAlpha();
    }
}
