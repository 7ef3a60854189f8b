namespace Evritra.CertificateValidation
{
    /// <summary>
    /// The outcome of a signature check. TRUSTED is the spelling the service uses for Trusted.
    /// </summary>
    public enum TrustStatus
    {
        Trusted,
        Untrusted,
        FILE_NOT_EXIST,
        TRUSTED = Trusted,
    }
}
