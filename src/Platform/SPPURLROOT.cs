/*
 * Resolves the SPP web root from UpgradeConfig.GameName. Known game names select a fixed root,
 * which is cached in a static field. Any other name falls back to UpgradeConfig.SppRoot.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter;
using UnityEngine;


namespace Galletor.Hunter.Platform
{
    class SppRootConfig
    {
        static string SPPROOT = null;
        static Dictionary<String, int> mMap =null;
        public SppRootConfig()
        {
            
        }

        public static string SPPURLROOT {
            get {

                // Once a root is cached, later changes to UpgradeConfig.GameName no longer affect
                // the result.
                if (SPPROOT != null) {
                    return SPPROOT;
                }

                switch (UpgradeConfig.GameName)
                {
                    case "M6_TEST":
                        SPPROOT = "http://192.168.0.163/m6/spp/web_app/";
                        break;
                    case "M6_TEST_OUTER":
                        SPPROOT = "http://203.0.113.10/spp/web_app/";
                        break;
                    case "M6_OUTER":
                        SPPROOT = "https://spp-outer.example/spp/web_app/";
                        break;
                    case "M6_OUTER_ANDROID":
                        SPPROOT = "http://203.0.113.10/spp/web_app/";
                        break;
				case "M6_ANDROID_OUTER":
					SPPROOT = "http://spp-android.example/spp/web_app/";
					break;
                    case "M6_ANDROID_OUTER_TENCENT":
                        SPPROOT = "http://203.0.113.10/spp/web_app/";
                        break;
                    case "M6_ANDROID_OUTER_TEST":
                        SPPROOT = "http://203.0.113.11/spp/web_app/";
                        break;
                    // The fallback is not cached, so UpgradeConfig.SppRoot is read again on every
                    // access.
                    default:
                        return UpgradeConfig.SppRoot;
                }           
                        
                return SPPROOT;
            }
        }
    }
}
