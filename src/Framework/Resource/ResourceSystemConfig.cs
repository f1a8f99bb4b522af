/*
 * Holds the URIs the resource system downloads from and derives them all from one CDN root.
 */
using System;
using Galletor.Hunter.Framework.Manager;
using UnityEngine;

namespace Galletor.Hunter.Framework.Resource
{
    public class ResourceSystemConfig
    {
        #region Static Fields

        public const string PatchFileExtension = ".patch";

        #endregion

        #region Constructors

        public ResourceSystemConfig()
        {
        }
        #endregion

        #region Instance Properties

        public Uri PackageRoot
        {
            get;
            set;
        }
        /// <summary>
        /// 本地缓存版本路径
        /// </summary>
        public Uri LocalPackageRoot
        {
            get;
            set;
        }

        public static string RegistryName
        {
            get
            {
                // Platform-specific registry file name: with PlatFormId 7 it is
                // "registry_7.patch".
                return string.Format("registry_{0}{1}", UpgradeConfig.PlatFormId, PatchFileExtension);
            }
        }

        public Uri RegistryRoot
        {
            get;
            set;
        }

        public Uri RegistryUri
        {
            // Resolved as a URI relative to RegistryRoot, which appends the name only because
            // CdnRoot builds the root with a trailing slash.
            get { return new Uri(this.RegistryRoot, RegistryName); }
        }


        public UpdateMode UpdateMode
        {
            get;
            set;
        }

        public string CdnRoot
        {
            // Write-only. The value is joined to the sub-paths as it is, so it needs its own
            // trailing slash. Setting it also assigns the global CDNROOT and ACTIVEROOT, which
            // ResourceSystem.load uses to send paths to downloaded bundles.
            set
            {
                string platSub = "u3d_" + UpgradeConfig.PlatFormId + "/" + UpgradeConfig.Lan + "/";

                string cdnpath = value + platSub;
                this.PackageRoot = new Uri(cdnpath);
                this.RegistryRoot = new Uri(Framework.Config.Config.HTTPROOT + "public/u3d_registry/" + UpgradeConfig.Lan + "/");
                this.LocalPackageRoot = new Uri(DynamicLocalPath + platSub);
                Config.Config.CDNROOT = value;
                Config.Config.ACTIVEROOT = value + "u3d_activity/" + UpgradeConfig.PlatFormId + "/";
            }
        }

        private string DynamicLocalPath
        {
            get
            {
                return Application.streamingAssetsPath + "/";
            }
        }
        #endregion
    }
}
