/*
 * Registers a handler for the server-maintenance status code. Its handling does nothing.
 */
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    public class ServerIsUnderMaintenance : IStatusHandler
    {
        #region IStatusHandler Members

        public StatusCode Code
        {
            get
            {
                return StatusCode.ServerIsUnderMaintenance;
            }
        }

        /// <summary>
        /// Empty. Because this handler exists, handleStatus reports the status as handled, so
        /// handleMessage is skipped and no error text appears.
        /// </summary>
        public void Handle()
        {
        }

        #endregion
    }
}
