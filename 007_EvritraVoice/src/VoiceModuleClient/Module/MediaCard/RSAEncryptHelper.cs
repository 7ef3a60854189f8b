/*
 * Encrypts a text payload with a fixed RSA public key and returns it as Base64, or null when
 * anything fails.
 */
using Evritra.Voice.Common;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Evritra.Voice.VoiceModuleClient.Module.MediaCard
{
    class RSAEncryptHelper
    {
        private static string ClassName = typeof(RSAEncryptHelper).Name;
        /// <summary>
        /// Public key in the XML form that RSACryptoServiceProvider.FromXmlString accepts; it only
        /// allows encryption.
        /// </summary>
        private static readonly string XmlPublicKey = "<RSAKeyValue><Modulus>sJDo1bBss7JiP4AIURpP6jg3VneEPQgXvYJ0Cg8JoaEN4XpD7H/9Dlhac5jowhNmls3E59+iUwBDIbRb0HfPXyaG65rY8uk8BFdcFSndnXjKAjJmmc6macIDL9neLjezV484Pe3/S7EHPbp92O52pR8Go7SZq9rUHsGFRaHfyNi5ApniJ9u2YGTjeLtISbcfkWuFIv6rVU8+54FLTHuXTDDYNjfgZkpjM0mT08bAPx9Zz2Z/DU3xFX86qQZFuOiDsBFOz3S6pPviPWGBXAfD0V4awuC02iIwpztBtOcX2IZnXbjY+8LkZ9YsfM7ggtwFouMD9QPvIrD8KSEKnR7bcqedg4f82LKYotLtk+PiRzHO0Yug2O6yYVelHFfDTJmDcq+pOEBVl7cNzy/bj1TrLonT9TU5YnznAx2uHdfMI0bhW1o4pHo962hPO9WiFZR4vtlrMtRMTGZENIlR7+OiPC5CwNSWvXuvEDgLAc8/39nMFeWZq9fqhb82POw90pEyrGg1d145ODpWwuuQ/rQrEbSWkYtV0at56U0DlbqV7g9l53B1LDQEPQ1Wq72keB0yJOluz632OA+z9bCwvg5ZqTPE3smVCQ4OdXDdeZcmypBEmNLV3h1kr7x1hwBlFqXig9y1Cko1D+aEVDsjZDm6jAQDLEUXy+OmRpRCRUkMUXk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        public static string RSAEncrypt(string data)
        {
            try
            {
                var byteData = Encoding.UTF8.GetBytes(data);
                // A fresh provider is created for each call and disposed by using. It holds no
                // private key, so nothing here can decrypt.
                using (var provider = new RSACryptoServiceProvider())
                {
                    provider.FromXmlString(XmlPublicKey);
                    // The true flag selects OAEP padding, which limits the plaintext to several
                    // dozen bytes less than the key length. A longer UTF-8 payload throws, and the
                    // method returns null.
                    return Convert.ToBase64String(provider.Encrypt(byteData, true));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "RSAEncrypt", "Exception={0}", ex.Message);
                return null;
            }
        }
    }
}
