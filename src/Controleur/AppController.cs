/*
 * Singleton that turns the process's command-line arguments into the controller to run.
 * GetActionController joins the arguments, URL-decodes them and drops a GPReceive: prefix. A
 * leading INSERT or FACTURE keyword then picks the controller type from EXPECTEDACTIONS, and the
 * remaining text goes to that type's constructor as its path. Anything unrecognised falls back to
 * DefaultController, and the constructor fixes the thread culture before any parsing runs.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;

namespace TorvoLin.Controleur
{
    public class AppController
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private static AppController? _instance;
        private readonly IDictionary<string, Type> EXPECTEDACTIONS = new Dictionary<string, Type>
        {
            { "INSERT", typeof(InsertController) },
            { "FACTURE", typeof(ArchiveController) }
        };

        private readonly string[] arguments;

        private AppController()
        {
            // French culture but with '.' as decimal separator, so numbers parsed on this thread
            // read "12.5" as twelve and a half.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("fr-FR");
            System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            arguments = Environment.GetCommandLineArgs();
            // Blanking the executable path keeps it out of the joined text; the leading space this
            // leaves is removed by Trim.
            arguments[0] = "";
        }

        public static AppController GetApp()
        {
            _instance ??= new AppController();
            return _instance;
        }

        public IActionController GetActionController()
        {
            object? actionController = null;

            if (arguments.Length > 1)
            {
                // Example: arguments GPReceive:INSERT%20dir/f.xml decode to "GPReceive:INSERT
                // dir/f.xml", then become "INSERT dir/f.xml", giving keyword INSERT and path
                // "dir/f.xml"; UrlDecode also turns '+' into a space.
                string protocol = string.Join(" ", arguments).Trim();

                // The decoded text keeps its case, so the FTP path reaches the controller as sent;
                // the prefix and keyword are matched ignoring case, and the lookup uses ToUpper.
                string? decodeUrl = HttpUtility.UrlDecode(protocol)?.Trim();

                if (!string.IsNullOrWhiteSpace(decodeUrl))
                {
                    protocol = decodeUrl;

                    Regex gprecieveReg = new("GPRECEIVE:", RegexOptions.IgnoreCase);
                    Match gprecieveMatch = gprecieveReg.Match(protocol);

                    if (gprecieveMatch.Success)
                        protocol = protocol.Replace(gprecieveMatch.Value, "");
                    else
                        protocol = protocol.Replace("GPReceive:", "");
                }

                Regex protocolHandleReg = new("^(INSERT|FACTURE)", RegexOptions.IgnoreCase);

                protocol = protocol.Trim();

                if (protocolHandleReg.IsMatch(protocol))
                {
                    var handle = protocolHandleReg.Match(protocol).Value;
                    Regex handleReg = new(Regex.Escape(handle));
                    // Only the first occurrence of the keyword is removed, so the same word
                    // appearing later in the path is kept.
                    protocol = handleReg.Replace(protocol, "", 1).Trim();

                    // ToUpper maps a lowercase match such as "insert" onto its dictionary key; the
                    // remaining text is the single constructor argument.
                    actionController = Activator.CreateInstance(EXPECTEDACTIONS[handle.ToUpper()], protocol);
                }
            }

            // Reached with no arguments, with no leading keyword, or with an instance that does
            // not implement IActionController.
            if (actionController is not IActionController)
            {
                Logger.Error("Impossible de trouver le contrôleur pour l'action transmise depuis l'application source.");
                actionController = new DefaultController();
            }

            return (IActionController)actionController;
        }
    }
}
