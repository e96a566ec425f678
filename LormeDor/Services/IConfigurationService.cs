using System;using System.Collections.Generic;using System.Threading.Tasks;

namespace LormeDor.Services
{
    /// <summary>
    /// Configuration service to store login token as config and other preference configs
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// Base URL
        /// </summary>
        string BaseUrl { get; }

        /// <summary>
        /// B2C configuration file path
        /// </summary>
        string B2CFilePath { get; }

        /// <summary>
        /// Base configuration file path
        /// </summary>
        string ConfigurationFilePath { get; }

        /// <summary>
        /// Is local cach enabled (prelaod page, use local data )
        /// </summary>
        bool LocalCacheEnabled { get; }

        /// <summary>
        /// Environment (dev, prod)
        /// </summary>
        ConfigurationEnv Env { get; }

        /// <summary>
        /// Initialization
        /// </summary>
        /// <returns></returns>
        Task Init();
    }

}
