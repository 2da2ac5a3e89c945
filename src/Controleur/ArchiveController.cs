/*
 * For each client in the initialised model, turns a customer order in the société's GPCom database
 * into an intervention, deletes the order, then creates an invoice from that intervention, adding
 * one ActionResult per client. A SQLite sync database maps source ids to the société, the GPCom
 * client and the technicien, and dialogs ask the user whenever a mapping or value is missing. Each
 * client runs under two transactions: the sync one opens before the technicien lookup and the
 * GPCom one just before the writes. The GPCom transaction commits first, then the sync one. Any
 * exception rolls back whichever is open, records the message and moves on to the next client.
 */
using TorvoLin.Datas;
using TorvoLin.Entities;
using TorvoLin.Exceptions;
using TorvoLin.Lib;
using TorvoLin.Services;
using TorvoLin.Views;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Windows;
using static System.Net.Mime.MediaTypeNames;

namespace TorvoLin.Controleur;

public class ArchiveController(string ftpPath) : ActionController(ftpPath)
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// The returned collection starts with the initialisation result, followed by one entry per
    /// client; if initialisation fails, that first entry is the only one.
    /// </summary>
    public override ICollection<ActionResult> DoAction()
    {
        ActionResult initResult = InitialiserModele();
        ICollection<ActionResult> result = new LinkedList<ActionResult>();
        result.Add(initResult);
        if (initResult.IsSuccess)
        {
            // This check sits outside the per-client try, so the exception leaves DoAction instead
            // of being recorded as a client result.
            if (Model == null || Model.client == null) throw new DOException("Le modèle transmis ne contient pas les commandes à archiver");
            using SyncDataService? databaseService = SyncDataService.CreateSqlite(Services.PathLoader.GetSyncDataDbPath());
            foreach(var c in Model.client)
            {
                StringBuilder log = new StringBuilder();
                log.AppendLine();
                log.Append("Intervention & Facturation");
                log.AppendLine();
                // The result is added before any work, so a failing client still appears in the
                // list; it is marked successful only by ActionSucceed at the end of the try.
                ActionResult currentClient = new ActionResult { 
                    ActionName = "Facturation d'une intervention" };
                result.Add(currentClient);
                SocieteEntity? gpSociete = null;
                GPDatabaseService? gPDatabase = null;
                try
                {
                    // Ids arrive as strings; a non-numeric value such as "12a" throws
                    // FormatException, which is handled by the general catch below.
                    if(!int.TryParse(c.societe_id, out int societe_id))
                    {
                        throw new FormatException("Conversion de l'id de la société impossible");
                    }
                    if(!int.TryParse(c.id, out int idClient))
                    {
                        throw new FormatException("Conversion de l'id du client impossible");
                    }
                    if (c.intervention == null)
                    {
                        throw new DOException("La source ne fourni pas les données d'intervention nécessaire à sa création");
                    }
                    // The société is first found by the source's id (ZenremexId), not by its local
                    // ID.
                    gpSociete = databaseService.Societes?.FirstOrDefault(e => e.ZenremexId == societe_id) ?? throw new DOException("Le synchronisateur ne trouve pas de société avec l'id " + societe_id);
                    if (gpSociete.GPAccess == null)
                    {
                        throw new DOException("Le chemin à la base de données de la société " + societe_id + " n'est pas configuré");
                    }

                    // A null result means the synchroniser does not know this client; gpClientCode
                    // then stays 0, which the log reports as not found.
                    ClientEntity? cli_temp = databaseService.Clients?.FirstOrDefault(e => e.ZenremexId == idClient);
                    int gpClientCode = 0;
                    string comNumPiece;
                    if (cli_temp != null)
                    {
                        gpClientCode = cli_temp.GPComId;
                        // A known client's own SocieteId wins over the one sent by the source; the
                        // société is then looked up by ID rather than by ZenremexId.
                        if(cli_temp.SocieteId != societe_id)
                        {
                            societe_id = cli_temp.SocieteId;
                            gpSociete = databaseService.Societes?.FirstOrDefault(e => e.ID == cli_temp.SocieteId);
                        }
                        // Checked again because gpSociete may have just been replaced by the
                        // lookup by ID, which can return null.
                        if (gpSociete?.GPAccess == null)
                        {
                            throw new DOException("Le chemin à la base de données de la société " + societe_id + " n'est pas configuré, merci de contacter un administrateur");
                        }
                        gPDatabase = new GPDatabaseService(gpSociete.GPAccess);
                        // For a known client, the order to invoice is taken from GPCom using the
                        // client's GPCom code.
                        comNumPiece = gPDatabase.GetPremiereCommandeNumPieceDepuisIdClient(gpClientCode) ?? throw new DOException("Impossible de trouver la commande client depuis GPCom pour le client : " + gpClientCode);
                    }
                    else { // Le client ZENREMEX n'a pas été trouvé on demande à l'utilisateur un numéro de commande
                        // An unknown client keeps the société sent by the source.
                        gPDatabase = new GPDatabaseService(gpSociete.GPAccess);
                        bool resFind = false;
                        string cmdReceived = "";
                        // Cancelling this first dialog stops the process, as in the loop below.
                        if (!AskUserForCmdNumber("Nous ne trouvons pas le client pour cette demande de facturation.\r\nMerci d'indiquer le numéro de pièce afin de continuer.", gPDatabase, out resFind, out cmdReceived))
                        {
                            throw new UserStoppedProcessException("L'utilisateur n'a pas souhaité continuer le processus de facturation à partir de la demande du numéro de commande.");
                        }
                        // The user is asked again while the entered number does not match an
                        // existing GPCom order; only an explicit cancel ends the loop, by
                        // throwing.
                        while (!resFind)
                        {
                            if(!AskUserForCmdNumber("Cette commande ne semble pas exister dans gpcom.\r\nMerci d'indiquer le numéro de pièce afin de continuer.", gPDatabase, out resFind, out cmdReceived))
                            {
                                // L'utilisateur s'est résigné à ne rien saisir pour la commande, 
                                // donc on force la fin du processus de création
                                throw new UserStoppedProcessException("L'utilisateur n'a pas souhaité continuer le processus de facturation à partir de la demande du numéro de commande.");
                            }
                        }
                        comNumPiece = cmdReceived;
                    }

                    log.Append("Client ZENREMEX : ");
                    log.Append(idClient);
                    log.AppendLine();
                    log.Append("Client GPCom : ");
                    log.Append(gpClientCode==0?"Impossible à trouver":gpClientCode);
                    log.AppendLine();
                    log.Append("Commande N° : ");
                    log.Append(comNumPiece);
                    log.AppendLine();
                    // On récupère l'id du technicien, du dépôt en fonction du poseur
                    string? poseur = c.intervention.nomposeur;
                    int technicien_id = -1;
                    // On lance une transaction de synchro
                    databaseService.Database.BeginTransaction();
                    // Stays empty when a known technicien is found, because then no selection
                    // dialog is shown.
                    IDictionary<int, string> techniciensMapping = new Dictionary<int, string>();
                    if (string.IsNullOrWhiteSpace(poseur))
                    {
                        techniciensMapping = gPDatabase.GetTechniciens();
                    }
                    else
                    {
                        // Techniciens are mapped per société, keyed by the name the source sends
                        // as poseur.
                        TechnicienEntity? techEmp = databaseService.Techniciens?.FirstOrDefault(e => e.Nom_Zenremex == poseur && e.SocieteId == gpSociete.ID);
                        // Le poseur n'est pas trouvé dans le database des techniciens
                        // Donc on créé un mapping de la bdd GP pour demander un choix à l'utilisateur
                        // En lui indiquant quel nom a été envoyé depuis le ZENREMEX
                        if (techEmp == null)
                        {
                            techniciensMapping = gPDatabase.GetTechniciens();
                        }
                        else
                        {
                            technicien_id = techEmp.Id_Gp;
                        }
                    }
                    // Si l'id du technicien est à -1 cela signifie que le gestionnaire n'a pas encore choisit 
                    // un technicien, il est donc nécessaire de le demander
                    if (technicien_id == -1)
                    {
                        // Mandatory selection; a dialog that still returns without true stops
                        // the process for this client.
                        var selectTechnicien = new Selection("Sélection d'un technicien", poseur == null ? "Merci de sélectionner un technicien pour la création de l'intervention" : "Merci de sélectionner un technicien issue de GPCom correspondant à celui-ci : " + poseur, techniciensMapping)
                        {
                            IsMandatory = true
                        };
                        if (selectTechnicien.ShowDialog() == true)
                        {
                            // The cast assumes SelectedValue holds one of the int keys from
                            // techniciensMapping.
                            technicien_id = (int)selectTechnicien.SelectedValue;
                            // Si le poseur n'est pas null cela signifie que le technicien n'existe pas en base on l'ajoute
                            if (!string.IsNullOrWhiteSpace(poseur) && technicien_id > -1)
                            {
                                databaseService.Techniciens?.Add(new TechnicienEntity { Id_Gp = technicien_id, Nom_Zenremex = poseur, SocieteId = societe_id, Societe = gpSociete });
                            }
                        }
                        else
                        {
                            throw new UserStoppedProcessException("L'utilisateur n'a pas sélectionné de technicien pour la création de l'intervention.");
                        }
                    }
                    log.Append("Id Technicien : ");
                    log.Append(technicien_id);
                    log.AppendLine();
                    // The dépôt is derived from the chosen technicien rather than sent by the
                    // source.
                    int depot_id = gPDatabase.GetIDDepotFromVendeur(technicien_id);
                    log.Append("Id Dépôt : ");
                    log.Append(depot_id);
                    log.AppendLine();
                    // The intervention type is always looked up under the label "installation".
                    int typeIntervention = gPDatabase.GetIdTypeIntervention("installation");
                    log.Append("Id Type Intervention : ");
                    log.Append(typeIntervention);
                    log.AppendLine();
                    string? dateInterv = c.intervention.dateintervention;
                    string? heurIntervStr = null;
                    DateTime heurInterv;
                    // The source date must match "dd/MM/yyyy HH:mm:ss" exactly. When it parses,
                    // heurIntervStr carries only hours and minutes. When it does not, the user
                    // picks a date, and a cancelled dialog falls back to DateTime.Now with
                    // heurIntervStr left null.
                    if (!DateTime.TryParseExact(dateInterv, "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dateIparsed))
                    {
                        SelectDateDialog selectDate = new SelectDateDialog();
                        selectDate.ShowDialog();
                        heurInterv = (selectDate.DialogResult == true) ? selectDate.DateTime : DateTime.Now;
                    }
                    else
                    {
                        heurInterv = dateIparsed;
                        heurIntervStr = heurInterv.ToString("HH:mm");
                    }
                    log.Append("Date Intervention  : ");
                    log.Append(heurInterv.ToString("dd/MM/yyyy HH:mm"));
                    log.AppendLine();
                    // The due date is always the last Sunday of the current month, whatever the
                    // intervention date is.
                    DateTime echeance = DateUtil.GetLastSundayOfMonth(DateTime.Now.Year, DateTime.Now.Month);
                    // Keys match case-sensitively after trimming: "AM" gives 1, "PM" gives 2 and
                    // "DAY" gives 3. Anything else, including "am", null or blank, keeps the
                    // default of 3.
                    Dictionary<string, short> creneauMapping = new Dictionary<string, short> { { "AM", 1 }, { "PM", 2 }, { "DAY", 3 } };
                    string? creneau = c.intervention.creneau;
                    // On attribue par défaut un créneau d'une journée
                    short creneauTime = 3;
                    if (creneau != null && creneau.Trim() != "" &&  creneauMapping.TryGetValue(creneau.Trim(), out short s))
                    {
                        creneauTime = s;
                    }
                    // The GPCom transaction spans three steps: creating the intervention, deleting
                    // the order and creating the invoice. A failure in any of them rolls back all
                    // three.
                    gPDatabase.BeginTransaction();
                    string interventionNumPiece = gPDatabase.CreerInterventionDepuisCommandeClient(comNumPiece, technicien_id, typeIntervention,
                        depot_id, heurInterv, echeance, heurIntervStr, creneauTime, gpSociete.Nom);
                    log.Append("Numéro de pièce de l'intervention créée  : ");
                    log.Append(interventionNumPiece);
                    log.AppendLine();
                    // The order is deleted only after the intervention has been created from it.
                    gPDatabase.SupprimerPiece(comNumPiece);
                    log.AppendLine();
                    log.Append("Suppression de la commande : "+comNumPiece+" terminée");
                    log.AppendLine();

                    string numFacture = gPDatabase.CreerFactureDepuisIntervention(interventionNumPiece, gpSociete.Nom);
                    log.Append("Numéro de pièce de la facture créée  : ");
                    log.Append(numFacture);
                    log.AppendLine();

                    // GPCom commits before the sync database. gPDatabase is cleared right after,
                    // so a later failure in the sync steps does not call RollbackTransaction on
                    // work already committed.
                    gPDatabase.CommitTransaction();
                    log.Append("Transaction GPCom réussie");
                    log.AppendLine();
                    gPDatabase = null;
                    currentClient.SetMessage("Intervention " + interventionNumPiece + " créée et archivée. Facture "+ numFacture+" créée");
                    // Persists any technicien mapping added during selection.
                    databaseService.SaveChanges();
                    // On valide la synchro
                    databaseService.Database.CommitTransaction();
                    currentClient.ActionSucceed();
                    log.Append("Transaction synchro réussie");
                    log.AppendLine();
                    log.Append("Fin Log");
                    Logger.Info(log.ToString());
                }
                catch (UserStoppedProcessException ex)
                {
                    Logger.Warn(ex);
                    gPDatabase?.RollbackTransaction();
                    gPDatabase = null;
                    currentClient.SetMessage(ex.Message);
                    // CurrentTransaction can be null because failures before the technicien step
                    // happen before the sync transaction was opened.
                    if (databaseService.Database.CurrentTransaction != null)
                    {
                        // On rollback la transaction db
                        databaseService.Database.RollbackTransaction();
                    }
                }
                catch (Exception ex)
                {
                    StringBuilder exceptionLog = new StringBuilder();
                    exceptionLog.AppendLine();
                    exceptionLog.Append("Stacktrace Exception : ");
                    exceptionLog.Append(ex.StackTrace);
                    exceptionLog.AppendLine();
                    exceptionLog.Append("Message Exception : ");
                    exceptionLog.Append(ex.Message);
                    exceptionLog.AppendLine();
                    if (ex.InnerException != null)
                    {
                        exceptionLog.Append("Stacktrace InnerException : ");
                        exceptionLog.Append(ex.InnerException.StackTrace);
                        exceptionLog.AppendLine();
                        exceptionLog.Append("Message InnerException : ");
                        exceptionLog.Append(ex.InnerException.Message);
                        exceptionLog.AppendLine();
                    }
                    exceptionLog.Append("Action(s) : ");
                    exceptionLog.Append(log);
                    exceptionLog.AppendLine();
                    exceptionLog.Append("Fin Log Exception");
                    Logger.Error(ex, exceptionLog.ToString());
                    gPDatabase?.RollbackTransaction();
                    gPDatabase = null;
                    currentClient.SetMessage(ex.Message);
                    if (databaseService.Database.CurrentTransaction != null)
                    {
                        // On rollback la transaction db
                        databaseService.Database.RollbackTransaction();
                    }
                }
                // Cleared for every client so nothing from this client carries over to the next
                // iteration.
                gPDatabase = null;
            }
        }
        return result;
    }

    /// <summary>
    /// Shows a dialog to enter a GPCom order number. It returns false only when the dialog result
    /// is exactly false; a null result returns true with exist false, so the caller asks again.
    /// exist is true only when a non-blank number matches an existing order.
    /// </summary>
    private bool AskUserForCmdNumber(string messageToShow, GPDatabaseService databaseService, out bool exist, out string numPiece)
    {
        bool resultAskUser = true;
        exist = false;
        numPiece = "";
        var enterCmd = new InputDataForm("Impossible de trouver le client et sa commande sur GP", messageToShow);
        bool? dialogResult = enterCmd.ShowDialog();
        if (dialogResult == true)
        {
            // The input is trimmed, then uppercased before the existence check; for example " ab12
            // " is checked and returned as "AB12".
            string commandeNumPiece = enterCmd.value.Trim();
            if (!string.IsNullOrWhiteSpace(commandeNumPiece) && databaseService.CustomerCommandExist(commandeNumPiece.ToUpper()))
            {
                numPiece = commandeNumPiece.ToUpper();
                exist = true;
            }
        }
        else if (dialogResult == false)
        {
            resultAskUser = false;
        }
        return resultAskUser;
    }
}
