using System.Configuration;

namespace ConfigReader
{
    public class ConfigReader
    {
        /// <summary>
        /// Reads a key of the running program's appSettings (null when absent).
        /// </summary>
        public static string fnReadWebConfigData(string strKey)
        {
            // Returns null for an absent key; callers check IsNullOrEmpty first.
            return ConfigurationManager.AppSettings[strKey];
        }
    }
}
