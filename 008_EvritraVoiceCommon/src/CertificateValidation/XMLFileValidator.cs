using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Evritra.CertificateValidation
{
    /// <summary>
    /// Signature check of an XML document: Trusted only when it holds one XML signature over the
    /// whole document, made with the certificate carried in the signature, and that certificate's
    /// chain is valid for signing.
    /// </summary>
    public class XMLFileValidator
    {
        public TrustStatus GetTrustStatus(XmlDocument document)
        {
            XmlNodeList signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1)
            {
                return TrustStatus.Untrusted;
            }

            var signedXml = new SignedXml(document);
            signedXml.LoadXml((XmlElement)signatures[0]);

            bool coversDocument = false;
            foreach (Reference reference in signedXml.SignedInfo.References)
            {
                coversDocument |= reference.Uri == string.Empty;
            }

            X509Certificate2 certificate = null;
            foreach (KeyInfoClause clause in signedXml.KeyInfo)
            {
                if (clause is KeyInfoX509Data x509Data && x509Data.Certificates != null && x509Data.Certificates.Count > 0)
                {
                    certificate = (X509Certificate2)x509Data.Certificates[0];
                    break;
                }
            }

            if (!coversDocument || certificate == null)
            {
                return TrustStatus.Untrusted;
            }

            // With verifySignatureOnly false the certificate's chain and key usage are checked too.
            return signedXml.CheckSignature(certificate, false) ? TrustStatus.Trusted : TrustStatus.Untrusted;
        }
    }
}
