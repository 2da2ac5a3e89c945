/*
 * Base for actions launched from the command line. InitialiserModele reads the content at the FTP
 * path given to the constructor and lets DataProcessorFactory pick a processor for it. It keeps
 * that processor and the parsed Data in protected fields for the subclass's DoAction, and both
 * stay unset until it succeeds. IsDataBaseAvailable is a separate static helper that polls the
 * lock on the sync SQLite database.
 */
using TorvoLin.Datas;
using TorvoLin.Exceptions;
using TorvoLin.Factory.DataProcessor;
using TorvoLin.Factory.OriginProcessor;
using TorvoLin.Repositories;
using TorvoLin.Services;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading;

namespace TorvoLin.Controleur
{
    public abstract class ActionController(string ftpPath) : IActionController
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly string ftpPath = ftpPath;
        protected IDataProcessor dataProcessor;
        protected Data? Model;

        public abstract ICollection<ActionResult> DoAction();

        /// <summary>
        /// Never throws: each exception is logged and its message copied into the result, which
        /// then keeps IsSuccess false, so a caller must check IsSuccess before relying on Model.
        /// </summary>
        protected ActionResult InitialiserModele()
        {
            var result = new ActionResult();

            result.SetActionName("Initialisation du modèle");

            try
            {
                IOriginProcessor originProcessor = new FtpFileOriginProcessor();
                DataProcessorFactory dataProcessorFactory = new(originProcessor.GetContent(ftpPath));
                dataProcessor = dataProcessorFactory.CreateDataProcessor();

                // A null data object is turned into DOException so it goes through the same
                // log-and-report path as a parse failure.
                Model = dataProcessor.GetDataObject() ?? throw new DOException($"Les données transmises ne sont pas conformes au modèle");

                result.ActionSucceed();
                result.SetMessage($"Initialisation du modèle réussie");
            }
            catch (ArgumentException aEx)
            {
                Logger.Error(aEx);
                result.SetMessage(aEx.Message);
            }
            catch (DOException doEx)
            {
                Logger.Error(doEx);
                result.SetMessage(doEx.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                result.SetMessage(ex.Message);
            }

            return result;
        }

        protected static bool IsDataBaseAvailable()
        {
            bool isAvailable = false;

            // Up to five checks with a 2000 ms sleep after each locked one; a lock that never
            // clears returns false after about 10 seconds, because the fifth failed check still
            // sleeps before the loop ends.
            for (int tryCount = 1; tryCount <= 5; tryCount++)
            {
                if (SqLiteDatabase.IsDatabaseLocked(PathLoader.GetSyncDataDbPath()))
                {
                    Thread.Sleep(2000);
                    continue;
                }

                isAvailable = true;
                break;
            }

            return isAvailable;
        }
    }
}
