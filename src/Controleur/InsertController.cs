/*
 * Inserts clients and their orders from the loaded model into a society's database, keeping id
 * mappings in a SQLite sync store. DoAction first initialises the model. It then handles each
 * client in its own pair of transactions: one on the sync store through SyncDataService, and one
 * on the target database through GPDatabaseService. For each client it checks the required fields,
 * resolves the target society and a seller, creates the client if no mapping exists yet, and
 * writes one delivery address, one set of lines and one client order per order. When data is
 * missing, Views.Selection dialogs ask the user for a seller, an article or a sector. Each client
 * gets its own ActionResult, and a failure rolls back only that client's work.
 */
using TorvoLin.Entities;
using TorvoLin.Exceptions.xml;
using NLog;
using Microsoft.EntityFrameworkCore;
using TorvoLin.Models;
using TorvoLin.Services;
using TorvoLin.Datas;
using TorvoLin.Lib;

namespace TorvoLin.Controleur
{
    /// <summary>
    /// Controlleur pour les commandes d'insertions
    /// </summary>
    public class InsertController : ActionController
    {

        /// <summary>
        /// NLog logger used for per-client errors and for the transfer summary written after the
        /// client loop.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// ftpPath is passed unchanged to the ActionController constructor.
        /// </summary>
        public InsertController(string ftpPath): base(ftpPath)
        {
        }

