#pragma warning disable 1591

namespace ActionCenter {
    
    
    /// <summary>
    /// ActivationOptions
    /// </summary>
    public enum ActivationOption {
        
        /// <summary>
        /// Online
        /// </summary>
        Online = 0,
        
        /// <summary>
        /// Manual
        /// </summary>
        Manual = 1,
    }
}
