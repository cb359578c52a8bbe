namespace Game
{
    /// <summary>
    /// Limits of the globe camera, in globe radii above the surface.
    /// </summary>
    public static class GlobeCamera
    {
        /// <summary>
        /// The closest the camera ever comes to the surface.
        /// </summary>
        public const float floor = 0.05f;
    }
}
