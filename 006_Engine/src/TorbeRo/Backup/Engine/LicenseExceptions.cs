/*
 * Exception types for license checks, all derived from LicenseException so callers can catch one
 * type. LicenseManager2 tells them apart by type; for example, EnsureLicensed falls back to the
 * license file on NoLicenseException but rethrows the others. LicenseExpiredException builds its
 * message from a stored expiration date instead of passing one to the base class.
 */
using System;
using System.Reflection;


namespace TorbeRo.Backup.Engine
{
    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class LicenseException : Exception
    {
        public LicenseException()
        {
        }

        public LicenseException(string message)
            : base(message)
        {
        }

        public LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The license engine cannot be initialized.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    internal class LicenseEngineFailedException : LicenseException
    {
        /// <summary>
        /// Internal type, so code outside the assembly can catch it only as LicenseException.
        /// </summary>
        public LicenseEngineFailedException()
            : base("License engine failed.")
        {
        }

        public LicenseEngineFailedException(string message)
            : base(message)
        {
        }

        public LicenseEngineFailedException(string message, Exception innerExceptoin)
            : base(message, innerExceptoin)
        {
        }
    }

    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class LicenseExpiredException : LicenseException
    {
        /// <summary>
        /// DateTime.MinValue means no date was given and selects the generic message.
        /// </summary>
        DateTime m_expired = DateTime.MinValue;

        public LicenseExpiredException() : base()
        {
        }

        public LicenseExpiredException(DateTime expirationDate) : base()
        {
            m_expired = expirationDate;
        }

        /// <summary>
        /// Overridden because these constructors pass no message to the base. With a date, the text
        /// ends with that date formatted in the current culture.
        /// </summary>
        public override string Message
        {
            get
            {
                if (m_expired == DateTime.MinValue)
                {
                    return String.Format("The license has expired.");
                }
                return String.Format("The license expired on {0}.", m_expired);
            }
        }

        public DateTime Expired
        {
            get { return m_expired; }
        }
    }

    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class NoLicenseException : LicenseException
    {
        /// <summary>
        /// The default message used when no license is found and no text is given.
        /// </summary>
        public NoLicenseException()
            : base("The license is not installed.")
        {
        }

        public NoLicenseException(string message)
            : base(message)
        {
        }

        public NoLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class WrongProductException : LicenseException
    {
        public WrongProductException()
        {
        }

        public WrongProductException(string message) : base(message)
        {
        }

        public WrongProductException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
