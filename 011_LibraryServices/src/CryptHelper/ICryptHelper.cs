namespace Library.Services.CryptHelper
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///     Crypt Helper.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface ICryptHelper
    {
        #region methods

        /// <summary>
        ///     Calculate hash from content.
        /// </summary>
        /// <param name="content">Text.</param>
        /// <returns>Hash.</returns>
        string CalcHash(byte[] content);

        /// <summary>
        ///     Hash string to byte array.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>Hash as byte[].</returns>
        byte[] HashString(string input);

        /// <summary>
        ///     Convert byte array to string.
        /// </summary>
        /// <param name="array">Byte Array.</param>
        /// <returns>String.</returns>
        string ArrayToString(byte[] array);

        #endregion
    }
}