        /// <summary>
        /// Lis un fichier dont les informations seront stockés dans un classe temporaire
        /// En parralèle, si les informations sont correctes (vérifier le filtre de sociétés)
        /// On crée l'élément en base de données (tant que c'est possible) et on le valide
        /// Opérations à effectuer sur les devis :
        /// 1) Vérifier le filtre des sociétés source
        /// 2) Vérifier si le client n'existe pas déjà
        /// 3) Insérer le client
        /// 4) Insérer la commande;
        /// Pour la commande, la pièce.
        /// en série d'adresse de livraison
        /// </summary>
        /// <returns></returns>
        public override ICollection<ActionResult> DoAction()
        {
            // The initialisation result always goes first in the returned list. If it reports
            // failure, no client is processed and only this entry is returned, provided the null
            // check below passes.
            ActionResult AResult = InitialiserModele();
            // A LinkedList keeps insertion order: the model result first, then one result per
            // client in the order of Model.client.
            ICollection<ActionResult> actionResults = new LinkedList<ActionResult>();

            actionResults.Add(AResult);

            // This check runs before IsSuccess is tested, so a null model or client collection
            // throws DOException even when initialisation has already reported a failure.
            if (Model == null || Model.client == null)
            {
                Logger.Error("Le modèle ou le client est nulle !");
                throw new Exceptions.DOException("Impossible de lire le modèle");
            }

            if (AResult.IsSuccess)
            {
                // One sync store serves the whole loop and is disposed at the end of the using
                // block. Each client opens its own transaction on it.
                using (SyncDataService syncService = SyncDataService.CreateSqlite(PathLoader.GetSyncDataDbPath()))
                {
                    //Parcours la collection de client
                    System.Text.StringBuilder LogClientTransfert = new System.Text.StringBuilder("Début d'insertion d'un client et de sa commande");
                    foreach (var cl in Model.client)
                    {
                        // Filled by the parse in the first try block, then used for the mapping
                        // lookup and for client creation.
                        int idClientZENREMEX;
                        // Every path through the iteration ends this transaction: each catch block
                        // rolls it back, and the success path commits it.
                        syncService.Database.BeginTransaction();
                        // Added to the list at once, so a failed client still appears in the
                        // results with its message.
                        ActionResult ClientActionResult = new ActionResult();
                        ClientActionResult.SetActionName("Transfert d'un client");
                        LogClientTransfert.AppendLine();
                        LogClientTransfert.Append("Transfert d'un client");
                        actionResults.Add(ClientActionResult);
                        // A null value means no mapping exists yet for this client id, which
                        // triggers client creation further down.
                        ClientEntity? cli = null;
                        SocieteEntity? societe = null;
                        // The first instance points at the society found by id. It is replaced
                        // once a seller redirection may have changed the society.
                        GPDatabaseService gpDatabaseService;

                        try
                        {
                            // Only these fields are required. telFixe, civilite, email and banque
                            // may be null and are handled when the client is created.
                            if (cl.nom == null || cl.prenom == null || cl.adresse == null || cl.adresse == null || cl.codepostal == null || cl.ville == null || cl.pays == null || cl.tel == null)
                            {
                                throw new Exceptions.DOException("Les données nécessaires à la création d'un client ne sont pas disponibles dans le modèle transmis");
                            }

                            // A non-numeric society id fails only this client; the catch records
                            // the message and moves on to the next client.
                            if (!int.TryParse(cl.societe_id, out int societe_id))
                            {
                                throw new FormatException("Impossible de convertir l'identifiant de la société transmise");
                            }

                            if (!int.TryParse(cl.id, out idClientZENREMEX))
                            {
                                throw new FormatException("Impossible de convertir l'identifiant du client suivant : " + cl.id);
                            }

                            //Récupération des id souhaités.
                            cli = syncService.Clients?.FirstOrDefault(e => e.ZenremexId == idClientZENREMEX);
                            // The society is matched on its ZenremexId, while the sync records
                            // created later use its internal ID.
                            societe = syncService.Societes?.FirstOrDefault(e => e.ZenremexId == societe_id);

                            // GPAccess is what GPDatabaseService is built from. Without it there
                            // is no target database for this client.
                            if (societe == null || societe.GPAccess == null)
                            {
                                throw new Exceptions.DOException("La société ciblé ou le chemin à la base de données de la société ciblé n'est pas configuré !");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Validation failures are not logged and ActionSucceed is not called;
                            // the message is recorded, the sync transaction is rolled back, and
                            // the loop continues.
                            ClientActionResult.SetMessage(ex.Message);
                            syncService.Database.RollbackTransaction();
                            continue;
                        }

                        // Built on the society found by id, so that BeginCreationEntity searches
                        // the sellers of that society before any redirection.
                        gpDatabaseService = new GPDatabaseService(societe.GPAccess);

                        try
                        {
                            VendeurEntity? commercialEntity = null;
                            // Zero means no seller has been chosen yet, which leads to the seller
                            // prompt further down.
                            int seller_id_gpcom = 0;

                            // Sellers are resolved only when the incoming commercial name is not
                            // blank; otherwise the user picks one from the full list.
                            if (cl.commercial != null && cl.commercial.Trim() != "")
                            {
                                // A match needs both the same incoming name and the same society
                                // ID.
                                commercialEntity = GetExistingSellerSameContextOrNull(syncService, cl.commercial, societe.ID);

                                if (commercialEntity == null)
                                {
                                    //Chercher un commercial
                                    commercialEntity = BeginCreationEntity(syncService, gpDatabaseService, cl.commercial, societe.ID);
                                    // A new seller mapping exists only when the user confirmed the
                                    // dialog. It is added to the sync store and saved with this
                                    // client's commit.
                                    if (commercialEntity != null) syncService.Vendeurs?.Add(commercialEntity);
                                    // A cancelled dialog returns null, which leaves the id at 0,
                                    // so the user is prompted again from the full list.
                                    seller_id_gpcom = commercialEntity?.Id_GPCom ?? 0;
                                }
                                else if (commercialEntity.Redirection)
                                {
                                    //Rediriger le client
                                    societe = GetSocietyRedirectionBySeller(syncService, commercialEntity);
                                }
                                else
                                {
                                    // A known seller without redirection supplies the seller id
                                    // directly, so no prompt is shown.
                                    seller_id_gpcom = commercialEntity.Id_GPCom;
                                }


                                // Checked again because the redirection lookup can return null or
                                // a society with no GPAccess.
                                if (societe == null || societe.GPAccess == null)
                                {
                                    throw new Exceptions.DOException("La société ciblé ou le chemin à la base de données de la société ciblé n'est pas configuré !");
                                }
                            }

                            // Rebuilt so that it targets the society as it stands after a possible
                            // redirection. The transaction starts only on this instance. After a
                            // redirection the seller id is still 0, so the seller is chosen from
                            // the redirected society's list.
                            gpDatabaseService = new GPDatabaseService(societe.GPAccess);
                            gpDatabaseService.BeginTransaction();

                            if (seller_id_gpcom == 0)
                            {
                                // Returns 0 when the dialog is cancelled, and that 0 is then
                                // passed to client and order creation.
                                seller_id_gpcom = SelectSellerEntity(gpDatabaseService);
                            }

                            // The mapping lookup matches on ZenremexId alone, so an existing
                            // mapping is reused whatever society it was stored with.
                            if (cli == null)
                            {
                                // A null mobile number becomes an empty string, a missing bank
                                // gives empty bank fields, and the creation timestamp is sent as a
                                // dd/MM/yy HH:mm:ss string.
                                int idGPClient = gpDatabaseService.CreerUnClient(idClientZENREMEX,
                                cl.nom, cl.prenom,
                                seller_id_gpcom,
                                cl.civilite, cl.adresse,
                                cl.codepostal, cl.ville, cl.pays,
                                cl.telFixe, cl.tel ?? "",
                                cl.banque == null ? "" : cl.banque.nom,
                                cl.banque == null ? "" : cl.banque.adresse,
                                cl.email,
                                DateTime.Now.ToString("dd/MM/yy HH:mm:ss"),
                                "",
                                "");

                                //Création de l'entité
                                cli = new ClientEntity()
                                {
                                    ZenremexId = idClientZENREMEX,
                                    GPComId = idGPClient,
                                    Societe = societe,
                                    SocieteId = societe.ID
                                };

                                LogClientTransfert.AppendLine();
                                LogClientTransfert.Append("Nouveau client : " + idGPClient.ToString() + " (id gpcom) " + idClientZENREMEX.ToString() + " (id zenremex)");
                                syncService.Clients?.Add(cli);
                                // Saved inside the open sync transaction, so the new mapping is
                                // still rolled back if a later order fails.
                                syncService.SaveChanges();
                            }

                            // Orders are optional; a client without any order is still committed.
                            if (cl.commande != null)
                            {
                                foreach (Datas.Commande co in cl.commande)
                                {
                                    // One bad order id throws, which rolls back the whole client,
                                    // including orders already written.
                                    if (!int.TryParse(co.id, out int idZENREMEXCommande))
                                    {
                                        throw new FormatException("Impossible de convertir l'identifiant de la commande. La source ne contient pas un identifiant valide.");
                                    }

                                    int idAdresseLivraison_gpcom = 0;
                                    // Missing delivery fields become empty strings after trimming.
                                    string nom = co.livraison?.nom?.Trim() ?? "", adress = co.livraison?.adresse?.Trim() ?? "", codePostal = co.livraison?.codepostal?.Trim() ?? "",
                                        ville = co.livraison?.ville?.Trim() ?? "", pays = co.livraison?.pays?.Trim() ?? "", tel = co.livraison?.tel?.Trim() ?? "";

                                    // One delivery address is created for every order, even one
                                    // with no lines. Its id is passed on to the order.
                                    idAdresseLivraison_gpcom = gpDatabaseService.CreerUneAdresse(cli.GPComId, nom, adress, codePostal, ville, pays, tel, "");


                                    // An order without lines keeps its address but gets no piece
                                    // number and no order.
                                    if (co.ligne != null)
                                    {
                                        // The piece number depends on Settings.Default.NumPoste
                                        // and on the client order type CC.
                                        string numeroPiece = gpDatabaseService.CreerNumPiece(Settings.Default.NumPoste, TypePiece.CC);
                                        decimal montantHTCommande = 0, montantHTLignes = 0, totalTVA = 0, totalTVALignes = 0, totalTTCLignes = 0, benefice = 0, tauxTVaAvg;
                                        // Line numbering starts at 1 within each piece.
                                        int nombreLigne = 1;
                                        int idCommandSecteur = 0;

                                        // The sector for the whole order is taken from the first
                                        // line's article code only.
                                        Ligne? firstLigne = co.ligne.FirstOrDefault();
                                        //Retrouve le secteur si le code article existe
                                        if (firstLigne != null && string.IsNullOrWhiteSpace(firstLigne.codearticle) == false && firstLigne.codearticle != "DIVERS")
                                        {

                                            //Récupération  du secteur d'après le code Article.
                                            string codeArtFirst = firstLigne.codearticle.Trim();
                                            // A remembered sector is looked up by article code and
                                            // society, which avoids asking the user again.
                                            var secteurArticle = syncService.SecteursPieces?.FirstOrDefault(e => e.ValOrigine == codeArtFirst && e.SocieteId == societe.ID);

                                            if (secteurArticle != null)
                                            {
                                                idCommandSecteur = secteurArticle.ValCorrespondance;
                                            }
                                            else if(gpDatabaseService.GetCompositionCount(codeArtFirst) > 0)
                                            {
                                                // The sector prompt appears only for articles whose
                                                // composition count is positive. It is optional, so
                                                // cancelling leaves the sector at 0.
                                                Views.Selection viewSecteurSelection = new Views.Selection("",
                                                    "Merci de sélectionner un secteur pour l'article ayant le code article suivant : " + codeArtFirst, gpDatabaseService.GetSecteurs());

                                                viewSecteurSelection.IsMandatory = false;
                                                bool? resultDialog = viewSecteurSelection.ShowDialog();

                                                if (resultDialog.HasValue && resultDialog.Value)
                                                {
                                                    idCommandSecteur = (int)viewSecteurSelection.SelectedValue;
                                                    // The choice is stored in the sync store and saved
                                                    // with this client's commit, so the same article in
                                                    // the same society is not asked about again.
                                                    syncService.SecteursPieces?.Add(new SecteurPieceEntity()
                                                    {
                                                        SocieteId = societe.ID,
                                                        ValOrigine = codeArtFirst,
                                                        ValCorrespondance = idCommandSecteur
                                                    });
                                                }
                                            }
                                        }

                                        foreach (Ligne l in co.ligne)
                                        {
                                            string libelle = l.libelle == null ? "" : l.libelle.Trim();
                                            // An empty article code falls back to DIVERS.
                                            string codeArticle = string.IsNullOrEmpty(l.codearticle) ? "DIVERS" : l.codearticle.Trim();
                                            int quantite = 0;

                                            // For an unknown code the user picks an article. If
                                            // they cancel, an empty code is used for the label and
                                            // stock lookups that follow.
                                            if (!gpDatabaseService.ArticleExist(codeArticle))
                                            {
                                                //Demander la selection d'un article GPCom.
                                                codeArticle = SelectCodeArticle(gpDatabaseService, codeArticle);
                                            }

                                            string _libCodeArticle = gpDatabaseService.GetLibelleByCodeArticle(codeArticle);
                                            decimal valStockUnitaire = gpDatabaseService.GetValStockUnitaire(codeArticle);

                                            // The catalogue label replaces the incoming label,
                                            // except for DIVERS lines, which keep their own text.
                                            if (!string.IsNullOrEmpty(_libCodeArticle) && codeArticle != "DIVERS")
                                            {
                                                libelle = _libCodeArticle;
                                            }

                                            //Parse des valeurs dans la ligne, au cas où il y aurait que dalle
                                            if ((l.totalht?.Trim() ?? "") == "")
                                            {
                                                // Blank amounts are treated as zero, so they parse
                                                // instead of failing the client.
                                                l.totalht = "0";
                                            }

                                            if ((l.montanttva?.Trim() ?? "") == "")
                                            {
                                                l.montanttva = "0";
                                            }

                                            if ((l.quantite?.Trim() ?? "") == "")
                                            {
                                                l.quantite = "0";
                                            }

                                            // decimal.TryParse without a culture uses the current
                                            // culture's decimal separator. A value that cannot be
                                            // parsed throws and fails the client.
                                            if (!decimal.TryParse(l.totalht, out decimal totalHT))
                                            {
                                                throw new FormatException();
                                            }

                                            if (!decimal.TryParse(l.montanttva, out decimal montantTVA))
                                            {
                                                throw new FormatException();
                                            }

                                            if (!int.TryParse(l.quantite, out quantite))
                                            {
                                                throw new FormatException();
                                            }

                                            // The VAT rate is a percentage: 20 tax on 100 excl.
                                            // tax gives 20.00. It is 0 when either amount is zero
                                            // or negative.
                                            decimal tVAFraction = (montantTVA > 0 && totalHT > 0) ? Math.Round((montantTVA / totalHT) * 100, 2, MidpointRounding.ToEven) : 0;

                                            //Calcul sur les montants
                                            montantHTLignes += totalHT;
                                            // montantHTCommande and montantHTLignes accumulate the
                                            // same values and are passed separately to the order.
                                            montantHTCommande += totalHT;
                                            // totalTTCLignes adds up the amounts
                                            // including tax, for example 100 + 20 = 120.
                                            totalTTCLignes += totalHT + montantTVA;
                                            // Margin is the excl.-tax total minus stock value
                                            // times quantity; for example, 100 - 30 × 2 gives 40.
                                            benefice += totalHT - valStockUnitaire * quantite;

                                            // The unit price is the rounded total divided by
                                            // quantity, for example 100 / 3 = 33.33, and 0 when
                                            // the quantity is 0. The accounting category is chosen
                                            // from the rounded VAT rate.
                                            gpDatabaseService.CreerUneLigne(
                                                    nombreLigne,
                                                    numeroPiece,
                                                    "Art",
                                                    codeArticle,
                                                    quantite,
                                                    libelle,
                                                    quantite == 0 ? 0 : Math.Round(totalHT / quantite, 2, MidpointRounding.ToEven),
                                                    totalHT,
                                                    totalHT,
                                                    gpDatabaseService.GetIdCatComptableByTaux(Math.Round(tVAFraction, 2, MidpointRounding.ToEven)),
                                                    Math.Round(tVAFraction, 2, MidpointRounding.ToEven),
                                                    Math.Round(montantTVA, 2, MidpointRounding.ToEven),
                                                    Math.Round(totalHT + montantTVA, 2, MidpointRounding.ToEven),
                                                    Math.Round(totalHT - valStockUnitaire * quantite, 2, MidpointRounding.ToEven),
                                                    valStockUnitaire,
                                                    1,
                                                    1
                                                    );

                                            nombreLigne++;
                                        }

                                        // totalTVALignes holds the total VAT, for
                                        // example 120 - 100 = 20.
                                        totalTVALignes = totalTTCLignes - montantHTLignes;
                                        // The average rate comes from the order totals. For
                                        // example, lines of 100 + 20 tax and 50 + 5.5 tax give
                                        // 25.5 / 150 × 100 = 17.00; it is 0 when the excl.-tax
                                        // total is zero.
                                        tauxTVaAvg = montantHTLignes == 0 ? 0 : Math.Round(totalTVALignes / montantHTLignes * 100, 2, MidpointRounding.ToEven);

                                        // The creation date must match dd/MM/yyyy HH:mm:ss
                                        // exactly. It is checked only after the lines are written,
                                        // so a bad date relies on the rollback to undo them.
                                        if (!DateTime.TryParseExact(co.datecreation, "dd/MM/yyyy HH:mm:ss", new System.Globalization.CultureInfo("fr-FR"), System.Globalization.DateTimeStyles.None, out DateTime dateCreation))
                                        {
                                            throw new TorvoLin.Exceptions.xml.DateFormatException("La date de bon de commande envoyé par la source est invalide.");
                                        }
                                       
                                        // The customer name is sent as "nom prenom" in upper case
                                        // without accents. If the new client's accounting code
                                        // cannot be read, DOException is thrown and the client is
                                        // rolled back.
                                        string numeroPieceComp = gpDatabaseService.CreerCommandeClient(
                                          numeroPiece, seller_id_gpcom, cli.GPComId,
                                            "", TextUtil.RemoveAccentAndDiatrics((cl.nom.Trim() + " " + cl.prenom.Trim()).ToUpper()),
                                            cl.adresse, cl.codepostal, cl.ville, cl.pays,
                                            nom, adress, codePostal, ville, pays, dateCreation,
                                            montantHTCommande, montantHTLignes, totalTVALignes, totalTTCLignes, totalTVA,
                                            co.commentaires?.Trim() ?? "", DateTime.Now, DateTime.Now,
                                            gpDatabaseService.GetCodeJourn()?.Trim() ?? "", gpDatabaseService.GetCodeComptableClient(cli.GPComId)?.Trim() ?? throw new Exceptions.DOException("Impossible de récupérer le code comptable du nouveau client ! " + cli.GPComId.ToString()), benefice, idAdresseLivraison_gpcom,
                                            tauxTVaAvg, idCommandSecteur, co.financement);

                                        LogClientTransfert.AppendLine();
                                        LogClientTransfert.Append("Pièce ajoutée : " + numeroPieceComp + " pour la commande ZENREMEX : " + idZENREMEXCommande.ToString());
                                    }
                                }
                            }

                            // Reached only after every order of this client succeeded. The target
                            // database commits first, then the sync changes are saved and
                            // committed.
                            gpDatabaseService.CommitTransaction();
                            syncService.SaveChanges();
                            syncService.Database.CommitTransaction();
                            ClientActionResult.ActionSucceed();
                        }
                        catch (Exception ex)
                        {
                            // Any failure after validation is logged with its exception and rolls
                            // back both transactions. The loop then moves on to the next client.
                            Logger.Error(ex);
                            ClientActionResult.SetMessage(ex.Message);
                            gpDatabaseService?.RollbackTransaction();
                            syncService.Database.RollbackTransaction();
                            continue;
                        }
                    }
                    // One summary of every client and piece transferred in this run, including
                    // clients that later failed.
                    Logger.Info(LogClientTransfert.ToString());
                    syncService.Database.CloseConnection();
                }
            }

            return actionResults;
        }

        /// <summary>
        /// Returns the stored seller mapping for this exact incoming name and society, or null.
        /// </summary>
        private VendeurEntity? GetExistingSellerSameContextOrNull(SyncDataService sync, string receivedSellerName, int receivedSocietyId)
        {
            return sync.Vendeurs?.FirstOrDefault(e => e.Nom_Zenremex != null && e.Nom_Zenremex == receivedSellerName && e.SocieteId == receivedSocietyId);
        }

        /// <summary>
        /// Returns the society named by the seller's RedirectionSocieteId, or null if it is not
        /// found.
        /// </summary>
        private SocieteEntity? GetSocietyRedirectionBySeller(SyncDataService sync, VendeurEntity sellerEntity)
        {
            return sync.Societes?.FirstOrDefault(e => e.ID == sellerEntity.RedirectionSocieteId);
        }

        /// <summary>
        /// Repeats the sync lookup, then asks the user to map the name to a seller of the target
        /// database. The returned entity is not added to the store here; the caller adds it.
        /// Returns null if the user cancels.
        /// </summary>
        private VendeurEntity? BeginCreationEntity(SyncDataService sync, GPDatabaseService service, string receivedSellerName, int receivedSocietyId)
        {
            VendeurEntity? vendeur = sync.Vendeurs?.FirstOrDefault(e => (e.Nom_Zenremex != null && (e.Nom_Zenremex == receivedSellerName)) && (receivedSocietyId == e.SocieteId));

            if (vendeur == null && service != null)
            {
                //Vérifie que nous avons de quoi pouvoir créer le commercial, sinon tout les commerciaux.
                var opt = service.GetPossiblyCommercialByName(receivedSellerName);

                // When no seller resembles the name, the full seller list is offered instead.
                if (opt.Count < 1)
                {
                    opt = service.GetCommerciaux();
                }

                Views.Selection viewSelection = new Views.Selection("Sélection d'un commercial",
                "Merci de séléctionner un commercial GPCom pour ce commercial : " + receivedSellerName.Trim(), opt);

                bool? resultDialog = viewSelection.ShowDialog();
                if (resultDialog.HasValue && resultDialog.Value)
                {
                    vendeur = new VendeurEntity()
                    {
                        Nom_Zenremex = receivedSellerName,
                        Id_GPCom = (int)viewSelection.SelectedValue,
                        SocieteId = receivedSocietyId
                    };
                }
            }

            return vendeur;
        }

        /// <summary>
        /// Asks for a seller from the full list; returns 0 if the dialog is cancelled.
        /// </summary>
        private int SelectSellerEntity(GPDatabaseService service)
        {
            var opt = service.GetCommerciaux();
            int idResult = 0;
            Views.Selection viewSelection = new Views.Selection("Sélection d'un commercial",
                "Merci de séléctionner un commercial GPCom", opt);

            bool? resultDialog = viewSelection.ShowDialog();
            if (resultDialog.HasValue && resultDialog.Value)
            {
                idResult = (int)viewSelection.SelectedValue;
            }

            return idResult;
        }

        /// <summary>
        /// Asks for an article from the full catalogue; returns an empty string if the dialog is
        /// cancelled.
        /// </summary>
        private string SelectCodeArticle(GPDatabaseService service, string codeArticle)
        {
            var opt = service.GetArticles();
            string result = "";

            Views.Selection viewSelection = new Views.Selection("Sélectionner d'un article",
                "Merci de sélectionner l'article pour le code article suivant: " + codeArticle, opt);

            bool? resultDialog = viewSelection.ShowDialog();
            if (resultDialog.HasValue && resultDialog.Value)
            {
                result = viewSelection.SelectedValue.ToString() ?? "";
            }

            return result;
        }
    }
}
