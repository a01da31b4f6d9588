/*
 * Lists the three ways a certificate can be matched when searching.
 */
namespace BaseUtility
{
    internal enum CertificateMatchCriteria
    {
        Thumbprint,
        Issuer,
        IssuedTo
    }
}
