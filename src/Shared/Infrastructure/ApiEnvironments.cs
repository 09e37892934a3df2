/*
 * Records in Unity PlayerPrefs which backend API URL the client targets and whether dev
 * microservices are used. Each Use method writes a URL under one key, and EnvironmentEndpoint
 * reads it back. In production both readers ignore the stored values.
 */
using Garvotor.Fenix.Shared.Core.Service;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Infrastructure {
    public class ApiEnvironments
    {
        public const string ProductionEnvironment = "https://api.game.example/api";
        public const string DevelopmentEnvironment = "http://dev.game.example/api";        
        public const string ProxyEnvironment = "http://proxy.game.example:4000/fenix/api";
        /// <summary>
        /// This is the only mutable static URL. UseFenixProxy stores whatever value it holds at the
        /// moment of the call.
        /// </summary>
        public static string FenixProxyEnvironment = "http://dev.game.example:4000/fenix/api";
        private const string ContractTestEnvironment = "http://proxy.game.example:4000/fenix-contract-tests/api";

        private const string ApiEnvironmentKey = "api_environment";
        private const string UseDevMicroservicesKey = "use_dev_microservices";
        
        public ApiEnvironments()
        {
            
        }

        public void UseProduction()
        {
            Use(ProductionEnvironment);
        }
        public void UseDevelopment()
        {
            Use(DevelopmentEnvironment);
        }

        public void UseContractTest()
        {
            Use(ContractTestEnvironment);
        }
        public void UseProxy()
        {
            Use(ProxyEnvironment);
        }
        
        public void UseFenixProxy()
        {
            Use(FenixProxyEnvironment);
        }

        public void UseCustom(string environmentUrl)
        {
            Use(environmentUrl);
        }

        public string EnvironmentEndpoint()
        {
            // Outside production, a key that was never set falls back to the proxy URL.
            return ClientEnviroment.IsProd()
                ? ProductionEnvironment
                : PlayerPrefs.GetString(ApiEnvironmentKey, ProxyEnvironment);
        }

        public void ToggleDevMicroservices(bool useDev)
        {
            // Stored as 1 or 0 because PlayerPrefs has no bool type.
            PlayerPrefs.SetInt(UseDevMicroservicesKey, useDev ? 1 : 0);
        }

        public bool ShouldUseDevMicroservices()
        {
            // Defaults to 1 when never toggled, so non-production builds use dev microservices
            // until this is switched off.
            return !ClientEnviroment.IsProd() && PlayerPrefs.GetInt(UseDevMicroservicesKey, 1) == 1;
        }

        private void Use(string url)
        {
            // Later calls overwrite earlier ones, and the next EnvironmentEndpoint call picks up
            // the new URL.
            PlayerPrefs.SetString(ApiEnvironmentKey, url);
        }
    }    
}
