namespace TorvoLin.Models
{
    /// <summary>
    /// Enumération des différentes types de pièces GPCom existante.
    /// </summary>
    public enum TypePiece
    {
        /// <summary>
        /// Customer order. It is the type used when the import reserves its document numbers.
        /// </summary>
        CC,
        IN,
        FA
    }
}
