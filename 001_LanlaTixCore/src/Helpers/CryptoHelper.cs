/*
 * Converts a PEM-encoded RSA private key into a ready-to-use RSACryptoServiceProvider.
 * BouncyCastle parses the PEM text into a key pair. The CRT components of its private half are
 * copied into a .NET RSAParameters structure, which is then imported into a new provider.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using System.IO;
using System.Security.Cryptography;

namespace LanlaTix.Core.Helpers
{
    public static class CryptoHelper
    {
        public static RSACryptoServiceProvider GetRsaParameters(string privateKey)
        {
            RsaPrivateCrtKeyParameters privkey;
            using (var sr = new StringReader(privateKey))
            {
                var pr = new PemReader(sr);
                // The PEM text must hold a full key pair whose private half carries CRT values.
                // The two casts throw for any other object type.
                privkey = (RsaPrivateCrtKeyParameters)((AsymmetricCipherKeyPair)pr.ReadObject()).Private;
            }

            // ToByteArrayUnsigned drops the sign byte that BigInteger can add, giving the unsigned
            // big-endian form RSAParameters expects. BouncyCastle's Exponent is the private
            // exponent, so it fills D, while PublicExponent fills Exponent.
            var rsaParams = new RSAParameters
            {
                Modulus = privkey.Modulus.ToByteArrayUnsigned(),
                Exponent = privkey.PublicExponent.ToByteArrayUnsigned(),
                D = privkey.Exponent.ToByteArrayUnsigned(),
                P = privkey.P.ToByteArrayUnsigned(),
                Q = privkey.Q.ToByteArrayUnsigned(),
                DP = privkey.DP.ToByteArrayUnsigned(),
                DQ = privkey.DQ.ToByteArrayUnsigned(),
                InverseQ = privkey.QInv.ToByteArrayUnsigned()
            };

            var rsCsp = new RSACryptoServiceProvider();
            rsCsp.ImportParameters(rsaParams);
            return rsCsp;
        }
    }
}
