/*
 * Classifies the build as dev, RC or prod; IsDev always returns false, so a version containing
 * "RC" means RC and any other version means prod.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.Core.Service
{
    public class ClientEnviroment
    {
        public static bool IsProd() { return (!IsRC() && !IsDev()); }
        public static bool IsRC()
        {
            return Application.version.Contains("RC") && !IsDev();
        }

        public static bool IsDev()
        {
            return false;
        }
    }
}
