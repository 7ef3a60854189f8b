using System.Xml;

namespace Evritra.CertificateValidation
{
    public enum TrustStatus
    {
        Trusted,
        Untrusted,
        FILE_NOT_EXIST,
        TRUSTED = Trusted,
    }

    /// <summary>
    /// TODO(008): Authenticode check of a file.
    /// </summary>
    public static class FileValidator
    {
        public static TrustStatus GetTrustStatus(string path) { return TrustStatus.Untrusted; }
    }

    /// <summary>
    /// TODO(008): signature check of an XML document.
    /// </summary>
    public class XMLFileValidator
    {
        public TrustStatus GetTrustStatus(XmlDocument document) { return TrustStatus.Untrusted; }
    }
}
