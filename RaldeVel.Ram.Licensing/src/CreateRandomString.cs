using System.Security.Cryptography;

namespace RaldeVel.Ram.Licensing
{
    /// <summary>
    /// Random ASCII strings for the key material (pass phrase, salt, init vector).
    /// </summary>
    public static class CreateRandomString
    {
        // 64 characters, so a random byte modulo 64 picks each one equally often.
        private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";

        public static string Generate(int minLength, int maxLength)
        {
            byte[] random = new byte[maxLength + 1];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                rng.GetBytes(random);

            int length = minLength + random[maxLength] % (maxLength - minLength + 1);
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
                chars[i] = Characters[random[i] % Characters.Length];

            return new string(chars);
        }
    }
}
