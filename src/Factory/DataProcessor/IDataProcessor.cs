using TorvoLin.Datas;

namespace TorvoLin.Factory.DataProcessor
{
    /// <summary>
    /// Intérface permettant de lire un fichier de données, le fichier de données peut être soit un XML soit un JSON
    /// Le principe est de traduire le model sous forme de hiérarchie.XXX.YYY
    /// Si XXX est un élément d'une collection, par exemple : commande.1.ligne.2
    /// L'élément n°1 de commande, puis l'élément n°2 de ligne
    /// commander.@attrib : est une notation particulaire qui doit poinsguer un attribut dans la balise actuellement ciblé
    /// Par exemple : commande.@temporality
    /// ici c'est la temporalité de l'élément actuellement pointé qui est visé.
    /// Par exemple si pointé sur <commande> : Retourne la valeur de attribut temporality.
    /// Si pointé sur l'article dans intervention, retourne la valeur de l'attribut temporalty pour acticle.
    /// </summary>
    public interface IDataProcessor
    {
        string GetStringEntityValue(string path);
        /// <summary>
        /// Turns the path segments into the syntax of the file format in use.
        /// </summary>
        string TranslateIntoSpecificPath(string[] path);
        /// <summary>
        /// Builds the full data model from the file that was read.
        /// </summary>
        Data GetDataObject();

    }
}
