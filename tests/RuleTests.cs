/*
 * Checks rules beneath the screens: the registered error manager's dialog text for each
 * AccessDataException type, the one-button dialog's action, and CryptoHelper's reading of a PEM
 * key. The dialog tests resolve services from the MvvmCross container of a running AppSession and
 * call them through Do on the UI thread. The key test needs no app and builds its keys with
 * BouncyCastle.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanlaTix.Core.Helpers;
using LanlaTix.Core.Services.Contracts;
using MvvmCross;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Xmf2.Commons.ErrorManagers;
using Xmf2.Commons.MvxExtends.ErrorManagers;
using Xunit;

namespace LanlaTix.Tests
{
    // Rules the jobs rest on that no screen reaches by hand.
    public class RuleTests
    {
        /// <summary>
        /// A null type stands for an exception that is not an AccessDataException, which gets the
        /// general message.
        /// </summary>
        [Theory]
        [InlineData(AccessDataException.ErrorType.Timeout, "content: Le serveur met trop de temps à répondre. Veuillez réessayer.")]
        [InlineData(AccessDataException.ErrorType.GenericHttpError, "content: Le serveur a renvoyé une erreur. Veuillez réessayer plus tard.")]
        [InlineData(null, "content: Une erreur est survenue. Veuillez réessayer.")]
        public void TheErrorManagerPicksTheDialogTextByErrorType(AccessDataException.ErrorType? type, string content)
        {
            using var app = new AppSession();
            Exception error = type.HasValue ? new AccessDataException(type.Value) : new InvalidOperationException();

            app.Do(() => Mvx.IoCProvider.Resolve<IErrorManager>().HandleError(error));

            Assert.StartsWith("== AlertOneChoiceDialog", app.Screen);
            Assert.Equal("title: Erreur", app.Line("title"));
            Assert.Equal(content, app.Line("content"));
        }

        [Fact]
        public void AOneButtonDialogRunsItsActionOnceWhenItsButtonClosesIt()
        {
            using var app = new AppSession();
            var runs = 0;

            app.Do(() => Mvx.IoCProvider.Resolve<IDialogService>().ShowDialog("Titre", "Texte", "OK", () => runs++));
            app.Run("tap acceptButton");

            // Tapping the button closes the dialog back to the login screen beneath it.
            Assert.StartsWith("== LoginView", app.Screen);
            // The action runs exactly once for one tap.
            Assert.Equal(1, runs);
        }

        [Fact]
        public void APemKeyPairGivesAWorkingRsaKeyAndAPublicKeyAloneIsRefused()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var pair = generator.GenerateKeyPair();

            // PemWriter writes the whole pair as a private key; signing, verifying and the
            // encrypt-decrypt round trip all work only if both halves of the key were loaded.
            using var rsa = CryptoHelper.GetRsaParameters(Pem(pair));
            var data = Encoding.UTF8.GetBytes("LanlaTix");
            var signature = rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            Assert.True(rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            Assert.Equal(data, rsa.Decrypt(rsa.Encrypt(data, RSAEncryptionPadding.Pkcs1), RSAEncryptionPadding.Pkcs1));

            // A PEM holding only the public key is refused with InvalidCastException.
            Assert.Throws<InvalidCastException>(() => CryptoHelper.GetRsaParameters(Pem(pair.Public)));
        }

        static string Pem(object key)
        {
            using var writer = new StringWriter();
            var pem = new PemWriter(writer);
            pem.WriteObject(key);
            // The PemWriter's writer is flushed before the StringWriter is read, so the returned
            // text is complete.
            pem.Writer.Flush();
            return writer.ToString();
        }
    }
}
