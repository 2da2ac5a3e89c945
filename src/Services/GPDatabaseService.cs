using System.Text;
using System.Data.OleDb;
using System.Globalization;
using TorvoLin.Lib;
using NLog;
using TorvoLin.Exceptions;
using TorvoLin.Models;
using System.Data;
using TorvoLin.Repositories.GP;
using TorvoLin.Repositories;
using System.Text.RegularExpressions;

namespace TorvoLin.Services;

public class GPDatabaseService {
	private const string NumPieceStr = "NumPiece";
    private const string IdDepotStr = "IdDepot";
    private const string CodeArticleStr = "CodeArticle";
    private const string IdLigneStr = "IdLigne";
	private const string InterventionStr = "Intervention";
    private const string CodeClientParamStr = "@CodeClient";
	private const string CodeArticleParamStr = "@codeArticle";
    private const string CodeVendeurStr = "CodeVendeur";
    private const string CodeArticleParamUpperStr = "@CodeArticle";
    private const string IdDepotParamStr = "@IdDepot";
    private const string NumPieceParamStr = "@NumPiece";

    private readonly OleDatabase _database;
	private readonly Dictionary<TypePiece, string> _typePieceFullName;
	private readonly Dictionary<string, IDictionary<string, List<string>>> _exceptionStructureTable;

	private readonly TPieceVentePiedRepository _pieceVentePiedRepository;
	private readonly TParamRepository _paramRepository;

    private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Instancie une nouvelle instance de connexion à la base de données GPCom depuis le paramètre fournit
    /// </summary>
    /// <param name="oledbconnection">Lication de la base de données GPCom (Microsoft Access 2007 / 2010 / 2013 format autorisé)</param>
    public GPDatabaseService(string oledbconnection) {
        _database = new(oledbconnection);

        _pieceVentePiedRepository = new TPieceVentePiedRepository(_database);
        _paramRepository = new TParamRepository(_database);

        _typePieceFullName = new() {
            { TypePiece.CC, "Commande client" },
            { TypePiece.IN, InterventionStr },
            { TypePiece.FA, "Facture" },
        };
        _exceptionStructureTable = new() {
            {
                "renlenix", new Dictionary<string, List<string>> {
                    {
                        "TPieceVenteLigne", [IdLigneStr, NumPieceStr, IdDepotStr, "Type", "Trace", "TraceComp", CodeArticleStr, "CodeBarre", "Quant", "Libelle", "PUnit", "PUnitE", "BrutHt", "BrutHtE", "TRem", "RemLigne", "RemLigneE", "LigneHt", "LigneHtE", "CatComptable", "TauxTva", "TvaLigne", "TvaLigneE", "LigneTTC", "LigneTTCE", "Poids", "Volume", "S", "ST", "CC", "CF", "Taille", "Coloris", "UniteAchat", "UniteVente", "TypeGestion", "Paquetage", "DateLiv", "ValStockUnit", "ValStockUnitE", "MargeF", "MargeE", "PrixPlancher", "UT", "CompoConsi", "MouvStock", "PxCatalogueUnitF", "PxCatalogueUnitE", "PxCatalogueF", "PxCatalogueE", "LibelleRemise", "ValTechniqueE"]
                    },
                    {
                        "TMouvStock", [IdDepotStr, "IdTiers", "CodeMvt", "DateMvt", "NomTiers", NumPieceStr, CodeArticleStr, "StockAvMvt", "QuantMvt", "StockApresMvt", "ValeurMvtEuro", "DepotOrigine"]
                    }
                }
            }
		};
    }

    #region TRANSACTIONS

    /// <summary>
    /// Starts a new transaction in the database
    /// </summary>
    public void BeginTransaction() {
        _database.BeginTransaction();
    }

    /// <summary>
    /// Commits the current transaction in the database
    /// </summary>
    public void CommitTransaction() {
        _database.CommitTransaction();
    }

    /// <summary>
    /// Rolls back the current transaction in the database
    /// </summary>
    public void RollbackTransaction() {
        _database.RollbackTransaction();
    }
	#endregion

	#region CREATE

	/// <summary>
	/// Crée un client dans la base de données GPCom et retourne son ID
	/// </summary>
	/// <param name="clientZenremexId">Id du client dans la base ZENREMEX</param>
	/// <param name="nom">Nom du client</param>
	/// <param name="prenom">Prénom du client</param>
	/// <param name="idCommercial">Id du commercial dans la base GPCom (défini par l'utilisateur)</param>
	/// <param name="civilite">Civilité du client</param>
	/// <param name="adresse">Rue du client</param>
	/// <param name="codepostale">Code postal du client</param>
	/// <param name="ville">Ville du client</param>
	/// <param name="pays">Pays du client</param>
	/// <param name="telfixe">Téléphone fixe du client</param>
	/// <param name="tel">Téléphone portable du client</param>
	/// <param name="nomBanque">Nom de la banque du client</param>
	/// <param name="adresseBanque">Adresse de la banque du client</param>
	/// <param name="email">Email du client</param>
	/// <param name="dateCreation">Date de création du client dans le logiciel</param>
	/// <param name="iban">IBAN du client</param>
	/// <param name="bic">Code BIC du client</param>
	/// <returns></returns>
	/// <exception cref="NonQueryRowNotChanged">Si la requête d'insertion n'a pas affecté de ligne</exception>
	/// <exception cref="FormatException">L'id du client créé n'a pas pu être récupéré</exception>
	public int CreerUnClient(int clientZenremexId, string nom, string prenom, int idCommercial, string civilite, string adresse, string codepostale, string ville, string pays, string? telfixe, string tel, string? nomBanque, string? adresseBanque, string? email, string dateCreation, string? iban, string? bic) {
        // Create ClientCodeComptable
        string nomPrenom = (nom.Trim() + ' ' + prenom.Trim()).ToUpper();
        nomPrenom = TextUtil.RemoveAccentAndDiatrics(nomPrenom);
        string nomPrenomAlphanumeric = Regex.Replace(nomPrenom, @"\s+", "");
        int firstLetters = 6;
        if (nomPrenomAlphanumeric.Length < 6) { firstLetters = nomPrenomAlphanumeric.Length; }

        nomPrenomAlphanumeric = "411" + nomPrenomAlphanumeric.Substring(0, firstLetters).ToUpper();
        // The suffix is one more than the highest number already used with this prefix, so two
        // clients with the same six letters get 1, 2 and so on.
        int count = GiveCodeComptable(nomPrenomAlphanumeric);
        nomPrenomAlphanumeric += count.ToString();

        string numClientCollectifStringDefault = _paramRepository.SelectTopCollectifClient();
        string query = "INSERT INTO TClient(IdCommercial, CodeComptable, NivTarif, Civilite, Nom, Adresse, CodePostal, Ville, Pays, Tel, TelPortable, Banque, AdresseBanque, EMail, Collectif, DateCreation, IBAN, BIC, ChampLibre1) values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
        IList<IDbDataParameter> param = [
            new OleDbParameter("IdCommercial", OleDbType.Integer) { Value = idCommercial },
            new OleDbParameter("CodeComptable", OleDbType.LongVarChar, 20) { Value = nomPrenomAlphanumeric },
            new OleDbParameter("NivTarif", OleDbType.SmallInt) { Value = 1 },
            new OleDbParameter("Civilite", OleDbType.LongVarChar, 50) { Value = civilite is null ? "" : civilite.Trim() },
            new OleDbParameter("Nom", OleDbType.LongVarChar, 50) { Value = nomPrenom.Trim().ToUpper() },
            new OleDbParameter("Adresse", OleDbType.LongVarChar, 200) { Value = adresse.Trim().ToUpper() },
            new OleDbParameter("CodePostal", OleDbType.LongVarChar, 6) { Value = codepostale.Trim() },
            new OleDbParameter("Ville", OleDbType.LongVarChar, 200) { Value = ville.Trim().ToUpper() },
            new OleDbParameter("Pays", OleDbType.LongVarChar, 200) { Value = pays.Trim().ToUpper() },
            new OleDbParameter("Tel", OleDbType.LongVarChar, 20) { Value = telfixe is null ? "" : telfixe.Trim() },
            new OleDbParameter("TelPortable", OleDbType.LongVarChar, 20) { Value = tel.Trim() },
            new OleDbParameter("Banque", OleDbType.LongVarChar, 200) { Value = nomBanque is null ? "" : nomBanque.Trim().ToUpper() },
            new OleDbParameter("AdresseBanque", OleDbType.LongVarChar, 200) { Value = adresseBanque is null ? "" : adresseBanque.Trim().ToUpper() },
            new OleDbParameter("EMail", OleDbType.LongVarChar, 500) { Value = email is null ? "" : email.Trim() },
            new OleDbParameter("Collectif", OleDbType.LongVarChar, 50) { Value = numClientCollectifStringDefault },
            new OleDbParameter("DateCreation", OleDbType.LongVarChar,19) { Value = dateCreation.Trim() },
            new OleDbParameter("IBAN", OleDbType.LongVarChar, 34) { Value = iban is null ? "" : iban.Trim() },
            new OleDbParameter("BIC", OleDbType.LongVarChar, 50) { Value = bic is null ? "" : bic.Trim() },
            new OleDbParameter("ChampLibre1", OleDbType.LongVarChar, 255) { Value = "https://crm.example/app/coupons/" + clientZenremexId + "/show" }
        ];
        if (this._database.ExecuteNonQuery(query, param) < 1) throw new NonQueryRowNotChanged();
        // The new id is read as MAX(CodeClient) right after the insert. This assumes the new row
        // holds the highest code, as an increasing counter would give it.
        if (!int.TryParse(this._database.ExecuteScalar("SELECT MAX(CodeClient) FROM TClient")?.ToString(), out int ret)) {
            throw new FormatException();
        }
        return ret;
    }

    /// <summary>
    /// Crée une nouvelle adresse de livraison dans la base de données
    /// </summary>
    /// <param name="codeclient">Le code client pour la base de données</param>
    /// <param name="nom">Le nom du client</param>
    /// <param name="adresse">L'adresse de livraison du client</param>
    /// <param name="codepostale">Le code postal du client</param>
    /// <param name="ville">La ville du client</param>
    /// <param name="pays">Le pays du client</param>
    /// <param name="tel">Le téléphone portable du client</param>
    /// <param name="fax">Le téléphone fixe du client</param>
    /// <exception cref="NonQueryRowNotChanged">Si la requête n'a pas affecté de ligne dans la base de données</exception>
    /// <exception cref="FormatException">Le résultat de la requête pour récupérer l'ID créé n'est pas valide</exception>
    public int CreerUneAdresse(int codeclient, string nom, string adresse, string codepostale, string ville, string pays, string tel, string fax) {
        string query = "INSERT INTO TClientAdresse(Nom, CodeClient, Adresse, CodePostal, Ville, Pays, Tel, Fax) values(?,?,?,?,?,?,?,?)";
        IList<IDbDataParameter> param = [
            new OleDbParameter("Nom", OleDbType.LongVarChar, 50) { Value = nom.ToUpper() },
            new OleDbParameter("CodeClient", OleDbType.Integer) { Value = codeclient },
            new OleDbParameter("Adresse", OleDbType.LongVarChar, 250) { Value = adresse.ToUpper() },
            new OleDbParameter("CodePostal", OleDbType.LongVarChar, 6) { Value = codepostale },
            new OleDbParameter("Ville", OleDbType.LongVarChar, 200) { Value = ville.ToUpper() },
            new OleDbParameter("Pays", OleDbType.LongVarChar, 200) { Value = pays.ToUpper() },
            new OleDbParameter("Tel", OleDbType.LongVarChar, 20) { Value = tel },
            new OleDbParameter("Fax", OleDbType.LongVarChar, 20) { Value = fax }
        ];
        if (this._database.ExecuteNonQuery(query, param) < 1) throw new NonQueryRowNotChanged();
        // The new address id is read as the table maximum, on the same assumption as for clients.
        if (!int.TryParse(this._database.ExecuteScalar("SELECT MAX(IdClientAdresse) FROM TClientAdresse")?.ToString(), out int ret)) {
            throw new FormatException();
        }
        return ret;
    }

	/// <summary>
	/// Créer un numéro de pièce pour une commande client, intervention, facture ou autre paramétrée, depuis les paramètres de l'utilisateur et la base de données GPCom
	/// </summary>
	/// <param name="numPoste">Numéro du poste</param>
	/// <param name="type">Type de la pièce, commande client, intervention, facture voire autre paramétré par l'utilisateur</param>
	/// <returns></returns>
	/// <exception cref="QueryResultIsNullException"></exception>
	/// <exception cref="FormatException"></exception>
	public string CreerNumPiece(int numPoste, TypePiece type = TypePiece.CC) {
        // A null counter throws QueryResultIsNullException, and a non-numeric one throws
        // FormatException. This method only reads the counter. The caller raises it after the
        // document is written.
        if (!int.TryParse((_paramRepository.SelectDernNum(type.ToString()) ?? throw new QueryResultIsNullException()).ToString(), out int dernierNumCC)) {
            throw new FormatException();
        }
        int newNumCC = dernierNumCC + 1;
        char[] charDernNumCC = newNumCC.ToString().ToCharArray();
        StringBuilder zeroStrBuild = new StringBuilder("");
        // The sequence is left-padded to six digits. Values above 999999 are used as they are and
        // make a longer number.
        for (int i = 0; i < (6 - charDernNumCC.Length); i++) {
            zeroStrBuild.Append('0');
        }
        zeroStrBuild.Append(newNumCC.ToString());
        // Layout: type, two-digit year, two-digit month, two-digit station, six-digit sequence.
        // For example, type IN, station 3 and last number 41 give "IN" + yy + MM + "03" +
        // "000042". A station above 99 adds digits.
        string newNumPiece = type.ToString() + System.DateTime.Now.ToString("yy") + System.DateTime.Now.ToString("MM") + (numPoste < 10 ? "0" + numPoste : numPoste.ToString()) + zeroStrBuild;
        return newNumPiece;
    }

