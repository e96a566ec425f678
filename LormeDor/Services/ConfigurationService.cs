/*
 * Loads the API base URL and the local-cache flag from a JSON file packaged with the app. It also
 * supplies the file paths other services read, such as the B2C settings path used by
 * AuthService.Init.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using IxdeDor.Core.Models;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace LormeDor.Services
{
    public class ConfigurationService : IConfigurationService
    {
        public string BaseUrl { get; internal set; }

        public bool LocalCacheEnabled { get; internal set; }

        /// <summary>
        /// Env is fixed to prod, so both path properties below always select the _prod files.
        /// </summary>
        public ConfigurationEnv Env => ConfigurationEnv.prod;

        public string B2CFilePath => Env switch
        {
            ConfigurationEnv.dev => "CompanyConfiguration/appsettings.json",
            _ => "CompanyConfiguration/appsettings_prod.json",
        };

        public string ConfigurationFilePath => Env switch
        {
            ConfigurationEnv.dev => "CompanyConfiguration/apisettings.json",
            _ => "CompanyConfiguration/apisettings_prod.json",
        };

        public async Task Init()
        {
            using var file = await FileSystem.OpenAppPackageFileAsync(ConfigurationFilePath);
            using StreamReader stream = new StreamReader(file);
            var result = await stream.ReadToEndAsync();

            var jsonSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            };
            var apiSettings = JsonConvert.DeserializeObject<ApiSettings>(result, jsonSettings);

            // A file that deserializes to null leaves BaseUrl null and LocalCacheEnabled false,
            // and BaseApiService then cannot build its base address.
            if (apiSettings != null)
            {
                BaseUrl = apiSettings.BaseUrl;
                LocalCacheEnabled = apiSettings.LocalCacheEnabled;
            }
        }
    }
}
