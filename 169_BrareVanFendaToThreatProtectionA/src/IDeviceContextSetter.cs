namespace BrareVan.FendaTo.ThreatProtectionApp
{
    /// <summary>
    /// Set writes seven device fields, not only brand. Clear removes those fields plus location.
    /// </summary>
    public interface IDeviceContextSetter
    {
        /// <summary>
        /// Sets
        /// context:device location
        /// /<param name="city"> Add city description </param>/
        /// /<param name="region"> Add region description </param>/
        /// /<param name="country"> Add country description </param>/
        /// </summary>
        void SetLocation(string city, string region, string country);

        /// <summary>
        /// Sets
        /// context:device brand
        /// </summary>
        void Set();

        /// <summary>
        /// Unsets
        /// context:device location
        /// context:device brand
        /// </summary>
        void Clear();
    }
}
