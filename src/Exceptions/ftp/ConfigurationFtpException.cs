using System;

namespace TorvoLin.Exceptions.ftp
{
    /// <summary>
    /// Representiert eine Ausnahme, die auftritt, wenn die FTP-Konfiguration in der Anwendung unvollständig oder fehlerhaft ist.
    /// </summary>
    public class ConfigurationFtpException : Exception
    {
        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="ConfigurationFtpException"/>-Klasse mit einem Standardfehlertext.
        /// </summary>
        public ConfigurationFtpException()
            : base("La configuration FTP est incomplète ou incorrecte. Veuillez vérifier les paramètres FTP dans la configuration de l'application.")
        {
        }

        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="ConfigurationFtpException"/>-Klasse mit einer benutzerdefinierten Fehlermeldung.
        /// </summary>
        /// <param name="message">Die spezifische Fehlermeldung, die den Grund der Ausnahme beschreibt.</param>
        public ConfigurationFtpException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="ConfigurationFtpException"/>-Klasse mit einer benutzerdefinierten Fehlermeldung und einer inneren Ausnahme.
        /// </summary>
        /// <param name="message">Die spezifische Fehlermeldung, die den Grund der Ausnahme beschreibt.</param>
        /// <param name="innerException">Die innere Ausnahme, die diese Ausnahme ausgelöst hat.</param>
        public ConfigurationFtpException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