    /// <summary>
    /// Crée une nouvelle pièce dans la base de données GPCom
    /// </summary>
    /// <param name="numPiece">Numéro de pièce, par exemple CC220700001</param>
    /// <param name="typePiece">Type de la pièce, par exemple commande client, intervention ou facture</param>
    /// <param name="idDepot">Id du dépôt</param>
    /// <param name="idCommercial">Id du commercial dans la base GPCom (défini par l'utilisateur)</param>
    /// <param name="codeClient">Code client issue de la création d'un client dans la base de données GPCom</param>
    /// <param name="origine">Numéro de la pièce d'origine dans le cas d'une intervention créée depuis une commande client</param>
    /// <param name="nomClient">Nom du client dans la base de données</param>
    /// <param name="adresse">Adresse du client</param>
    /// <param name="codepostal">Code postal du client</param>
    /// <param name="ville">Ville du client</param>
    /// <param name="pays">Pays du client</param>
    /// <param name="nomClientLivraison">Nom du client pour la livraison</param>
    /// <param name="adresseLivraison">Adresse de livraison du client</param>
    /// <param name="codepostalLivraison">Code postal de la personne recevant la livraison</param>
    /// <param name="villeLivraison">Ville de la personne recevant la livraison</param>
    /// <param name="paysLivraison">Pays de la personne recevant la livraison</param>
    /// <param name="datePiece">Date de la pièce</param>
    /// <param name="netHt">Net hors taxe</param>
    /// <param name="totTva">Total TVA</param>
    /// <param name="netTTC">Net toutes taxes comprises</param>
    /// <param name="totReglt">Total du réglement</param>
    /// <param name="commentaire">Memo dans GPCom</param>
    /// <param name="dateEcheance">Date d'échéance de l'intervention ou de la commande client (la date de livraison dans le cadre d'une intervention)</param>
    /// <param name="codeJournal">Code du journal en temps normal intitulé JournVente dans la table TParam</param>
    /// <param name="codeComptableClient">Code permettant d'identifier le client dans la table TClient de la base de données GPCom</param>
    /// <param name="marge">Marge de la pièce toutes lignes confondues</param>
    /// <param name="idClientAdresse">Id permettant d'identifier l'adresse du client dans la table TClientAdresse dans la base de données GPCom</param>
    /// <param name="tvaTaux">Taux de la TVA pour la pièce</param>
    /// <param name="idSecteur">Id du secteur, par exemple secteur nord, secteur sud etc</param>
    /// <param name="nivTarif">Niveau de tarif du client dans GPCom</param>
    /// <param name="libelleAffaire">Libelle de l'affaire dans le cadre d'une vente avec un affaireur</param>
    /// <returns>Nombre de lignes créées dans la base de données</returns>
    public int CreerUnePiece(string numPiece, TypePiece typePiece, int idDepot, int idCommercial, int codeClient, string origine, string nomClient, string adresse, string? codepostal, string ville, string pays, string nomClientLivraison, string adresseLivraison, string? codepostalLivraison, string villeLivraison, string paysLivraison, DateTime datePiece, decimal brutHt, decimal netHt, decimal totTva, decimal netTTC, decimal totReglt, string commentaire, DateTime? dateEcheance, DateTime? dateLivraison, string codeJournal, string codeComptableClient, decimal marge, int idClientAdresse, decimal tvaTaux, int idSecteur = 0, int nivTarif = 1, int idCatcompta = 1, string libelleAffaire = "") {
        // Only CC, IN and FA have a full name. Any other TypePiece throws KeyNotFoundException
        // here.
        string typePieceFullName = this._typePieceFullName[typePiece];
        // A missing due date falls back to the document date, and a missing delivery date falls
        // back to the due date.
        DateTime validEcheance = dateEcheance ?? datePiece;

        // Parameters bind by position. The list must follow the VALUES order even though each one
        // has a name.
        int ret = this._database.ExecuteNonQuery(
            "INSERT INTO TPieceVentePied (NumPiece, IdDepot, CodeVendeur, CodeClient, Origine, NomClient, Adresse, Code, Ville, Pays, NomClientLiv, AdresseLiv, CodeLiv, VilleLiv,  PaysLiv, DatePiece, NivTarif, BrutHtE, NetHtE, TotTvaE, NetTTCE, TotRegltE, [Memo], Echeance, DateLiv, CodeJourn, CompteClient, MargeE, IdClientAdresse, TvaTaux1, IdCatCompta1, TypePiece, Type, LibelleAffaire, IdSecteur) VALUES (@NumPiece, @IdDepot, @CodeVendeur, @CodeClient, @Origine, @NomClient, @Adresse, @Code, @Ville, @Pays, @NomClientLiv, @AdresseLiv, @CodeLiv, @VilleLiv, @PaysLiv, @DatePiece, @NivTarif, @BrutHtE, @NetHtE, @TotTvaE, @NetTTCE, @TotRegltE, @Mem, @Echeance, @DateLiv, @CodeJourn, @CompteClient, @MargeE, @IdClientAdresse, @TvaTaux1, @IdCatCompta1, @TypePiece, @Type, @LibelleAffaire, @IdSecteur);", [
                new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 16) { Value = numPiece },
                new OleDbParameter(IdDepotParamStr, OleDbType.Integer) { Value = idDepot },
                new OleDbParameter("@CodeVendeur", OleDbType.Integer) { Value = idCommercial },
                new OleDbParameter(CodeClientParamStr, OleDbType.Integer) { Value = codeClient },
                new OleDbParameter("@Origine", OleDbType.VarChar, 14) { Value = origine },
                new OleDbParameter("@NomClient", OleDbType.VarChar, 100) { Value = nomClient },
                new OleDbParameter("@Adresse", OleDbType.VarChar, 250) { Value = adresse },
                new OleDbParameter("@Code", OleDbType.VarChar, 6) { Value = (object?)codepostal ?? DBNull.Value },
                new OleDbParameter("@Ville", OleDbType.VarChar, 50) { Value = ville },
                new OleDbParameter("@Pays", OleDbType.VarChar, 50) { Value = pays },
                new OleDbParameter("@NomClientLiv", OleDbType.VarChar, 100) { Value = nomClientLivraison },
                new OleDbParameter("@AdresseLiv", OleDbType.VarChar, 250) { Value = adresseLivraison },
                new OleDbParameter("@CodeLiv", OleDbType.VarChar, 6) { Value = (object?)codepostalLivraison ?? DBNull.Value },
                new OleDbParameter("@VilleLiv", OleDbType.VarChar, 50) { Value = villeLivraison },
                new OleDbParameter("@PaysLiv", OleDbType.VarChar, 50) { Value = paysLivraison },
                new OleDbParameter("@DatePiece", OleDbType.DBDate) { Value = datePiece },
                new OleDbParameter("@NivTarif", OleDbType.Integer) { Value = nivTarif },
                new OleDbParameter("@BrutHtE", OleDbType.Double) { Precision = 8, Scale = 2, Value = brutHt },
                new OleDbParameter("@NetHtE", OleDbType.Double) { Precision = 8, Scale = 2, Value = netHt },
                new OleDbParameter("@TotTvaE", OleDbType.Double) { Precision = 8, Scale = 2, Value = totTva },
                new OleDbParameter("@NetTTCE", OleDbType.Double) { Precision = 8, Scale = 2, Value = netTTC },
                new OleDbParameter("@TotRegltE", OleDbType.Double) { Precision = 8, Scale = 2, Value = totReglt },
                new OleDbParameter("@Mem", OleDbType.LongVarChar, 500) { Value = commentaire },
                new OleDbParameter("@Echeance", OleDbType.DBDate) { Value = validEcheance },
                new OleDbParameter("@DateLiv", OleDbType.DBDate) { Value = dateLivraison ?? validEcheance },
                new OleDbParameter("@CodeJourn", OleDbType.VarChar, 8) { Value = codeJournal },
                new OleDbParameter("@CompteClient", OleDbType.VarChar, 18) { Value = codeComptableClient },
                new OleDbParameter("@MargeE", OleDbType.Double) { Precision = 8, Scale = 2, Value = marge },
                new OleDbParameter("@IdClientAdresse", OleDbType.Integer) { Value = idClientAdresse },
                new OleDbParameter("@TvaTaux1", OleDbType.Double) { Precision = 4, Scale = 2, Value = tvaTaux },
                new OleDbParameter("@IdCatCompta1", OleDbType.Integer) { Value = idCatcompta },
                new OleDbParameter("@TypePiece", OleDbType.VarChar, 4) { Value = typePiece.ToString() },
                new OleDbParameter("@Type", OleDbType.VarChar, 25) { Value = typePieceFullName },
                new OleDbParameter("@LibelleAffaire", OleDbType.VarChar, 25) { Value = libelleAffaire },
                new OleDbParameter("@IdSecteur", OleDbType.Integer) { Value = idSecteur }
            ]);
        return ret;
    }

	/// <summary>
	/// Crée une nouvelle commande client dans la base GPCom, la taxe est automatiquement calculée en fonction du HT et du TTC
	/// </summary>
	/// <param name="numPieceCC"></param>
	/// <param name="idCommercial"></param>
	/// <param name="codeClient"></param>
	/// <param name="origine"></param>
	/// <param name="nomClient"></param>
	/// <param name="adresse"></param>
	/// <param name="codepostal"></param>
	/// <param name="ville"></param>
	/// <param name="pays"></param>
	/// <param name="nomClientLivraison"></param>
	/// <param name="adresseLivraison"></param>
	/// <param name="codepostalLivraison"></param>
	/// <param name="villeLivraison"></param>
	/// <param name="paysLivraison"></param>
	/// <param name="datePiece"></param>
	/// <param name="brutHt"></param>
	/// <param name="netHt"></param>
	/// <param name="totTva"></param>
	/// <param name="netTTC"></param>
	/// <param name="totReglt"></param>
	/// <param name="commentaire"></param>
	/// <param name="dateEcheance"></param>
	/// <param name="dateLivraison"></param>
	/// <param name="codeJournal"></param>
	/// <param name="codeComptableClient"></param>
	/// <param name="marge"></param>
	/// <param name="idClientAdresse"></param>
	/// <param name="tvaTaux"></param>
	/// <param name="idSecteur"></param>
	/// <param name="financement">Informations sur le financement d'un client</param>
	/// <returns>Le numéro de pièce CC de la base de données GPCom</returns>
	/// <exception cref="NonQueryRowNotChanged">Si la requête n'a pas touché à la base de données</exception>
	public string CreerCommandeClient(string numPieceCC, int idCommercial, int codeClient, string origine, string nomClient, string adresse, string? codepostal, string ville, string pays, string nomClientLivraison, string adresseLivraison, string? codepostalLivraison, string villeLivraison, string paysLivraison, DateTime datePiece, decimal brutHt, decimal netHt, decimal totTva, decimal netTTC, decimal totReglt, string commentaire, DateTime? dateEcheance, DateTime? dateLivraison, string codeJournal, string codeComptableClient, decimal marge, int idClientAdresse, decimal tvaTaux, int idSecteur, Datas.Financement financement) {
        // The order uses the depot from the parameters, and the VAT category nearest to the given
        // rate.
        int idDepot = _paramRepository.GetIDDepot();
        int returnCreerPieceCC = CreerUnePiece(numPieceCC, TypePiece.CC, idDepot, idCommercial, codeClient, origine, nomClient.ToUpper(), adresse.ToUpper(), codepostal, ville.ToUpper(), pays.ToUpper(), nomClientLivraison.ToUpper(), adresseLivraison.ToUpper(), codepostalLivraison, villeLivraison.ToUpper(), paysLivraison.ToUpper(), datePiece, brutHt, netHt, totTva, netTTC, totReglt, commentaire.ToUpper(), dateEcheance, dateLivraison, codeJournal, codeComptableClient, marge, idClientAdresse, tvaTaux, idSecteur, 1, GetIdCatComptableByTaux(tvaTaux), "");
        // The financing row is written after the header because it also updates SoldePiece on that
        // header.
        int returnCreerFinance = CreerFinancement(numPieceCC, financement, netTTC);
        // The CC counter is raised after both writes. Each of the three must report exactly one
        // row, or NonQueryRowNotChanged is thrown.
        int returnIncrementParam = _paramRepository.IncrementDernNumCC(1);
        if (returnCreerPieceCC != 1 || returnCreerFinance != 1 || returnIncrementParam != 1) {
            throw new NonQueryRowNotChanged("Un élément de la base de données cible n'a pas pu être modifié !");
        }
        return numPieceCC;
    }

	/// <summary>
	/// Crée une intervention client depuis une commande client, fait une archive de la commande client et met des données sensibles de l'intervention
	/// </summary>
	/// <param name="numCommandeClient">Numéro de la commande client</param>
	/// <param name="idTechnicien">Numéro qui va permettre de savoir le technicien qui va faire l'intervention</param>
	/// <param name="idTypeIntervention">Le type d'intervention => pour une pose / une remplacment etc...</param>
	/// <param name="idDepot">L'id du dépot d'origine</param>
	/// <param name="dateBonIntervention">La date du bon d'intervention</param>
	/// <param name="DateEcheance">La date d'échéance de l'intervention</param>
	/// <param name="heurePassage">L'heure utilisée dans GPCom</param>
	/// <param name="creneau">Le créneau utilisé dans GPCom</param>
	/// <param name="nomSociete">Nom de la société, défini par l'utilisateur, permet de definir les tables à affecter</param>
	/// <returns></returns>
	/// <exception cref="CommandeClientInexistanteException"></exception>
	/// <exception cref="QueryResultIsNullException"></exception>
	/// <exception cref="FormatException"></exception>
	/// <exception cref="MdbException"></exception>
	public string CreerInterventionDepuisCommandeClient(string numCommandeClient, int idTechnicien, int idTypeIntervention, int idDepot, DateTime dateBonIntervention, DateTime DateEcheance, string heurePassage, short creneau, string? nomSociete) {
        // Intervention creation runs in a fixed order: read the order's date and its stock-managed
        // articles, copy the header to an "AR" archive, turn the original header into the
        // intervention, add a label line at IdLigne 1, copy the lines shifted by one, move the
        // order's lines and financing onto the archive, then adjust stock and the IN counter. Each
        // step finds rows by the order number that the earlier steps leave in place, so reordering
        // them breaks the lookups.
        if (!CustomerCommandExist(numCommandeClient)) throw new CommandeClientInexistanteException("Commande client " + numCommandeClient + " non existante");
        string numPieceInt = CreerNumPiece(Settings.Default.NumPoste, TypePiece.IN);
        // The archive number is the order number with "AR" in front, for example "AR" + "CC…"
        // gives "ARCC…". The later UPDATEs move lines and financing onto this same string.
        string numPieceIntArchive = "AR" + numCommandeClient;
        string dateCommandeClient = (this._database.ExecuteScalar("SELECT DatePiece FROM TPieceVentePied WHERE NumPiece = @NumPiece", [
                    new OleDbParameter(NumPieceParamStr, OleDbType.LongVarChar, 100) { Value = numCommandeClient.Trim() }
                ])?.ToString()) ?? throw new MdbException("Impossible de récupérer la date de la commande client");
        // The list of stock-managed articles is read here, before the lines are moved onto the
        // archive number further down. After that move, no line carries the order number any more.
        // A code appears once per line that holds it, so stock is adjusted once per line, not per
        // unit of quantity.
        var articlesDeductibles = this._database.ExecuteQuery("SELECT CodeArticle FROM TPieceVenteLigne WHERE NumPiece = @numPieceCC", [new OleDbParameter("@numPieceCC", OleDbType.LongVarChar, 100) { Value = numCommandeClient }])
            .OfType<IDictionary<string, object>>()
            .Where(item => item.ContainsKey(CodeArticleStr))
            .Select(item => {
                var codeArt = item[CodeArticleStr]?.ToString();
                if (codeArt is null) return null as (string codeArt, bool mouvStock)?;
                // MouvStock must parse as a boolean and be true; null, a missing article or an
                // unparsable value all count as not stock-managed.
                return (codeArt, MouvStock: bool.TryParse(this._database.ExecuteScalar("SELECT MouvStock FROM TArticle WHERE CodeArticle = @codeArt", [
                    new OleDbParameter("@codeArt", OleDbType.LongVarChar, 15) { Value = codeArt },
                ])?.ToString(), out bool mouvStock) && mouvStock
                );
            })
            .Where(result => result != null && result.Value.mouvStock) // Filter non-null and mouvStock == true
            .Select(result => result!.Value.codeArt) // Extract the codeArt value, use '!' to assert non-null
            .ToList();

        // Archivage des données sensibles de la commande client
        string queryTPieceVentePied = "INSERT INTO TPieceVentePied(NumPiece,IdTechnicien,IdClientMateriel,IdTypeIntervention,IdTransporteur,IdDepot,CodeVendeur,Origine,CodeClient,Contact,NomClient,Adresse,Code,Ville,Pays,NomClientLiv, AdresseLiv,CodeLiv,VilleLiv,PaysLiv,Mouvemente,TypePiece,Type,DatePiece,NivTarif,BrutHt,BrutHtE,TotRem,TotRemE,NetHt,NetHtE,TotTva,TotTvaE,NetTTC,NetTTCE,TotReglt,TotRegltE,Solde,Edite,Etat,TauxEuro,[Memo],ModeReglt,Echeance,DateLiv,Volume,NbColis,Poids,Masque,TTC,Euro,CodeJourn,CompteClient,MargeF,MargeE,TotUT,HeurePassage,SelConstat,RP,ANouveau,IdTelePro,MtantSoumisF,MtantSoumisE,PxCatalogueF,PxCatalogueE,MoisPaye,AnneePaye,DatePose,IdAssistante,ValTechniqueE,TiersOrigine,LibelleAffaire,IdClientAdresse,IdOrigineAffaire,BlnConfirmee,IdSecteur,Creneau,IdTechnicien2,IdTechnicien3,IdTechnicien4,IdTechnicien5,idCatCompta1,TvaTaux1,TvaMontant1,idCatCompta2,TvaTaux2,TvaMontant2,idCatCompta3,TvaTaux3,TvaMontant3,idCatCompta4,TvaTaux4,TvaMontant4,BlnEncaissable,BlnEncaisse,SoldePiece,PrixPlancher,CodeAssurance) SELECT @newPiece,IdTechnicien,IdClientMateriel,IdTypeIntervention,IdTransporteur,@IdDepot,CodeVendeur, Origine,CodeClient,Contact,NomClient,Adresse,Code,Ville,Pays,NomClientLiv,AdresseLiv,CodeLiv,VilleLiv,PaysLiv,Mouvemente,\"ARCC\",Type,DatePiece,NivTarif,BrutHt,BrutHtE,TotRem,TotRemE,NetHt,NetHtE,TotTva,TotTvaE,NetTTC,NetTTCE,TotReglt,TotRegltE,Solde,False,Etat,TauxEuro,[Memo],ModeReglt,Echeance,DateLiv,Volume,NbColis,Poids,Masque,TTC,Euro,CodeJourn,CompteClient,MargeF,MargeE,TotUT,HeurePassage,SelConstat,RP,ANouveau,IdTelePro,MtantSoumisF,MtantSoumisE,PxCatalogueF,PxCatalogueE,MoisPaye,AnneePaye,DatePose,IdAssistante,ValTechniqueE,TiersOrigine,LibelleAffaire,IdClientAdresse,IdOrigineAffaire,BlnConfirmee,IdSecteur,Creneau,IdTechnicien2,IdTechnicien3,IdTechnicien4,IdTechnicien5,idCatCompta1,TvaTaux1,TvaMontant1,idCatCompta2,TvaTaux2,TvaMontant2,idCatCompta3,TvaTaux3,TvaMontant3,idCatCompta4,TvaTaux4,TvaMontant4,BlnEncaissable,BlnEncaisse,SoldePiece,PrixPlancher,CodeAssurance FROM TPieceVentePied WHERE NumPiece =  @NumPiece";
        // OleDb binds parameters by position, not by name. The three parameters must stay in the
        // order @newPiece, @IdDepot, @NumPiece, as they appear in the INSERT … SELECT.
        int executeNonQueryTPiecePiedVente = this._database.ExecuteNonQuery(queryTPieceVentePied, [
                new OleDbParameter("@newPiece", OleDbType.LongVarChar, 100) { Value = numPieceIntArchive },
                new OleDbParameter(IdDepotParamStr, OleDbType.Integer) { Value = idDepot },
                new OleDbParameter(NumPieceParamStr, OleDbType.LongVarChar, 100) { Value = numCommandeClient },
                ]);
        if (executeNonQueryTPiecePiedVente < 1) {
            throw new MdbException("Impossible d'archiver la commande client");
        }

        // La pièce est travestie en intervention !!!
        int executeNonQueryTPiecePiedVenteModif = this._database.ExecuteNonQuery("UPDATE TPieceVentePied SET NumPiece = @NumPiece, IdTechnicien = @IdTechnicien, IdTypeIntervention = @IdTypeIntervention, IdDepot = @IdDepot, Origine = @Origine, TypePiece = 'IN', Type = 'Intervention', DatePiece = @DatePiece, Echeance = @Echeance, HeurePassage = @HeurePassage, Creneau = @Creneau WHERE NumPiece = @NumPieceOrigine",
        [
            new OleDbParameter(NumPieceParamStr, OleDbType.LongVarChar, 100) { Value = numPieceInt },
            new OleDbParameter("@IdTechnicien", OleDbType.Integer) { Value = idTechnicien },
            new OleDbParameter("@IdTypeIntervention", OleDbType.Integer) { Value = idTypeIntervention },
            new OleDbParameter(IdDepotParamStr, OleDbType.Integer) { Value = idDepot },
            new OleDbParameter("@Origine", OleDbType.LongVarChar, 100) { Value = numCommandeClient },
            new OleDbParameter("@DatePiece", OleDbType.DBDate) { Value = dateBonIntervention },
            new OleDbParameter("@Echeance", OleDbType.DBDate) { Value = DateEcheance },
            new OleDbParameter("@HeurePassage", OleDbType.LongVarChar, 5) { Value = heurePassage is null ? "" : heurePassage },
            new OleDbParameter("@Creneau", OleDbType.SmallInt) { Value = creneau },
            new OleDbParameter("@NumPieceOrigine", OleDbType.LongVarChar, 100) { Value = numCommandeClient }
        ]);
        if (executeNonQueryTPiecePiedVenteModif < 1) {
            throw new MdbException("Impossible de créer la facture de la commande client");
        }

        // On met les lignes avec un type de pièce "Libellé"
        int executeNonQueryLigne1 = this._database.ExecuteNonQuery("INSERT INTO TPieceVenteLigne (IdLigne, NumPiece, Libelle) VALUES(1, @NumPiece, @dateInt)", [
            new OleDbParameter(NumPieceParamStr, OleDbType.LongVarChar, 100) { Value = numPieceInt },
            new OleDbParameter("@dateInt", OleDbType.VarChar, 200) { Value = string.Join(' ', "Commande client :", numCommandeClient, "du", dateCommandeClient) }
        ]);

        // On récupère les lignes de la commande client pour les dupliquer dans la pièce fille
        string ligneRetTPieceVenteLigne = "IdLigne,NumPiece,IdDepot,Type,Trace,TraceComp,CodeArticle,CodeBarre,Quant,Libelle,PUnit,PUnitE,BrutHt,BrutHtE,TRem,RemLigne,RemLigneE,LigneHt,LigneHtE,CatComptable,TauxTva,TvaLigne,TvaLigneE,LigneTTC,LigneTTCE,Poids,Volume,S,ST,CC,CF,Taille,Coloris,UniteAchat,UniteVente,TypeGestion,Paquetage,DateLiv,ValStockUnit,ValStockUnitE,MargeF,MargeE,PrixPlancher,UT,CompoConsi,MouvStock,PxCatalogueUnitF,PxCatalogueUnitE,PxCatalogueF,PxCatalogueE,LibelleRemise,ValTechniqueE,CodeAffaire";
        // A company name found in _exceptionStructureTable replaces the default column list, for
        // databases whose TPieceVenteLigne has a different set of columns. The name is matched in
        // lower case, and an empty or blank name keeps the default list.
        if (nomSociete != null && nomSociete.Trim() != "" && _exceptionStructureTable.TryGetValue(nomSociete.ToLower(), out var tableOverride) && tableOverride != null && tableOverride.TryGetValue("TPieceVenteLigne", out var desiredColumns) && desiredColumns != null) {
            ligneRetTPieceVenteLigne = string.Join(",", desiredColumns);
        }
        // The column list is rewritten into the SELECT list by plain substring replacement.
        // IdLigne becomes IdLigne+1, NumPiece becomes the new number, and IdDepot becomes the
        // chosen depot. A new column whose name contains one of these three words would also be
        // rewritten.
        string ligneRetTPieceVenteLigneIntegré = ligneRetTPieceVenteLigne.Replace(IdLigneStr, "IdLigne+1").Replace(NumPieceStr, "@numPieceInt").Replace(IdDepotStr, IdDepotParamStr);
        string queryLigneTPieceVenteLigne = "INSERT INTO TPieceVenteLigne(" + ligneRetTPieceVenteLigne + ") SELECT " + ligneRetTPieceVenteLigneIntegré + " FROM TPieceVenteLigne WHERE NumPiece = @ccNumPiece ORDER BY IdLigne";
        int executeNonQueryQueryLigneTPieceVenteLigne = this._database.ExecuteNonQuery(queryLigneTPieceVenteLigne, [
            new OleDbParameter("@numPieceInt", OleDbType.LongVarChar, 100) { Value = numPieceInt },
            new OleDbParameter(IdDepotParamStr, OleDbType.Integer) { Value = idDepot },
            new OleDbParameter("@ccNumPiece", OleDbType.LongVarChar, 100) { Value = numCommandeClient },
        ]);
        // Both the label line and at least one copied line must exist. An order with no lines
        // stops here.
        if (executeNonQueryLigne1 < 1 || executeNonQueryQueryLigneTPieceVenteLigne < 1) {
            throw new MdbException("Impossible de continuer la création de la facture pour la commande client");
        }

        // Re-assignation des lignes de la commande client à la pièce archivée
        int executeNonQueryLignesArchivees = this._database.ExecuteNonQuery("UPDATE TPieceVenteLigne SET NumPiece = @arccNumPiece WHERE NumPiece = @ccNumPiece", [
            new OleDbParameter("@arccNumPiece", OleDbType.LongVarChar, 100) { Value = numPieceIntArchive },
            new OleDbParameter("@ccNumPiece", OleDbType.LongVarChar, 100) { Value = numCommandeClient }
        ]);

        // Finally archive the financement to be done
        int updateFinanceReturn = this._database.ExecuteNonQuery("UPDATE TPieceFinancement SET NumPiece = @arcc, DatePose = @datePose, idPoseur = @poseur WHERE NumPiece = @cc", [
            new OleDbParameter("@arcc", OleDbType.LongVarChar, 100) { Value = numPieceIntArchive },
            new OleDbParameter("@datePose", OleDbType.DBDate) { Value = dateBonIntervention },
            new OleDbParameter("@poseur", OleDbType.Integer) { Value = idTechnicien },
            new OleDbParameter("@cc", OleDbType.LongVarChar, 100) { Value = numCommandeClient }
        ]);

        if (executeNonQueryLignesArchivees < 1 || updateFinanceReturn < 1) {
            throw new MdbException("Impossible de mettre à jour les informations de création d'une facture");
        }
        // Les articles de la commande client qui font partie des stocks sont ré-incrémentés dans le stock théorique et décrémentés des commandes clients d'une unité
        articlesDeductibles.ForEach(o => {
            IncrementeStockTheorique(o);
            DecrementeCdeClient(o);
        });
        // The IN counter is raised last, so any failure above leaves it unchanged.
        int executeNonQueryIncrementParam = _paramRepository.IncrementDernNumIN(1);
        if (executeNonQueryIncrementParam < 1) throw new MdbException("Impossible de mettre à jour les informations de création d'une facture");
        return numPieceInt;
    }

    /// <summary>
    /// Crée une facture depuis un numéro d'IN d'une intervention client
    /// </summary>
    /// <param name="numInterventionPiece">Le numéro de pièce d'une intervention</param>
    /// <param name="nomSociete">Le nom de la société</param>
    /// <returns></returns>
    public string? CreerFactureDepuisIntervention(string numInterventionPiece, string? nomSociete) {
        // An invoice is built the same way as an intervention. The IN header is archived as "AR" +
        // the IN number, then renamed to the FA number. The label goes on line 1, and the lines
        // are copied from 2 in IdLigne order. Stock is adjusted per copied line, and finally the
        // IN lines move to the archive.
        if (!InterventionExist(numInterventionPiece)) throw new InterventionInexistanteException("Intervention " + numInterventionPiece + " non existante");
        string numPieceFa = CreerNumPiece(Settings.Default.NumPoste, TypePiece.FA);

        var customerInfos = this._pieceVentePiedRepository.GetCodeClientAndNomClientByNumPiece(numInterventionPiece) ?? throw new NoLinesResultException("Aucune pièce numéro: " + numInterventionPiece);
        if (!int.TryParse(customerInfos["CodeClient"]?.ToString(), out int idClient)) throw new FormatException("Impossible de convertir le code client de l'intervention");
        if (!ClientExist(idClient)) throw new ClientNonExistantGpcomException("Le client " + idClient + " n'existe pas");
        var customerName = customerInfos["NomClient"].ToString() ?? throw new ClientNonExistantGpcomException();

        var optionsInsert = new OleDbParameter[] {
            new("@numFacture", OleDbType.LongVarChar, 100) { Value = numPieceFa },
            new("@Origine", OleDbType.LongVarChar, 201) { Value = numInterventionPiece},
            new(NumPieceParamStr, OleDbType.VarChar, 100) { Value = numInterventionPiece}
		};
        var optionsUpdate = new OleDbParameter[] {
            new(NumPieceParamStr, OleDbType.VarChar, 100) { Value = numInterventionPiece}
		};
        // Both placeholders in the archive query are named @NumPiece. OleDb binds by position, so
        // the value is supplied twice, once for 'AR' & @NumPiece and once for the WHERE clause.
        var parametersFactureLinesInsert = new OleDbParameter[] {
            new(NumPieceParamStr, OleDbType.LongVarChar, 100) { Value = numInterventionPiece},
            new(NumPieceParamStr, OleDbType.LongVarChar, 100) { Value = numInterventionPiece}
		};

        // On récupère la date de l'intervention
		if (!DateTime.TryParse(_database.ExecuteScalar("SELECT DatePiece FROM TPieceVentePied WHERE NumPiece = @NumPiece", [
            new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 100) { Value = numInterventionPiece }
        ])?.ToString(), out DateTime interventionDate)) throw new FormatException("Impossible de convertir la DatePiece de la facture");

		// Line de texte avant les vraies lignes
		var FactureTextLine = new OleDbParameter[] {
            new("@numFacture", OleDbType.VarChar, 100) { Value = numPieceFa },
            new("@interventionDate", OleDbType.VarChar, 200) { Value = string.Join(' ', InterventionStr, numInterventionPiece, "du", interventionDate.ToString("dd/MM/yy")) }
        };

        // OK let's roll the query
        int executeNonQueryTPieceVentePied = this._database.ExecuteNonQuery("INSERT INTO TPieceVentePied(NumPiece,IdTechnicien,IdClientMateriel,IdTypeIntervention,IdTransporteur,IdDepot,CodeVendeur,Origine,CodeClient,Contact,NomClient,Adresse,Code,Ville,Pays,NomClientLiv, AdresseLiv,CodeLiv,VilleLiv,PaysLiv,Mouvemente,TypePiece,Type,DatePiece,NivTarif,BrutHt,BrutHtE,TotRem,TotRemE,NetHt,NetHtE,TotTva,TotTvaE,NetTTC,NetTTCE,TotReglt,TotRegltE,Solde,Edite,Etat,TauxEuro,[Memo],ModeReglt,Echeance,DateLiv,Volume,NbColis,Poids,Masque,TTC,Euro,CodeJourn,CompteClient,MargeF,MargeE,TotUT,HeurePassage,SelConstat,RP,ANouveau,IdTelePro,MtantSoumisF,MtantSoumisE,PxCatalogueF,PxCatalogueE,MoisPaye,AnneePaye,DatePose,IdAssistante,ValTechniqueE,TiersOrigine,LibelleAffaire,IdClientAdresse,IdOrigineAffaire,BlnConfirmee,IdSecteur,Creneau,IdTechnicien2,IdTechnicien3,IdTechnicien4,IdTechnicien5,idCatCompta1,TvaTaux1,TvaMontant1,idCatCompta2,TvaTaux2,TvaMontant2,idCatCompta3,TvaTaux3,TvaMontant3,idCatCompta4,TvaTaux4,TvaMontant4,BlnEncaissable,BlnEncaisse,SoldePiece,PrixPlancher,CodeAssurance) SELECT 'AR' & @NumPiece,IdTechnicien,IdClientMateriel,IdTypeIntervention,IdTransporteur,IdDepot,CodeVendeur, Origine,CodeClient,Contact,NomClient,Adresse,Code,Ville,Pays,NomClientLiv,AdresseLiv,CodeLiv,VilleLiv,PaysLiv,Mouvemente,\"ARIN\",Type,DatePiece,NivTarif,BrutHt,BrutHtE,TotRem,TotRemE,NetHt,NetHtE,TotTva,TotTvaE,NetTTC,NetTTCE,TotReglt,TotRegltE,Solde,False,Etat,TauxEuro,[Memo],ModeReglt,Echeance,DateLiv,Volume,NbColis,Poids,Masque,TTC,Euro,CodeJourn,CompteClient,MargeF,MargeE,TotUT,HeurePassage,SelConstat,RP,ANouveau,IdTelePro,MtantSoumisF,MtantSoumisE,PxCatalogueF,PxCatalogueE,MoisPaye,AnneePaye,DatePose,IdAssistante,ValTechniqueE,TiersOrigine,LibelleAffaire,IdClientAdresse,IdOrigineAffaire,BlnConfirmee,IdSecteur,Creneau,IdTechnicien2,IdTechnicien3,IdTechnicien4,IdTechnicien5,idCatCompta1,TvaTaux1,TvaMontant1,idCatCompta2,TvaTaux2,TvaMontant2,idCatCompta3,TvaTaux3,TvaMontant3,idCatCompta4,TvaTaux4,TvaMontant4,BlnEncaissable,BlnEncaisse,SoldePiece,PrixPlancher,CodeAssurance FROM TPieceVentePied WHERE NumPiece =  @NumPiece", parametersFactureLinesInsert);
		// Positional binding: optionsInsert must stay in the order @numFacture, @Origine,
		// @NumPiece. TiersOrigine is an int taken from the database and appended as text.
		int executeNonQueryFactureTPieceVentePied = this._database.ExecuteNonQuery("UPDATE TPieceVentePied SET NumPiece = @numFacture, TypePiece = 'FA', Type = 'Facture', Origine = @Origine, TiersOrigine = " + idClient.ToString() + " WHERE NumPiece = @NumPiece", optionsInsert);
		this._database.ExecuteNonQuery(
			"INSERT INTO TPieceVenteLigne(IdLigne,NumPiece,Libelle) VALUES(1,@numFacture,@interventionDate)", FactureTextLine);

		int executeNonUpdateNumFA = _paramRepository.IncrementDernNumFA(1);
		var filterArticle = this._database.ExecuteQuery("SELECT * FROM TPieceVenteLigne WHERE NumPiece = @NumPiece", [
			new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 100) { Value = numInterventionPiece }
        ]);
		int articleLineCount = filterArticle.Count;
		// Copied lines are renumbered consecutively from 2. For example, source IdLigne values 1,
		// 4 and 7 become 2, 3 and 4, because 1 holds the label.
		int arId = 2;
		int insertedLinesCount = 0;
		// Si on a bien des articles
		if (articleLineCount > 0) {
			// On les range par ID de ligne
			var articles = filterArticle.Select(dict => {
				int id = TextUtil.ParseNullableInt(dict[IdLigneStr]) ?? throw new FormatException();
				return new {
					Dict = dict,
					Value = id
				};
			}).OrderBy(item => item.Value)
			  .Select(item => item.Dict)
			  .ToList();

			IDictionary<string, object>? remarqueLigne = null;

			string ligneRetTPieceVenteLigne = "IdLigne,NumPiece,IdDepot,Type,Trace,TraceComp,CodeArticle,CodeBarre,Quant,Libelle,PUnit,PUnitE,BrutHt,BrutHtE,TRem,RemLigne,RemLigneE,LigneHt,LigneHtE,CatComptable,TauxTva,TvaLigne,TvaLigneE,LigneTTC,LigneTTCE,Poids,Volume,S,ST,CC,CF,Taille,Coloris,UniteAchat,UniteVente,TypeGestion,Paquetage,DateLiv,ValStockUnit,ValStockUnitE,MargeF,MargeE,PrixPlancher,UT,CompoConsi,MouvStock,PxCatalogueUnitF,PxCatalogueUnitE,PxCatalogueF,PxCatalogueE,LibelleRemise,ValTechniqueE,CodeAffaire";
			if (nomSociete != null && nomSociete.Trim() != "" && _exceptionStructureTable.TryGetValue(nomSociete.ToLower(), out var tableOverride) && tableOverride != null && tableOverride.TryGetValue("TPieceVenteLigne", out var desiredColumns) && desiredColumns != null) {
				ligneRetTPieceVenteLigne = string.Join(",", desiredColumns);
			}
			// Here only IdLigne and NumPiece are replaced. IdDepot is copied from the source line,
			// unlike the intervention copy, which forces the depot.
			string ligneRetTPieceVenteLigneIntegré = ligneRetTPieceVenteLigne.Replace(IdLigneStr, "@NewIdLigne").Replace(NumPieceStr, "@NumFacture");
			string queryLigneTPieceVenteLigne = "INSERT INTO TPieceVenteLigne(" + ligneRetTPieceVenteLigne + ") SELECT " + ligneRetTPieceVenteLigneIntegré + " FROM TPieceVenteLigne WHERE NumPiece = @NumPiece AND IdLigne = @IdLigne";


			// The source rows are read before any line is moved to the archive. Each INSERT …
			// SELECT copies one source line, selected by the intervention number and its old
			// IdLigne.
			foreach (Dictionary<string, object> article in articles) {
				if (!int.TryParse(article[IdLigneStr]?.ToString(), out int idLigne)) throw new FormatException();

				insertedLinesCount += this._database.ExecuteNonQuery(
					queryLigneTPieceVenteLigne, [
						new OleDbParameter("@NewIdLigne", OleDbType.Integer) { Value = arId },
						new OleDbParameter("@NumFacture", OleDbType.VarChar, 100) { Value = numPieceFa },
						new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 100) { Value = numInterventionPiece },
						new OleDbParameter("@IdLigne", OleDbType.Integer) { Value = idLigne }
                    ]);

				// On met à jour le stock GPCom
				string? codeArticle = article[CodeArticleStr]?.ToString();
                // A line without a readable depot uses depot 0. The per-depot update then usually
                // matches no row, so no stock movement is written, but the global Stock and
                // StockTheo decrements below still run.
                if (!int.TryParse(article[IdDepotStr]?.ToString(), out int idDepot)) {
                    Logger.Warn("Impossible de trouver l'id du dépot pour la ligne {0} de l'intervention {1}", idLigne, numInterventionPiece);
                    idDepot = 0;
                }
                if (codeArticle != null && codeArticle != "" && this.ArticleExist(codeArticle)) {
					IList<IDictionary<string, object>> deets = this._database.ExecuteQuery("SELECT TOP 1 * FROM TArticle WHERE CodeArticle = @codeArticle", [
						new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 20) { Value = codeArticle }
                    ]);
					// When several lines are installed material (MatPrest and Matiere both true),
					// the last one wins. Only one TClientMateriel row is created per invoice.
					if (deets.Count > 0 && bool.TryParse(deets[0]["MatPrest"]?.ToString(), out bool MatPrestExist) && bool.TryParse(deets[0]["Matiere"]?.ToString(), out bool IsMatiere) && MatPrestExist && IsMatiere) {
						remarqueLigne = deets[0];
					}
					// On fait que décrémenter les articles qui font parti des stocks
					if (deets.Count > 0 && bool.TryParse(deets[0]["MouvStock"]?.ToString(), out bool mouvStock) && mouvStock) {
						// The depot quantity is read before and after the decrement, so the
						// movement records the before and after values. For example, 5 before
						// gives QuantMvt -1 and 4 after.
						int quantStockOld = GetQuantStockDepot(idDepot, codeArticle);
						// One unit is removed per line whatever the line's Quant is. The movement
						// is written only if the depot row existed and was updated.
						if (DecrementeQuantStockDepot(idDepot, codeArticle, 1) > 0) {
							// On crée un mouvement stock correspondant à ce mouvement
							if (!decimal.TryParse(deets[0]["ValStockUnitE"]?.ToString(), out decimal valStockUnitEuro)) {
								Logger.Info("Impossible de convertir la valeur unitaire du stock en euro pour l'artice {0}", codeArticle);
								valStockUnitEuro = 0;
							}
							int QuantMvt = GetQuantStockDepot(idDepot, codeArticle);
							// The movement's value is the article's unit stock value negated. For
							// example, 120.50 is recorded as -120.50, and an unparsable value is
							// recorded as 0.
							if (!CreerMouvementStock(idDepot, idClient, "FA", DateTime.Now, customerName, numPieceFa, codeArticle, quantStockOld, -1, QuantMvt, valStockUnitEuro * -1, DateTime.Now, nomSociete)) {
								Logger.Info("Impossible de créer un mouvement stock");
							}
						}
						// Stock and StockTheo on TArticle drop by one even when no depot row
						// matched. A failure is logged, not thrown, so the invoice still
						// completes.
						if (DecrementeStock(codeArticle) < 1) {
							Logger.Info("Impossible de décrémenter le stock de l'article suivant : {0}", codeArticle);
						}
						if (DecrementeStockTheorique(codeArticle) < 1) {
							Logger.Info("Impossible de décrémenter le stock théorique de l'article suivant : {0}", codeArticle);
						}
					}
				}
				arId++;
			}
			if (remarqueLigne != null) {
				int IdFamille = 0;
				string CodeArticle = "";
				string DesignationArticle = "";

				if (remarqueLigne.ContainsKey("IdFamille")) {
					IdFamille = int.TryParse(remarqueLigne["IdFamille"]?.ToString(), out int value) ? value : 0;
				}

				if (remarqueLigne.ContainsKey(CodeArticleStr)) {
					CodeArticle = remarqueLigne[CodeArticleStr]?.ToString() ?? "";
				}

				if (remarqueLigne.ContainsKey("Designation")) {
					DesignationArticle = remarqueLigne["Designation"]?.ToString() ?? "";
				}

				IList<IDictionary<string, object>> deetsMateriel = this._database.ExecuteQuery("SELECT LibelFamille,Param1,Param2,Param3,Param4,Param5,Param6,Param7,Val1,Val2,Val3,Val4,Val5,Val6,Val7 FROM TFamille WHERE IdFamille = @idFamille", [
					new OleDbParameter("@idFamille", OleDbType.Integer) { Value = IdFamille }
				]);
				string LibelleContrat = "";
				// Both arrays hold seven entries, matching Param1..Param7 and Val1..Val7. If the
				// family is not found, entries stay null and are passed on as such.
				string[] Params = new string[7];
				string[] Vals = new string[7];
				if (deetsMateriel.Count > 0) {
					if (deetsMateriel[0].ContainsKey("LibelFamille")) {
						LibelleContrat = deetsMateriel[0]["LibelFamille"]?.ToString() ?? "";
					}
					for (int i = 0; i < Params.Length; i++) {
						string paramValue = ""; // Default value

						if (deetsMateriel[0].ContainsKey("Param" + (i + 1).ToString())) {
							paramValue = deetsMateriel[0]["Param" + (i + 1).ToString()].ToString() ?? "";
						}

						Params[i] = paramValue;
					}
					for (int i = 0; i < Vals.Length; i++) {
						string valueValue = ""; // Default value

						if (deetsMateriel[0].ContainsKey("Val" + (i + 1).ToString())) {
							valueValue = deetsMateriel[0]["Val" + (i + 1).ToString()].ToString() ?? "";
						}

						Vals[i] = valueValue; // Assign the retrieved or default value
					}
				}

				// The contract and the manufacturer are fixed to id 2, with the literal label
				// "FABRIQUANT".
				string? FabricateurMarque = this._database.ExecuteScalar("SELECT Intitule FROM TContrat WHERE IdContrat = 2")?.ToString();

				if (!CreerClientMateriel(2, 2, "FABRIQUANT", IdFamille, LibelleContrat ?? "", FabricateurMarque ?? "", idClient, CodeArticle ?? "", DesignationArticle ?? "", DateTime.Now, DateTime.Now, Params[0], Params[1], Params[2], Params[3], Params[4], Params[5], Params[6], Vals[0], Vals[1], Vals[2], Vals[3], Vals[4], Vals[5], Vals[6])) {
					Logger.Warn("Impossible d'insérer le matériel pour le client en cours");
				}

			} else {
				Logger.Warn("Impossible de trouver l'article correspondant au matériel installé de l'intervention");
			}
		}
		// The IN lines move to the archive only after every copy, because the loop copies them by
		// the IN number.
		int execureUpdateLigneIntToFaOrigine = _database.ExecuteNonQuery("UPDATE TPieceVenteLigne SET NumPiece = 'AR' & @NumPiece WHERE NumPiece = @NumPiece", optionsUpdate);
		// All writes must have succeeded: both header statements exactly one row, at least one
		// line moved and one copied, and the FA counter raised. An intervention with no lines
		// therefore always throws here.
		if (executeNonQueryFactureTPieceVentePied != 1 || executeNonQueryTPieceVentePied != 1 || execureUpdateLigneIntToFaOrigine < 1 || executeNonUpdateNumFA != 1 || insertedLinesCount < 1) {
			throw new NonQueryRowNotChanged();
		}

		return numPieceFa;
	}

	/// <summary>
	/// Crée une nouvelle ligne dans la base de données GPCom, il faut qu'une ligne de pièce soit toujours accompagnée d'une ligne libellée dans la même pièce sinon LUZIS n'y arrive pas
	/// </summary>
	/// <param name="idLigne"></param>
	/// <param name="numPiece"></param>
	/// <param name="type"></param>
	/// <param name="codeArticle"></param>
	/// <param name="quantite"></param>
	/// <param name="libelle"></param>
	/// <param name="prixUnitaire"></param>
	/// <param name="brutHT"></param>
	/// <param name="ligneHT"></param>
	/// <param name="idCatComptable"></param>
	/// <param name="tauxTVA"></param>
	/// <param name="tvaLigne"></param>
	/// <param name="ligneTTC"></param>
	/// <param name="marge"></param>
	/// <param name="valStockUnit"></param>
	/// <param name="uniteAchat"></param>
	/// <param name="uniteVente"></param>
	/// <returns></returns>
	public int CreerUneLigne(int idLigne, string numPiece, string type, string codeArticle, int quantite, string libelle, decimal prixUnitaire, decimal brutHT, decimal ligneHT, int idCatComptable, decimal tauxTVA, decimal tvaLigne, decimal ligneTTC, decimal marge, decimal valStockUnit, int uniteAchat, int uniteVente) {
        string query = "INSERT INTO TPieceVenteLigne(IdLigne, NumPiece, IdDepot, Type, CodeArticle, Quant, Libelle, PUnitE, BrutHtE, LigneHtE, CatComptable, TauxTva, TVALigneE, LigneTTCE, MargeE, ValStockUnitE, UniteAchat, UniteVente)  values(@IdLigne, @NumPiece, @IdDepot, @Type, @CodeArticle, @Quant, @Libelle, @PUnitE, @BrutHtE, @LigneHtE, @CatComptable, @TauxTva, @TVALigneE, @LigneTTCE, @MargeE, @ValStockUnitE, @UniteAchat, @UniteVente)";
        int idDepot = _paramRepository.GetIDDepot();
        IList<IDbDataParameter> param = [
            new OleDbParameter("@IdLigne", OleDbType.Integer) { Value = idLigne },
            new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 100) { Value = numPiece },
            new OleDbParameter(IdDepotParamStr, OleDbType.Integer) { Value = idDepot },
            new OleDbParameter("@Type", OleDbType.VarChar, 5) { Value = type },
            new OleDbParameter(CodeArticleParamUpperStr, OleDbType.VarChar, 14) { Value = codeArticle },
            new OleDbParameter("@Quant", OleDbType.Integer) { Value = quantite },
            new OleDbParameter("@Libelle", OleDbType.LongVarChar, 200) { Value = libelle },
            new OleDbParameter("@PUnitE", OleDbType.Double) { Precision = 8, Scale = 2, Value = prixUnitaire },
            new OleDbParameter("@BrutHtE", OleDbType.Double) { Precision = 8, Scale = 2, Value = brutHT },
            new OleDbParameter("@LigneHtE", OleDbType.Double) { Precision = 8, Scale = 2, Value = ligneHT },
            new OleDbParameter("@CatComptable", OleDbType.Integer) { Value = idCatComptable },
            new OleDbParameter("@TauxTva", OleDbType.Double) { Precision = 8, Scale = 2, Value = tauxTVA },
            new OleDbParameter("@TVALigneE", OleDbType.Double) { Precision = 8, Scale = 2, Value = tvaLigne },
            new OleDbParameter("@LigneTTCE", OleDbType.Double) { Precision = 8, Scale = 2, Value = ligneTTC },
            new OleDbParameter("@MargeE", OleDbType.Double) { Precision = 8, Scale = 2, Value = marge },
            new OleDbParameter("@ValStockUnitE", OleDbType.Double) { Precision = 8, Scale = 2, Value = valStockUnit },
            new OleDbParameter("@UniteAchat", OleDbType.Integer) { Value = uniteAchat },
            new OleDbParameter("@UniteVente", OleDbType.Integer) { Value = uniteVente }
        ];
        int ret = this._database.ExecuteNonQuery(query, param);
        return ret;
    }

    /// <summary>
    /// Crée un financement dans la base de données GPCom
    /// </summary>
    /// <param name="NumPiece">Numéro de pièce, par exemple CC220700001</param>
    /// <param name="financement">Informations du financement du client</param>
    /// <param name="NetTTCE">Net TTC permet de calculer le reste à payer</param>
    /// <returns>Nombre de lignes créées dans la base de données</returns>
    private int CreerFinancement(string NumPiece, Datas.Financement financement, decimal NetTTCE) {
        int ret = 0;

        // The balance is the net including tax less any deposit. For example, 1200.00 with a
        // 200.00 deposit leaves 1000.00. Without financing, the balance is the whole net amount.
        decimal SoldeePiece = NetTTCE;
        if (financement != null) {
            decimal acompte = InputUtil.TryParse(financement.Acompte);
            decimal mensualite = InputUtil.TryParse(financement.Mensualite);
            IList<IDbDataParameter> paramsFinancementGPCOM = new List<IDbDataParameter> { 
                new OleDbParameter("@IdTypeEtat", OleDbType.Integer) { Value = GetTypeEtatDefaut() },
                new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 50) { Value = NumPiece },
                new OleDbParameter("@FinancePar", OleDbType.VarChar, 50) { Value = financement.NomBanque ?? ""},
                new OleDbParameter("@MontantFin", OleDbType.Double) { Precision = 8, Scale = 2, Value = InputUtil.TryParse(financement.Credit) },
                new OleDbParameter("@Duree", OleDbType.VarChar, 15) { Value = financement.NombreMois ?? "" },
                new OleDbParameter("@Note", OleDbType.LongVarChar, 200) { Value = (mensualite > decimal.Zero ? mensualite + "/MOIS" : "") },
                new OleDbParameter("@Report", OleDbType.VarChar, 3) { Value = InputUtil.StrReplacement(financement.Report, "") },
                new OleDbParameter("@Acompte", OleDbType.Double) { Precision = 8, Scale = 2, Value = acompte },
                new OleDbParameter("@AcompteRecu", OleDbType.Boolean) { Value = false }
            };
            ret = this._database.ExecuteNonQuery("INSERT INTO TPieceFinancement(IdTypeEtat, NumPiece, Financement, FinancePar, MontantFin, Duree, [Note], Report, Acompte, AcompteRecu) VALUES(@IdTypeEtat, @NumPiece, True, @FinancePar, @MontantFin, @Duree, @Note, @Report, @Acompte, @AcompteRecu)", paramsFinancementGPCOM);
            SoldeePiece -= acompte;
        }
        else {
            IList<IDbDataParameter> paramsFinancement = new List<IDbDataParameter>
            {
                new OleDbParameter("@IdTypeEtat", OleDbType.Integer) { Value = GetTypeEtatDefaut() },
                new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 50) { Value = NumPiece }
            };
            // Even without financing, a default-state row is created, because later steps move the
            // financing row along with the document.
            ret = this._database.ExecuteNonQuery("INSERT INTO TPieceFinancement(IdTypeEtat, NumPiece) VALUES(@IdTypeEtat, @NumPiece)", paramsFinancement);
        }
        // This UPDATE returns nothing to the caller. Only the financing insert decides the
        // method's result.
        this._database.ExecuteNonQuery("UPDATE TPieceVentePied SET SoldePiece = @soldePiece WHERE NumPiece = @NumPiece", [
            new OleDbParameter("@soldePiece", OleDbType.Decimal) { Value = SoldeePiece, Scale = 8, Precision = 2},
            new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 50) { Value = NumPiece }
        ]);
        return ret;
    }

    /// <summary>
    /// Crée un mouvement de stock dans la base de données GPCom
    /// </summary>
    /// <param name="idDepot">Id du dépôt</param>
    /// <param name="idTier">Id du client</param>
    /// <param name="codeMvt">Code d'un movement, par exemple CC pour une commande client</param>
    /// <param name="dateMvt">Date du mouvement</param>
    /// <param name="nomTier">Nom du Tier dans GPCom</param>
    /// <param name="numPiece">Numéro de pièce, par exemple CC220700001</param>
    /// <param name="codeArticle">Code de l'article</param>
    /// <param name="stockAvMvt">Stock avant le mouvement</param>
    /// <param name="quantMvt">Mouvement effectué</param>
    /// <param name="stockApresMvt">Stock après le mouvement</param>
    /// <param name="valeurMvtEuro">Valeur du mouvement en euro</param>
    /// <param name="dateSaisie">Date de saisie du mouvement de stock</param>
    /// <param name="nomSociete">Nom de la société, défini par l'utilisateur, permet de definir les tables à affecter</param>
    /// <param name="depotOrigine">Dépot d'origine relatif à un dépot de destination, par exemple pour un transfert de stock</param>
    /// <returns>TRUE si la ligne a bien été crée en base de données</returns>
    public bool CreerMouvementStock(int idDepot, int idTier, string codeMvt, DateTime dateMvt, string nomTier, string numPiece, string codeArticle, decimal stockAvMvt, decimal quantMvt, decimal stockApresMvt, decimal valeurMvtEuro, DateTime? dateSaisie, string? nomSociete, string depotOrigine = "") {
        // The default column list includes DateSaisie. An override list without it leaves
        // DateSaisie out of the insert, together with its parameter.
        string ligneMouv = "IdDepot,IdTiers,CodeMvt,DateMvt,NomTiers,NumPiece,CodeArticle,StockAvMvt,QuantMvt,StockApresMvt,ValeurMvtEuro,DepotOrigine,DateSaisie";
        if (nomSociete != null && nomSociete.Trim() != "" && _exceptionStructureTable.TryGetValue(nomSociete.ToLower(), out var tableOverride) && tableOverride != null && tableOverride.TryGetValue("TMouvStock", out var desiredColumns) && desiredColumns != null) {
            ligneMouv = string.Join(",", desiredColumns);
        }
        // Column names become parameter names by substring replacement, so the VALUES list keeps
        // the column order. This works because OleDb binds in the order of parameterArticle, which
        // must match the default column order.
        string ligneMouvIntegré = ligneMouv.Replace(IdDepotStr, IdDepotParamStr).Replace("IdTiers", "@IdTiers").Replace("CodeMvt", "@CodeMvt").Replace("DateMvt", "@DateMvt").Replace("NomTiers", "@NomTiers").Replace(NumPieceStr, NumPieceParamStr).Replace(CodeArticleStr, CodeArticleParamUpperStr).Replace("StockAvMvt", "@StockAvMvt").Replace("QuantMvt", "@QuantMvt").Replace("StockApresMvt", "@StockApresMvt").Replace("ValeurMvtEuro", "@ValeurMvtEuro").Replace("DepotOrigine", "@DepotOrigine");

        List<OleDbParameter> parametersArticle = [
            new OleDbParameter(IdDepotParamStr, OleDbType.Integer) { Value = idDepot },
            new OleDbParameter("@IdTiers", OleDbType.Integer) { Value = idTier },
            new OleDbParameter("@CodeMvt", OleDbType.LongVarChar, 6) {Value = codeMvt},
            new OleDbParameter("@DateMvt", OleDbType.DBDate) { Value = dateMvt },
            new OleDbParameter("@NomTiers", OleDbType.LongVarChar, 50) { Value = nomTier},
            new OleDbParameter(NumPieceParamStr, OleDbType.LongVarChar, 16) { Value = numPiece },
            new OleDbParameter(CodeArticleParamUpperStr, OleDbType.LongVarChar, 14) { Value = codeArticle},
            new OleDbParameter("@StockAvMvt", OleDbType.Double) { Value = stockAvMvt, Precision = 8, Scale = 2},
            new OleDbParameter("@QuantMvt", OleDbType.Double) { Value = quantMvt, Precision = 8, Scale = 2},
            new OleDbParameter("@StockApresMvt", OleDbType.Double) { Value = stockApresMvt, Precision = 8, Scale = 2},
            new OleDbParameter("@ValeurMvtEuro", OleDbType.Double) { Value = valeurMvtEuro, Precision = 8, Scale = 2},
            new OleDbParameter("@DepotOrigine", OleDbType.LongVarChar, 30){ Value = depotOrigine}
        ];
        // @DateSaisie is appended last, matching its position at the end of the default column
        // list.
        if (ligneMouv.Contains("DateSaisie")) {
            ligneMouvIntegré = ligneMouvIntegré.Replace("DateSaisie", "@DateSaisie");
            parametersArticle.Add(new OleDbParameter("@DateSaisie", OleDbType.DBDate) { Value = dateSaisie });
        }

        string query = "INSERT INTO TMouvStock(" + ligneMouv + ") VALUES(" + ligneMouvIntegré + ")";

        int ret = this._database.ExecuteNonQuery(query, [.. parametersArticle]);
        return ret > 0;
    }


    /// <summary>
    /// Crée un matériel client dans la base de données GPCom
    /// </summary>
    /// <param name="idContrat">Id du contrat dans la base de données GPCom</param>
    /// <param name="idFabriquant">Id du fabriquant</param>
    /// <param name="fabriquant">Nom du fabriquant</param>
    /// <param name="idFamille">Id de la famille GPCom</param>
    /// <param name="famille">Nom de la famille</param>
    /// <param name="intituleContrat">Nom donné au contrat par ZENREMEX</param>
    /// <param name="codeClient">Code du client</param>
    /// <param name="codeArticle">Code de l'article relatif au matériel</param>
    /// <param name="designationArticle">Designation de l'article relatif au matériel</param>
    /// <param name="dateMess">Date de mise en service du matériel chez le client</param>
    /// <param name="dateContrat">Date de fin de contrat du matériel</param>
    /// <param name="param1">Paramètre N°1 défini par la base de donnée GPCom dans les familles</param>
    /// <param name="param2">-</param>
    /// <param name="param3">-</param>
    /// <param name="param4">-</param>
    /// <param name="param5">-</param>
    /// <param name="param6">-</param>
    /// <param name="param7">-</param>
    /// <param name="val1">Valeur donnée au paramètre n°1 (param1)</param>
    /// <param name="val2">-</param>
    /// <param name="val3">-</param>
    /// <param name="val4">-</param>
    /// <param name="val5">-</param>
    /// <param name="val6">-</param>
    /// <param name="val7">-</param>
    /// <returns></returns>
    public bool CreerClientMateriel(int idContrat, int idFabriquant, string fabriquant, int idFamille, string famille, string intituleContrat, int codeClient, string codeArticle, string designationArticle, DateTime dateMess, DateTime dateContrat, string param1, string param2, string param3, string param4, string param5, string param6, string param7, string val1, string val2, string val3, string val4, string val5, string val6, string val7) {
        string query = "INSERT INTO TClientMateriel(IdContrat,IdFabricant,Fabricant,IdFamille,Famille,Intitule,CodeClient,CodeArticle,Designation,DateMes,DateContrat,Param1,Param2,Param3,Param4,Param5,Param6,Param7,Val1,Val2,Val3,Val4,Val5,Val6,Val7) VALUES(@IdContrat, @IdFabricant, @Fabricant, @IdFamille, @Famille, @Intitule, @CodeClient, @CodeArticle, @Designation, @DateMes, @DateContrat, @Param1, @Param2, @Param3, @Param4, @Param5, @Param6, @Param7, @Val1, @Val2, @Val3, @Val4, @Val5, @Val6, @Val7)";
        IList<IDbDataParameter> param = [
                new OleDbParameter("@IdContrat", OleDbType.Integer) { Value = idContrat },
                new OleDbParameter("@IdFabricant", OleDbType.Integer) { Value = idFabriquant },
                new OleDbParameter("@Fabricant", OleDbType.VarChar, 50) { Value = fabriquant},
                new OleDbParameter("@IdFamille", OleDbType.Integer) { Value = idFamille },
                new OleDbParameter("@Famille", OleDbType.VarChar, 50) { Value = famille },
                new OleDbParameter("@Intitule", OleDbType.VarChar, 50) { Value = intituleContrat },
                new OleDbParameter(CodeClientParamStr, OleDbType.Integer) { Value = codeClient },
                new OleDbParameter(CodeArticleParamUpperStr, OleDbType.VarChar, 14) { Value = codeArticle },
                new OleDbParameter("@Designation", OleDbType.VarChar, 250) { Value = designationArticle },
                new OleDbParameter("@DateMes", OleDbType.DBDate) { Value = dateMess },
                new OleDbParameter("@DateContrat", OleDbType.DBDate) { Value = dateContrat },
                new OleDbParameter("@Param1", OleDbType.VarChar, 25) { Value = param1 },
                new OleDbParameter("@Param2", OleDbType.VarChar, 25) { Value = param2 },
                new OleDbParameter("@Param3", OleDbType.VarChar, 25) { Value = param3 },
                new OleDbParameter("@Param4", OleDbType.VarChar, 25) { Value = param4 },
                new OleDbParameter("@Param5", OleDbType.VarChar, 25) { Value = param5 },
                new OleDbParameter("@Param6", OleDbType.VarChar, 25) { Value = param6 },
                new OleDbParameter("@Param7", OleDbType.VarChar, 25) { Value = param7 },
                new OleDbParameter("@Val1", OleDbType.VarChar, 15) { Value = val1 },
                new OleDbParameter("@Val2", OleDbType.VarChar, 15) { Value = val2 },
                new OleDbParameter("@Val3", OleDbType.VarChar, 15) { Value = val3 },
                new OleDbParameter("@Val4", OleDbType.VarChar, 15) { Value = val4 },
                new OleDbParameter("@Val5", OleDbType.VarChar, 15) { Value = val5 },
                new OleDbParameter("@Val6", OleDbType.VarChar, 15) { Value = val6 },
                new OleDbParameter("@Val7", OleDbType.VarChar, 15) { Value = val7 }
            ];
        return this._database.ExecuteNonQuery(query, param) > 0;
    }
    #endregion

    #region GET
    /// <summary>
    /// Récupère le numéro de la première pièce référencée "IN" à un client
    /// </summary>
    /// <param name="numPieceCC"></param>
    /// <returns></returns>
    public string? GetInterventionNumPieceByOrigine(string numPieceCC) {
        string? retIn = null;
        IList<IDbDataParameter> param = [
                    new OleDbParameter("?", OleDbType.LongVarChar, 200) { Value = numPieceCC}
                ];
        // Any document whose Origine is the given number is read, and the first one whose number
        // starts with "IN" is returned. Null means none was found.
        IList<IDictionary<string, object>> filterResultIn = this._database.ExecuteQuery("SELECT NumPiece FROM TPieceVentePied WHERE Origine = ?", param);
        if (filterResultIn != null) {
            if (filterResultIn.Count > 0) {
                foreach (IDictionary<string, object> result in filterResultIn) {
                    if (result.ContainsKey(NumPieceStr) && result[NumPieceStr].ToString() != null) {
                        if (result[NumPieceStr]?.ToString()?.Trim() != "") {
                            if ((result[NumPieceStr].ToString() ?? "").Trim().StartsWith(nameof(TypePiece.IN))) {
                                retIn = result[NumPieceStr].ToString()?.Trim();
                                break;
                            }
                        }
                    }
                }
            }
        }
        return retIn;
    }

	/// <summary>
	/// Récupère l'id de la catégorie comptable correspondant le plus au taux de TVA fournit
	/// </summary>
	/// <param name="TauxTva"></param>
	/// <returns></returns>
	/// <exception cref="FormatException"></exception>
	public int GetIdCatComptableByTaux(decimal TauxTva) {
        // The category returned is the one whose rate is nearest. For example, 19.6 with
        // categories 5.5, 10 and 20 returns the one at 20. A tie is decided by the database order.
        string query = "SELECT TOP 1 IdCategorieComptable FROM TCategorieComptable ORDER BY ABS(TauxTva - @number)";
        IList<IDbDataParameter> param = [
            new OleDbParameter("@number", OleDbType.Double) { Value = TauxTva, Precision = 4, Scale = 2}
        ];
        if (!int.TryParse(this._database.ExecuteScalar(query, param)?.ToString(), out int result)) {
            throw new FormatException();
        }
        return result;
    }

	/// <summary>
	/// Récupère le maximum de id de la table TPieceVenteLigne
	/// </summary>
	/// <param name="NumPiece">Numéro de pièce, par exemple CC220700001</param>
	/// <returns>Le numéro de ligne maximum de la pièce</returns>
	/// <exception cref="ArgumentException"></exception>
	/// <exception cref="FormatException"></exception>
	public int GetMaxIdLigne(string NumPiece) {
		if (NumPiece.Trim() == "") throw new ArgumentException("Le numéro de pièce fourni est vide");
        string query = "SELECT MAX(IdLigne) FROM TPieceVenteLigne WHERE NumPiece = @NumPiece";
        IList<IDbDataParameter> param = [
            new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 50) { Value = NumPiece }
        ];
        string? maxIdLigne = this._database.ExecuteScalar(query, param)?.ToString();
        // A document with no lines gives a NULL maximum and returns 0, so the next line number is
        // 1.
        if (string.IsNullOrWhiteSpace(maxIdLigne)) return 0;
        if (!int.TryParse(maxIdLigne, out int ret)) {
            throw new FormatException("Impossible de convertir le résultat de la requête permettant le calcul du nombre maximum d'une ligne d'une pièce");
        }
        return ret;
    }

	/// <summary>
	/// Récupère le libellé d'un article depuis son code article
	/// </summary>
	/// <param name="CodeArticle">Code de l'article</param>
	/// <returns>Le libellé de l'article</returns>
	public string? GetLibelleByCodeArticle(string CodeArticle) {
		return this._database.ExecuteScalar("SELECT Designation FROM TArticle WHERE CodeArticle = ?", [new OleDbParameter("?", OleDbType.LongVarChar, 200) { Value = CodeArticle }])?.ToString();
    }


	/// <summary>
	/// Récupère la liste des articles de la base de données GPCom
	/// </summary>
	/// <returns>Une liste de deux colonnes, la première est le code article, la seconde son nom</returns>
	public IDictionary<string, string> GetArticles() {
        string query = "SELECT CodeArticle, Designation FROM TArticle";
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery(query, null);
        Dictionary<string, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? codeArt = item[CodeArticleStr]?.ToString();
            string? designation = item["Designation"]?.ToString();
            if (codeArt != null && designation != null) {
                // Add throws on a duplicate code. Rows with a null code or a null designation are
                // skipped.
                dict.Add(codeArt, designation);
            }
        }
        return dict;
    }

	/// <summary>
	/// Récupère la valeur unitaire d'un article depuis son code article
	/// </summary>
	/// <param name="CodeArticle">Code de l'article</param>
	/// <returns>Le résultat de la requête en décimal</returns>
	/// <exception cref="FormatException"></exception>
	public decimal GetValStockUnitaire(string CodeArticle) {
        string query = "SELECT ValStockUnitE FROM TArticle WHERE CodeArticle = ?";
        IList<IDbDataParameter> param = [
            new OleDbParameter("?", OleDbType.LongVarChar, 200) { Value = CodeArticle }
        ];
        if (!decimal.TryParse(_database.ExecuteScalar(query, param)?.ToString(), out decimal result)) {
            throw new FormatException("Impossible de convertir la valeur unitaire de l'article suivant : " + CodeArticle);
        }
        return result;
    }

	/// <summary>
	/// Récupère le code comptable d'un client depuis son code client
	/// </summary>
	/// <param name="codeClient">Code du client</param>
	/// <returns>Code comptable, attention il est fournit dans la langue de l'OS</returns>
	public string? GetCodeComptableClient(int codeClient) {
		IList<IDbDataParameter> param = new OleDbParameter[] { new("@codeClient", OleDbType.Integer) { Value = codeClient } };
		return _database.ExecuteScalar("SELECT CodeComptable FROM TClient WHERE CodeClient = @codeClient", param)?.ToString();
    }

    /// <summary>
    /// Permet d'obtenir l'identifiant du statut de pièce par défaut dans GPCom, celui-ci n'est jamais le même
    /// </summary>
    /// <returns>Identifiant du statut de pièce par défaut</returns>
    private int GetTypeEtatDefaut() {
        // The single default state is read. No row, or a non-numeric value, throws.
        if (!int.TryParse(_database.ExecuteScalar("SELECT IdTypeEtat FROM TTypeEtatCde WHERE Defaut = TRUE")?.ToString(), out int ret)) {
            throw new QueryResultIsNullException();
        }
        return ret;
    }

	/// <summary>
	/// Permet d'obtenir l'identifiant d'un commercial à partir de son nom
	/// </summary>
	/// <param name="NomCommercial">Nom du commercial, cf GPCom -> Table Vendeur -> Nom</param>
	/// <returns>Idenfitiant du commercial demandé</returns>
	public int GetIDCommercial(string NomCommercial) {
		if (!int.TryParse(_database.ExecuteScalar("SELECT CodeVendeur FROM TVendeur WHERE Nom = ?", [new OleDbParameter("?", OleDbType.LongVarChar, 250) { Value = NomCommercial.Trim() }])?.ToString(), out int result)) {
            throw new FormatException();
        }
        return result;
    }

    /// <summary>
    /// Permet d'obtenir le dépot auquel est rattaché un technicien dans GPCom
    /// </summary>
    /// <param name="idTechnicien">Identifiant du technicien</param>
    /// <returns>Identifiant du dépot du technicien souhaité</returns>
    public int GetIDDepotFromVendeur(int idTechnicien) {
        // An unknown technician, one with no depot, or a failing query throws, so no document is
        // written to a wrong depot.
        int ret = 1;
        try {
            if (!int.TryParse(this._database.ExecuteScalar("SELECT idDepot FROM TVendeur WHERE CodeVendeur = @code", [
                                new OleDbParameter("@code", OleDbType.Integer) { Value = idTechnicien }
                        ])?.ToString(), out ret)) {
                throw new FormatException("Le technicien n'est pas rattaché à un dépot, merci de vérifier sur GPCom");
            }
        }
        catch (Exception) {
            throw;
        }
        return ret;
    }

	/// <summary>
	/// Permet d'obtenir l'identifiant d'un type d'intervention
	/// </summary>
	/// <param name="intervention">Nom de l'intervention GPCom -> TTypeIntervention</param>
	/// <returns>Id de l'intervention</returns>
	public int GetIdTypeIntervention(string intervention) {
		// The comparison ignores case on both sides by lower-casing the argument and the column.
		// An unknown type returns 0.
		string typeInt = intervention.ToLower();
        int id = 0;
        if (!int.TryParse(this._database.ExecuteScalar("SELECT IdTypeIntervention FROM TTypeIntervention WHERE LCase(Intervention) = @typeint", [
            new OleDbParameter("@typeint", OleDbType.VarChar, 100 ) { Value = typeInt }
            ])?.ToString(), out id)) {
            id = 0;
        }
        return id;
    }

    /// <summary>
    /// Permet d'obtenir la liste des dépots disponibles depuis GPCom
    /// </summary>
    /// <returns>Tableau avec deux colonnes, IdDepot -> Nom du dépot</returns>
    public IDictionary<int, string> GetDepots() {
        string query = "SELECT IdDepot, Depot FROM TDepot";
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery(query);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? depot = item["Depot"]?.ToString();
            if (int.TryParse(item[IdDepotStr]?.ToString(), out int id) && depot != null) {
                dict.Add(id, depot);
            }
        }
        return dict;
    }

    /// <summary>
    /// Permet d'obtenir la liste des techniciens disponibles depuis GPCom
    /// </summary>
    /// <returns>Tableau à deux colonnes: IdTechnicien -> NomTechnicien</returns>
    public IDictionary<int, string> GetTechniciens() {
        string query = "SELECT CodeVendeur, Nom FROM TVendeur WHERE LibelType = 'Technicien'";
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery(query);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? nom = item["Nom"]?.ToString();
            if (int.TryParse(item[CodeVendeurStr]?.ToString(), out int id) && nom != null) {
                dict.Add(id, nom);
            }
        }
        return dict;
    }

    /// <summary>
    /// Permet d'obtenir la liste des types d'interventions disponibles depuis GPCom
    /// </summary>
    /// <returns>Tableau à deux colonnes: IdTypeIntervention -> NomTypeIntervention</returns>
    public IDictionary<int, string> GetTypesInterventions() {
        string query = "SELECT IdTypeIntervention, Intervention FROM TTypeIntervention";
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery(query);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? type = item[InterventionStr]?.ToString();
            if (int.TryParse(item["IdTypeIntervention"]?.ToString(), out int id) && type != null) {
                dict.Add(id, type);
            }
        }
        return dict;
    }

    /// <summary>
    /// Permet d'obtenir la liste des commerciaux disponibles depuis GPCom
    /// </summary>
    /// <returns>Tableau à deux colonnes: IdCommercial -> NomCommercial</returns>
    public IDictionary<int, string> GetCommerciaux() {
        string query = "SELECT CodeVendeur, Nom FROM TVendeur WHERE LibelType = 'Commercial'";
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery(query);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? nom = item["Nom"]?.ToString();
            if (int.TryParse(item[CodeVendeurStr]?.ToString(), out int id) && nom != null) {
                dict.Add(id, nom);
            }
        }
        return dict;
    }

    /// <summary>
    /// Permet d'obtenir la liste des secteurs de travail dans GPCom
    /// </summary>
    /// <returns>Tableau à deux colonnes: IdSecteur -> NomSecteur</returns>
    public IDictionary<int, string> GetSecteurs() {
        string query = "SELECT IdSecteur, Secteur FROM TPieceSecteur";
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery(query);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? secteur = item["Secteur"]?.ToString();
            if (int.TryParse(item["IdSecteur"]?.ToString(), out int id) && secteur != null) {
                dict.Add(id, secteur);
            }
        }
        return dict;
    }

    public IDictionary<int, string[]> GetClients() {
        IList<IDictionary<string, object>> list = _database.ExecuteQuery("SELECT CodeClient, Nom, DateCreation FROM TClient");

        var dict = new Dictionary<int, string[]>();

        foreach (var item in list) {
            string? nom = item["Nom"]?.ToString();
            string? dateCreation = item["DateCreation"]?.ToString();

            if (int.TryParse(item["CodeClient"]?.ToString(), out int id) && !string.IsNullOrWhiteSpace(nom)) {
                // The creation date is kept only if it parses as dd/MM/yyyy HH:mm:ss in the
                // current culture. Otherwise, including when it is empty, "N/A" is shown.
                if (string.IsNullOrWhiteSpace(dateCreation) || 
                    !DateTime.TryParseExact(dateCreation, "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out _)) {
                    dateCreation = "N/A";
                }
                dict.Add(id, [nom, dateCreation]);
            }
        }
        return dict;
    }

    /// <summary>
    /// Récupère la liste des potentiels commerciaux depuis un nom incomplet
    /// </summary>
    /// <param name="nomIncomplet">Nom incomplet du commercial à récupérer</param>
    /// <returns>Une liste à deux colonnes: CodeVendeur -> Nomvendeur</returns>
    public IDictionary<int, string> GetPossiblyCommercialByName(string nomIncomplet) {
        // The partial name is wrapped in % on both sides, so it matches anywhere in the name. An
        // empty string matches every row.
        IList<IDbDataParameter> param = [
            new OleDbParameter("?", OleDbType.LongVarChar, 200) { Value = "%" + nomIncomplet + "%"}
        ];
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery("SELECT CodeVendeur, Nom FROM TVendeur WHERE Nom LIKE ?", param);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? nom = item["Nom"]?.ToString();
            if (int.TryParse(item[CodeVendeurStr]?.ToString(), out int id) && nom != null) {
                dict.Add(id, nom);
            }
        }
        return dict;
    }

    /// <summary>
    /// Récupère la liste des dépôts depuis un nom incomplet
    /// </summary>
    /// <param name="nomIncomplet">Nom incomplet du dépôt à récupérer</param>
    /// <returns>Une liste à deux colonnes: IDDepot -> Dépôt</returns>
    public IDictionary<int, string> GetPossiblyDepotByName(string nomIncomplet) {
        IList<IDbDataParameter> param = [
            new OleDbParameter("?", OleDbType.LongVarChar, 30 ){ Value = "%" + nomIncomplet + "%"}
        ];
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery("SELECT IdDepot, Depot FROM TDepot WHERE Depot LIKE ?", param);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? depot = item["Depot"]?.ToString();
            if (int.TryParse(item[IdDepotStr]?.ToString(), out int id) && depot != null) {
                dict.Add(id, depot);
            }
        }
        return dict;
    }

    /// <summary>
    /// Récupère la liste des techniciens depuis un nom incomplet
    /// </summary>
    /// <param name="nomIncomplet">Nom incomplet du technicien à récupérer</param>
    /// <returns>Une liste à deux colonnes: CodeVendeur -> Nomvendeur</returns>
    public IDictionary<int, string> GetPossiblyTechnicienByName(string nomIncomplet) {
        IList<IDbDataParameter> param = [
            new OleDbParameter("?", OleDbType.LongVarChar, 50 ){ Value = "%" + nomIncomplet + "%"}
        ];
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery("SELECT CodeVendeur, Nom FROM TVendeur WHERE LibelType = 'Technicien' AND Nom LIKE ?", param);
        Dictionary<int, string> dict = [];
        foreach (IDictionary<string, object> item in list) {
            string? nom = item["Nom"]?.ToString();
            if (int.TryParse(item[CodeVendeurStr]?.ToString(), out int id) && nom != null) {
                dict.Add(id, nom);
            }
        }
        return dict;
    }

    /// <summary>
    /// Récupère la liste des types d'intervention depuis un nom incomplet
    /// </summary>
    /// <param name="nomIncomplet">Nom incomplet du type d'intervention à récupérer</param>
    /// <returns>Une liste à deux colonnes: IdTypeIntervention -> Typeintervention </returns>
    public IDictionary<int, string> GetPossiblyTypeInterventionByName(string nomIncomplet) {
        IList<IDbDataParameter> param = [
            new OleDbParameter("?", OleDbType.LongVarChar, 50) { Value = "%" + nomIncomplet + "%"}
        ];
        IList<IDictionary<string, object>> list = this._database.ExecuteQuery("SELECT IdTypeIntervention, Intervention FROM TTypeIntervention WHERE Intervention LIKE ?", param);
        var dict = new Dictionary<int, string>();
        foreach (IDictionary<string, object> item in list) {
            string? nom = item[InterventionStr]?.ToString();
            if (int.TryParse(item["IdTypeIntervention"]?.ToString(), out int id) && nom != null) {
                dict.Add(id, nom);
            }
        }
        return dict;
    }

	/// <summary>
	/// Permet d'obtenir la quantité en stock d'un article pour le dépot souhaité
	/// </summary>
	/// <param name="idDepot">Identifiant du dépôt</param>
	/// <param name="codeArticle">Code de l'article</param>
	/// <returns>Quantité en stock pour l'article dans le dépôt fournit, attention si l'article ne fait pas partie des articles stockés, il est iudicieux de vérifier sa présence dans les stocks il retourne 0</returns>
	public int GetQuantStockDepot(int idDepot, string codeArticle) {
        IList<IDbDataParameter> parameters = [
            new OleDbParameter("@idDepot", OleDbType.Integer) { Value = idDepot },
            new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 20) { Value = codeArticle }
        ];
        // A missing depot row, or a non-numeric quantity, gives 0, so 0 does not by itself mean
        // the row exists.
        if (!int.TryParse(_database.ExecuteScalar("SELECT QuantStock FROM TStockDepot WHERE IdDepot = @idDepot AND CodeArticle = @codeArticle", parameters)?.ToString(), out int ret)) {
            ret = 0;
        }
        return ret;
    }

    /// <summary>
    /// Récupère le numéro de la première commande client d'un client comptable
    /// </summary>
    /// <param name="idClient">Id du client (Id du client dans GPCom)</param>
    /// <returns>Le numéro de pièce di à la CC, par exemple 'CC0123' ou NULL si aucune commande client n'existe</returns>
    public string? GetPremiereCommandeNumPieceDepuisIdClient(int idClient) {
        string? ret = _database.ExecuteScalar("SELECT TOP 1 NumPiece FROM TPieceVentePied WHERE CodeClient = @CodeClient AND NumPiece LIKE 'CC%'", [
                        new OleDbParameter(CodeClientParamStr, OleDbType.Integer) { Value = idClient }
                    ])?.ToString();
        // A blank result becomes null, so null is the only "not found" value.
        if (ret != null && ret.Trim() == "") ret = null;// On vérifie que le string renvoyé n'est pas vide (si aucun résultat)
        return ret;
    }

    /// <summary>
    /// Récupère le numéro de la première intervention d'un client comptable
    /// </summary>
    /// <param name="idClient">Id du client (Id du client dans GPCom)</param>
    /// <returns>Le numéro de pièce de l'intervention, par exemple ("IN0123" ou un string vide)  ou NULL si aucune intervention n'existe</returns>
    public string? GetPremiereInterventionNumPieceDepuisIdClient(int idClient) {
        string? ret = _database.ExecuteScalar("SELECt TOP 1 NumPiece FROM TPieceVentePied WHERE CodeClient = @CodeClient AND NumPiece LIKE 'IN%'", [
                        new OleDbParameter(CodeClientParamStr, OleDbType.Integer) { Value = idClient }
                    ])?.ToString();
        // Unlike the CC lookup, a blank result becomes "" rather than null.
        if (ret != null && ret.Trim() == "") ret = "";// On remplace une chaîne composée d'espaces par une chaîne vide
        return ret;
    }

    /// <summary>
    /// Permet d'obtenir le nombre de composants dans un article en particulier dans GPCom
    /// </summary>
    /// <param name="codeArticle">Identifiant de l'article composé, exemple OPTILIFTWD</param>
    /// <returns>L'addition de composants dans un article GPCom</returns>
    public int GetCompositionCount(string codeArticle) {
        string query = "SELECT COUNT(IdArtComp) FROM TArticleComposant WHERE CodeArticle = @CodeArticle";
        IList<IDbDataParameter> param = [
                new OleDbParameter(CodeArticleParamUpperStr, OleDbType.VarChar, 20) { Value = codeArticle }
            ];
        if (!int.TryParse(this._database.ExecuteScalar(query, param)?.ToString(), out int result)) {
            return 0;
        }
        else {
            return result;
        }
    }

    /// <summary>
    /// Donne un code comptable à la fiche de client en cours pour GPCom
    /// </summary>
    /// <param name="ClientCodeComptable">Code comptable fournit par GPCom</param>
    /// <returns>Le prochain numéro disponible pour ce préfixe de code comptable</returns>
    private int GiveCodeComptable(string ClientCodeComptable) {
        string query = "SELECT CodeComptable FROM TClient WHERE CodeComptable LIKE @Code";
        // [0-9] requires a digit right after the prefix. This stops "411ABCD" from matching codes
        // such as "411ABCDE1" that belong to a longer name.
        IList<IDbDataParameter> parameters = new List<IDbDataParameter> { new OleDbParameter("@Code", OleDbType.VarChar, 50) { Value = ClientCodeComptable + "[0-9]%" } };
        IList<IDictionary<string, object>> results = this._database.ExecuteQuery(query, parameters);
        List<int> integers = [];
        foreach (IDictionary<string, object> item in results) {
            // The prefix is removed and the rest must parse as an int. For example, existing codes
            // 411ABCD1 and 411ABCD3 give a maximum of 3, so the next suffix is 4.
            if (int.TryParse(item["CodeComptable"].ToString()?.Replace(ClientCodeComptable, ""), out int value)) {
                integers.Add(value);
            }
        }
        int count = 0;
        if (integers.Count > 0) {
            // With no existing code, the count stays at 0 and the method returns 1.
            count = integers.Max();
        }
        return count + 1;
    }

    /// <summary>
    /// Retourne vrai ou faux en fonction de l'existence d'une commande client dans le logiciel GPCom
    /// </summary>
    /// <param name="NumPiece">Numero de pièce de la commande client</param>
    /// <returns>TRUE si la commande client existe en base de données GPCom</returns>
    /// <exception cref="FormatException"></exception>
    public bool CustomerCommandExist(string NumPiece) {
		bool exist = false;
        ICollection<IDbDataParameter> param = new LinkedList<IDbDataParameter>();
        param.Add(new OleDbParameter(NumPieceParamStr, OleDbType.LongVarChar, 100) { Value = NumPiece });
        // Matching is on the number alone, so any document type with this number counts.
        if (!int.TryParse(this._database.ExecuteScalar("SELECT COUNT(NumPiece) FROM TPieceVentePied WHERE NumPiece = @NumPiece", param)?.ToString(), out int ret)) {
			throw new FormatException();
        }
        if (ret > 0) {
            exist = true;
        }
        return exist;
    }

    /// <summary>
    /// Vérifie si l'article est référencé en base de données
    /// </summary>
    /// <param name="codeArticle">Code de l'article</param>
    /// <returns>TRUE si l'article fait partie de la base de données GPCom</returns>
    /// <exception cref="FormatException"></exception>
    public bool ArticleExist(string codeArticle) {
        string query = "SELECT count(CodeArticle) FROM TArticle WHERE CodeArticle = @codeArticle";
        IList<IDbDataParameter> param = [
            new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 14) {Value = codeArticle}
        ];
        if (!int.TryParse(this._database.ExecuteScalar(query, param)?.ToString(), out int res)) {
            Logger.Error("Impossible de convertir le résultat de la requête depuis la base de données GPCom");
            res = 0;
        }
        return res > 0;
    }

	/// <summary>
	/// Vérifie si l'id client existe dans la base GPCom
	/// </summary>
	/// <param name="clientId"></param>
	/// <returns>TRUE si le client existe</returns>
	/// <exception cref="FormatException"></exception>
	public bool ClientExist(int clientId) {
		string query = "SELECT COUNT(CodeClient) FROM TClient WHERE CodeClient = @code";
        IList<IDbDataParameter> param = [
            new OleDbParameter("@code", OleDbType.Integer) { Value = clientId }
        ];
        if (!int.TryParse(this._database.ExecuteScalar(query, param)?.ToString(), out int ret)) {
            throw new FormatException();
        }
        if (ret > 0) {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Vérifie l'existence d'une intervention dans la base de données GPCom depuis le numéro de pièce d'une intervention
	/// </summary>
	/// <param name="numPiece">Commence par "IN" sinon c'est qu'ils ont rajouté un mode de type de pièce dans GPCom</param>
	/// <returns></returns>
	/// <exception cref="FormatException"></exception>
	public bool InterventionExist(string numPiece) {
		string query = "SELECT count(NumPiece) FROM TPieceVentePied WHERE NumPiece = @NumPiece";
		IList<IDbDataParameter> param = [
            new OleDbParameter(NumPieceParamStr, OleDbType.VarChar, 20) { Value = numPiece }
        ];
		if (!int.TryParse(this._database.ExecuteScalar(query, param)?.ToString(), out int res)) {
            Logger.Error("Impossible de convertir le résultat de la requête depuis la base de données GPCom");
            res = 0;
        }
        return res > 0;
    }

    /// <summary>
    /// Décrémente le stock d'une unité dans la table TArticle de la base de données GPCom
    /// </summary>
    /// <param name="codeArticle">Code de l'article pour lequel vous voulez retirer une unité du stock GPCom</param>
    /// <returns>Nombre de lignes affectées</returns>
    public int DecrementeStock(string codeArticle) {
        // Each stock update first checks that the article exists. An unknown code returns 0
        // without issuing an UPDATE.
        bool articleExist = ArticleExist(codeArticle);
        int retNbLigne = 0;
        if (articleExist) {
            string query = "UPDATE TArticle SET Stock = Stock - 1 WHERE CodeArticle = @codeArticle";
            IList<IDbDataParameter> param = [
                new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 20) { Value = codeArticle }
            ];
            retNbLigne = this._database.ExecuteNonQuery(query, param);
        }
        return retNbLigne;
    }

	/// <summary>
	/// Décrémente le stock néma d'une unité dans la table TArticle de la base de données GPCom
	/// </summary>
	/// <param name="codeArticle">Code de l'article pour lequel vous voulez retirer une unité du stock théorique GPCom</param>
	/// <returns>Le nombre de lignes affectées par la requête en BDD</returns>
	public int DecrementeStockTheorique(string codeArticle) {
        bool articleExist = ArticleExist(codeArticle);
        int retNbLigne = 0;
        if (articleExist) {
            string query = "UPDATE TArticle SET StockTheo = StockTheo - 1 WHERE CodeArticle = @codeArticle";
            IList<IDbDataParameter> param = [
                new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 20) { Value = codeArticle }
            ];
            retNbLigne = this._database.ExecuteNonQuery(query, param);
        }
        return retNbLigne;
    }

    /// <summary>
    /// Décrémente le stock en quantité d'un article pour un dépôt donné
    /// </summary>
    /// <param name="idDepot"></param>
    /// <param name="codeArticle"></param>
    /// <param name="decrement"></param>
    /// <returns></returns>
    public int DecrementeQuantStockDepot(int idDepot, string codeArticle, int decrement) {
        // The decrement is an int from the caller, built into the SQL text. Only the code and the
        // depot are parameters, and they are bound in the order codeArticle, then idDepot.
        string query = "UPDATE TStockDepot SET QuantStock = QuantStock - " + decrement + " WHERE CodeArticle = @codeArticle AND IdDepot = @idDepot";
        IList<IDbDataParameter> param = new List<IDbDataParameter>
        {
            new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 20) { Value = codeArticle },
            new OleDbParameter("@idDepot", OleDbType.Integer) { Value = idDepot }
        };
        return this._database.ExecuteNonQuery(query, param);
    }

    /// <summary>
    /// Permet d'incrémenter le stock théorique d'un article d'une unité
    /// </summary>
    /// <param name="codeArticle">Code de l'article</param>
    /// <returns></returns>
    public int IncrementeStockTheorique(string codeArticle) {
        bool articleExist = ArticleExist(codeArticle);
        int retNbLigne = 0;
        if (articleExist) {
            string query = "UPDATE TArticle SET StockTheo = StockTheo + 1 WHERE CodeArticle = @codeArticle";
            IList<IDbDataParameter> param = [
                new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 20) { Value = codeArticle }
            ];
            retNbLigne = this._database.ExecuteNonQuery(query, param);
        }
        return retNbLigne;
    }

    /// <summary>
    /// Permet de décrémenter la somme du stock engagé par les commandes clients d'un article
    /// </summary>
    /// <param name="codeArticle">Code de l'article</param>
    /// <returns></returns>
    public int DecrementeCdeClient(string codeArticle) {
        bool articleExist = ArticleExist(codeArticle);
        int retNbLigne = 0;
        if (articleExist) {
            string query = "UPDATE TArticle SET CdeClient = CdeClient - 1 WHERE CodeArticle = @codeArticle";
            IList<IDbDataParameter> param = [
                new OleDbParameter(CodeArticleParamStr, OleDbType.VarChar, 20) { Value = codeArticle }
            ];
            retNbLigne = this._database.ExecuteNonQuery(query, param);
        }
        return retNbLigne;
    }

    /// <summary>
    /// Permet de supprimer une pièce et tous ses composants dans la BDD GPCom
    /// </summary>
    /// <param name="numPiece">Numéro de pièce que l'on souhaite supprimer</param>
    public void SupprimerPiece(string? numPiece) {
        // A null or blank number does nothing. Otherwise the header is deleted first, then its
        // lines, and neither row count is checked.
        if (string.IsNullOrWhiteSpace(numPiece)) return;
        _database.ExecuteNonQuery("DELETE FROM TPieceVentePied WHERE NumPiece = @piece", [
            new OleDbParameter("@piece", OleDbType.VarChar, 50) { Value = numPiece }
        ]);
        _database.ExecuteNonQuery("DELETE FROM TPieceVenteLigne WHERE NumPiece = @piece", [
            new OleDbParameter("@piece", OleDbType.VarChar, 50) { Value = numPiece }
        ]);
    }

    /// <summary>
    /// Gets the code journal from the GPCom database
    /// </summary>
    /// <returns>Returns the JournVente from the TParam table in the GPCom DB</returns>
    public string? GetCodeJourn() {
        return this._database.ExecuteScalar("SELECT JournVente FROM TParam")?.ToString();
    }

	#endregion
}
