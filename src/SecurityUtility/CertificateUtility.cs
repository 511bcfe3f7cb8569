namespace Torritix.Services.SupportAssist.SecurityUtility
{
    using Torritix.Services.SupportAssist.Logger;
    using System;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Checks the Authenticode signature of the product's executables before they are launched.
    /// </summary>
    public static class CertificateUtility
    {
        /// <summary>
        /// Subject of the product's publisher certificate.
        /// </summary>
        private const string PublisherSubject = "CN=Torritix Inc., O=Torritix Inc., C=US";

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(CertificateUtility));

        /// <summary>
        /// Validates the signer certificate of a file and its subject.
        /// </summary>
        /// <param name="filePath">Path of the signed file.</param>
        /// <param name="subject">Expected subject; null for the product's publisher.</param>
        /// <returns>True only when the file is signed, the signer's chain builds and the subject matches; false on any failure.</returns>
        public static bool ValidateCertificateSignatureAndSubject(string filePath, string subject = null)
        {
            try
            {
                // X509CertificateLoader reads no Authenticode signature, so the obsolete reader stays.
#pragma warning disable SYSLIB0057
                using (X509Certificate2 certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath)))
#pragma warning restore SYSLIB0057
                using (X509Chain chain = new X509Chain())
                {
                    return chain.Build(certificate) && string.Equals(certificate.Subject, subject ?? PublisherSubject, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("CertificateUtility:ValidateCertificateSignatureAndSubject- " + filePath + " " + ex.Message);
                return false;
            }
        }
    }
}
