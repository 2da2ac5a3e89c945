/*
 * Object tree for the incoming data, mapped to XML through XmlSerializer attributes and to JSON
 * through Newtonsoft. The <data> element or Root holds clients, each client holds its orders and
 * an optional intervention, and each order holds delivery, financing and line items. Every leaf is
 * a nullable string, so absent elements stay null and amounts, dates and counts arrive as unparsed
 * text. JsonProperty appears mostly where the wire name is hyphenated, such as "code-postal";
 * elsewhere Newtonsoft matches the property name itself.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace TorvoLin.Datas
{
    /// <summary>
    /// XmlRoot only takes effect when the type is the document root; as a nested member, the
    /// XmlElement name on the owning property decides the element name.
    /// </summary>
    [XmlRoot(ElementName = "banque")]
    public class Banque
    {
        [XmlElement(ElementName = "nom")]
        public string? nom { get; set; }
        [XmlElement(ElementName = "adresse")]
        public string? adresse { get; set; }
    }

    [XmlRoot(ElementName = "client")]
    public class Client
    {
        /// <summary>
        /// Newtonsoft ignores the Xml attributes, so without JsonProperty the JSON key is matched
        /// to the property name, ignoring case.
        /// </summary>
        [XmlElement(ElementName = "id")]
        public string? id { get; set; }
        [JsonProperty("societe_id")]
        [XmlElement(ElementName = "societe_id")]
        public string? societe_id { get; set; }
        [XmlElement(ElementName = "nom")]
        public string? nom { get; set; }
        [XmlElement(ElementName = "prenom")]
        public string? prenom { get; set; }
        [XmlElement(ElementName = "civilite")]
        public string? civilite { get; set; }
        [XmlElement(ElementName = "adresse")]
        public string? adresse { get; set; }
        /// <summary>
        /// Needed because the key "code-postal" cannot match the property name codepostal; without
        /// it this value stays null in JSON input while XML still fills it.
        /// </summary>
        [JsonProperty("code-postal")]
        [XmlElement(ElementName = "code-postal")]
        public string? codepostal { get; set; }
        [XmlElement(ElementName = "ville")]
        public string? ville { get; set; }
        [XmlElement(ElementName = "pays")]
        public string? pays { get; set; }
        [XmlElement(ElementName = "email")]
        public string? email { get; set; }
        [XmlElement(ElementName = "tel")]
        public string? tel { get; set; }
        [XmlElement(ElementName = "commercial")]
        public string? commercial { get; set; }
        [XmlElement(ElementName = "telFixe")]
        public string? telFixe { get; set; }
        /// <summary>
        /// Nested object rather than text; when the element is missing the property is null, so
        /// readers must check before reaching nom or adresse.
        /// </summary>
        [XmlElement(ElementName = "banque")]
        public Banque? banque { get; set; }
        [JsonProperty("famille-client")]
        [XmlElement(ElementName = "famille-client")]
        public string? familleclient { get; set; }
        /// <summary>
        /// XmlElement on a list means repeated &lt;commande&gt; children sit directly under
        /// &lt;client&gt; with no wrapper element, each one becoming an item.
        /// </summary>
        [XmlElement(ElementName = "commande")]
        public List<Commande>? commande { get; set; }

        [XmlElement(ElementName = "intervention")]
        public Intervention? intervention { get; set; }
    }

    [XmlRoot(ElementName = "commande")]
    public class Commande
    {
        [XmlElement(ElementName = "id")]
        public string? id { get; set; }
        [JsonProperty("societe_id")]
        [XmlElement(ElementName = "societe_id")]
        public string? societe_id { get; set; }
        [XmlElement(ElementName = "commercial")]
        public string? commercial { get; set; }
        [JsonProperty("date-creation")]
        [XmlElement(ElementName = "date-creation")]
        public string? datecreation { get; set; }
        [JsonProperty("date-livraison")]
        [XmlElement(ElementName = "date-livraison")]
        public string? datelivraison { get; set; }
        [XmlElement(ElementName = "livraison")]
        public Livraison? livraison { get; set; }
        [JsonProperty("total-fdp")]
        [XmlElement(ElementName = "total-fdp")]
        public string? totalfdp { get; set; }
        [JsonProperty("montant-fdp-tva")]
        [XmlElement(ElementName = "montant-fdp-tva")]
        public string? montantfdptva { get; set; }
        [XmlElement(ElementName = "commentaires")]
        public string? commentaires { get; set; }
        [JsonProperty("source")]
        [XmlElement(ElementName = "source")]
        public string? source { get; set; }
        [JsonProperty("modele")]
        [XmlElement(ElementName = "modele")]
        public string? modele { get; set; }
        [JsonProperty("produit")]
        [XmlElement(ElementName = "produit")]
        public string? produit { get; set; }
        [JsonProperty("route")]
        [XmlElement(ElementName = "route")]
        public string? route { get; set; }

        /// <summary>
        /// Optional block: when absent the property is null, so every read of its fields needs a
        /// null check first.
        /// </summary>
        [JsonProperty("financement")]
        [XmlElement(ElementName = "financement")]
        public Financement? financement { get; set; }

        [XmlElement(ElementName = "ligne")]
        public List<Ligne>? ligne { get; set; }
    }

    [XmlRoot(ElementName = "financement")]
    public class Financement
    {
        /// <summary>
        /// Each Financement field carries an explicit JSON and XML name, so renaming these
        /// PascalCase properties does not change what they bind to.
        /// </summary>
        [JsonProperty("nom-banque")]
        [XmlElement(ElementName = "nom-banque")]
        public string? NomBanque { get; set; }
        [JsonProperty("credit")]
        [XmlElement(ElementName = "credit")]
        public string? Credit { get; set; }
        [JsonProperty("taux-effectif-global")]
        [XmlElement(ElementName = "taux-effectif-global")]
        public string? TauxEffectifGlobal { get; set; }
        [JsonProperty("taux-nominal")]
        [XmlElement(ElementName = "taux-nominal")]
        public string? TauxNominal { get; set; }
        [JsonProperty("nombre-mois")]
        [XmlElement(ElementName = "nombre-mois")]
        public string? NombreMois { get; set; }
        [JsonProperty("mensualite")]
        [XmlElement(ElementName = "mensualite")]
        public string? Mensualite { get; set; }
        [JsonProperty("report")]
        [XmlElement(ElementName = "report")]
        public string? Report { get; set; }
        [JsonProperty("acompte")]
        [XmlElement(ElementName = "acompte")]
        public string? Acompte { get; set; }
        [JsonProperty("acompte-moyen-paiement")]
        [XmlElement(ElementName = "acompte-moyen-paiement")]
        public string? AcompteMoyenPaiement { get; set; }
        [JsonProperty("acompte-recu")]
        [XmlElement(ElementName = "acompte-recu")]
        public string? AcompteRecu { get; set; }
        [JsonProperty("commentaire")]
        [XmlElement(ElementName = "commentaire")]
        public string? Commentaire { get; set; }
    }

    [XmlRoot(ElementName = "intervention")]
    public class Intervention
    {
        [JsonProperty("nom-poseur")]
        [XmlElement(ElementName = "nom-poseur")]
        public string? nomposeur { get; set; }
        [JsonProperty("nom-type-intervention")]
        [XmlElement(ElementName = "nom-type-intervention")]
        public string? nomtypeintervention { get; set; }
        [JsonProperty("nom-depot")]
        [XmlElement(ElementName = "nom-depot")]
        public string? nomdepot { get; set; }
        /// <summary>
        /// No JsonProperty here, so JSON binding relies on the key "creneau" matching the property
        /// name.
        /// </summary>
        [XmlElement(ElementName = "creneau")]
        public string? creneau { get; set; }
        [JsonProperty("date-intervention")]
        [XmlElement(ElementName = "date-intervention")]
        public string? dateintervention { get; set; }
    }

    /// <summary>
    /// &lt;data&gt; is the XML document root, and its repeated &lt;client&gt; children fill the
    /// list in document order.
    /// </summary>
    [XmlRoot(ElementName = "data")]
    public class Data
    {
        [XmlElement(ElementName = "client")]
        public List<Client>? client { get; set; }
    }

    [XmlRoot(ElementName = "ligne")]
    public class Ligne
    {
        /// <summary>
        /// Hyphenated key again, so without JsonProperty the JSON value would be lost.
        /// </summary>
        [JsonProperty("code-article")]
        [XmlElement(ElementName = "code-article")]
        public string? codearticle { get; set; }
        /// <summary>
        /// Same effect as the ElementName form used elsewhere.
        /// </summary>
        [XmlElement("libelle")]
        public string? libelle { get; set; }
        [XmlElement(ElementName = "quantite")]
        public string? quantite { get; set; }

        [JsonProperty("total-ht")]
        [XmlElement(ElementName = "total-ht")]
        public string? totalht { get; set; }

        [JsonProperty("montant-tva")]
        [XmlElement(ElementName = "montant-tva")]
        public string? montanttva { get; set; }
    }

    [XmlRoot(ElementName = "livraison")]
    public class Livraison
    {
        [XmlElement(ElementName = "nom")]
        public string? nom { get; set; }
        [XmlElement(ElementName = "adresse")]
        public string? adresse { get; set; }
        [JsonProperty("code-postal")]
        [XmlElement(ElementName = "code-postal")]
        public string? codepostal { get; set; }
        [XmlElement(ElementName = "ville")]
        public string? ville { get; set; }
        [XmlElement(ElementName = "pays")]
        public string? pays { get; set; }
        [XmlElement(ElementName = "tel")]
        public string? tel { get; set; }
    }

    /// <summary>
    /// Wrapper for JSON whose top-level object has a "data" key; without XmlRoot its XML element
    /// name would be Root, so XML whose root is &lt;data&gt; maps to Data directly.
    /// </summary>
    public class Root
    {
        public Data? data { get; set; }
    }
}
