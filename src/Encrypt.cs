using System;
using System.Security.Cryptography;
using System.Text;


namespace PriroNix
{
    /// <summary>
    /// Encrypts the secrets of the SendKeyElementCrypted* lines with AES-GCM and the key of the
    /// program. The result is Base64 of nonce, tag and cipher text, so each call gives another
    /// text for the same secret. Text that is not such a result makes DecryptString throw.
    /// </summary>
    class Encrypt
    {
        // Cle AES 256 bits fixe du programme
        private static readonly byte[] cle = Convert.FromBase64String("JgTxDFWPqkT7S4aEntbzd2u9pKOWtXrKRYS9mP9EKNI=");
        private const int tailleNonce = 12;
        private const int tailleTag = 16;

        public string EncryptString(string texte)
        {
            byte[] clair = Encoding.UTF8.GetBytes(texte);
            byte[] resultat = new byte[tailleNonce + tailleTag + clair.Length];
            RandomNumberGenerator.Fill(resultat.AsSpan(0, tailleNonce));

            using (AesGcm aes = new AesGcm(cle, tailleTag))
            {
                aes.Encrypt(resultat.AsSpan(0, tailleNonce), clair, resultat.AsSpan(tailleNonce + tailleTag), resultat.AsSpan(tailleNonce, tailleTag));
            }
            return Convert.ToBase64String(resultat);
        }

        public string DecryptString(string texteCrypte)
        {
            // Base64 invalide, texte trop court ou tag faux : une exception est levée
            byte[] donnees = Convert.FromBase64String(texteCrypte);
            byte[] clair = new byte[donnees.Length - tailleNonce - tailleTag];

            using (AesGcm aes = new AesGcm(cle, tailleTag))
            {
                aes.Decrypt(donnees.AsSpan(0, tailleNonce), donnees.AsSpan(tailleNonce + tailleTag), donnees.AsSpan(tailleNonce, tailleTag), clair);
            }
            return Encoding.UTF8.GetString(clair);
        }
    }
}
