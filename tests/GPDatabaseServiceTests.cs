/*
 * Builds a fresh SQLite file from gp.sql for each test, points GPDatabaseService at it, and reads
 * the outcome back through a separate raw SqliteConnection, column by column. xUnit creates a new
 * instance per test, so the constructor and Dispose bracket every test with its own database. The
 * facture test builds on InsererCommande, so its expected numbers depend on both the seed rows in
 * gp.sql and NumPoste being 3. DernNumIN starts at 7, as the failing-intervention test shows.
 */
using Microsoft.Data.Sqlite;
using TorvoLin.Datas;
using TorvoLin.Entities.GP;
using TorvoLin.Exceptions;
using TorvoLin.Lib;
using TorvoLin.Models;
using TorvoLin.Services;
using Xunit;

namespace TorvoLin.Tests;

/// <summary>
/// The GP writes of INSERT and FACTURE, made through GPDatabaseService in the order the controllers
/// make them, on a fresh GP database made from gp.sql and reached through the OleDb stand-in.
/// </summary>
public class GPDatabaseServiceTests : IDisposable
{
    /// <summary>
    /// A random file name gives each test instance a database of its own.
    /// </summary>
    private readonly string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
    private readonly GPDatabaseService gp;

    public GPDatabaseServiceTests()
    {
        // Disposing this connection before the service opens the file keeps the two from sharing a
        // handle. ExecuteNonQuery runs every statement in the script text.
        using (var connection = new SqliteConnection("Data Source=" + path))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gp.sql"));
            command.ExecuteNonQuery();
        }
        // The 3 reappears as the "03" in piece numbers. Settings.Default is shared, so the value
        // is set before the service is created.
        Settings.Default.NumPoste = 3;
        gp = new GPDatabaseService(path);
    }

    public void Dispose()
    {
        // Pooled connections keep the file open, and File.Delete can fail while a handle remains;
        // clearing the pools releases them.
        SqliteConnection.ClearAllPools();
        File.Delete(path);
    }

    /// <summary>
    /// Fails unless exactly one row comes back. NULL becomes null so that expected arrays can say
    /// null. SQLite hands integers back as long and reals as double, hence the 1L and 1100.0 forms
    /// in the expected values.
    /// </summary>
    private object?[] Row(string sql)
    {
        using var connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        Assert.True(reader.Read(), "Aucune ligne pour : " + sql);
        var row = new object?[reader.FieldCount];
        for (int i = 0; i < row.Length; i++)
            row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
        Assert.False(reader.Read(), "Plus d'une ligne pour : " + sql);
        return row;
    }

    private long Count(string sql) => (long)Row(sql)[0]!;

    /// <summary>
    /// Only the names vary. The tests expect the accounting code to be built from them: "Durand"
    /// gives 411DURAND1.
    /// </summary>
    private int CreerClient(string nom, string prenom) =>
        gp.CreerUnClient(101, nom, prenom, 5, "Mme", "3 rue des Lilas", "69003", "Lyon", "France", null, "0611223344",
            "Banque Rhone", "1 place Bellecour", "elise@example.org", "12/03/26 10:15:00", "", "");

    /// <summary>
    /// What InsertController writes for one client with an order of two lines.
    /// </summary>
    private (int client, int adresse, string numPiece) InsererCommande()
    {
        // Every write of one insert shares this transaction, up to the commit below.
        gp.BeginTransaction();
        int client = CreerClient("Durand", "Élise");
        int adresse = gp.CreerUneAdresse(client, "Durand", "5 rue du Port", "69002", "Lyon", "France", "", "");
        string numPiece = gp.CreerNumPiece(Settings.Default.NumPoste, TypePiece.CC);
        decimal valStock = gp.GetValStockUnitaire("POMPE01");
        gp.CreerUneLigne(1, numPiece, "Art", "POMPE01", 1, gp.GetLibelleByCodeArticle("POMPE01") ?? "", 1000m, 1000m, 1000m,
            gp.GetIdCatComptableByTaux(20m), 20m, 200m, 1200m, 1000m - valStock, valStock, 1, 1);
        gp.CreerUneLigne(2, numPiece, "Art", "POSE", 2, "Pose", 50m, 100m, 100m,
            gp.GetIdCatComptableByTaux(10m), 10m, 10m, 110m, 100m, 0m, 1, 1);
        // The header totals add up the two lines: HT 1000 + 100 = 1100, VAT 200 + 10 = 210, TTC
        // 1310. The delivery postcode is passed as null.
        gp.CreerCommandeClient(numPiece, 5, client, "", "DURAND ELISE", "3 rue des Lilas", "69003", "Lyon", "France",
            "DURAND", "5 RUE DU PORT", null, "LYON", "FRANCE", new DateTime(2026, 3, 12, 10, 15, 0),
            1100m, 1100m, 210m, 1310m, 0m, "", DateTime.Now, DateTime.Now, gp.GetCodeJourn() ?? "",
            gp.GetCodeComptableClient(client) ?? "", 500m, adresse, 19.09m, 0,
            new Financement { NomBanque = "Credit Sud", Credit = "1000.00", NombreMois = "24", Mensualite = "45.50", Acompte = "200.00" });
        gp.CommitTransaction();
        return (client, adresse, numPiece);
    }

    [Fact]
    public void InsertEcritLeClientSonAdresseEtSaCommande()
    {
        (int client, int adresse, string numPiece) = InsererCommande();

        Assert.Equal(["411DURAND1", "DURAND ELISE", "411000"], Row($"SELECT CodeComptable, Nom, Collectif FROM TClient WHERE CodeClient = {client}"));
        Assert.Equal([(long)client, "5 RUE DU PORT"], Row($"SELECT CodeClient, Adresse FROM TClientAdresse WHERE IdClientAdresse = {adresse}"));
        // CC, then the current yyMM, then poste 03, then the counter 42 padded to six digits.
        Assert.Matches($"^CC{DateTime.Now:yyMM}03000042$", numPiece);
        // SoldePiece is 1110, which is the TTC of 1310 minus the 200 deposit. CodeLiv is null
        // because the delivery postcode was passed as null.
        Assert.Equal(["CC", "Commande client", (long)client, 1L, 1100.0, 1100.0, 210.0, 1310.0, 1110.0, 1L, (long)adresse, "411DURAND1", "69003", null],
            Row($"SELECT TypePiece, Type, CodeClient, IdDepot, BrutHtE, NetHtE, TotTvaE, NetTTCE, SoldePiece, IdCatCompta1, IdClientAdresse, CompteClient, Code, CodeLiv FROM TPieceVentePied WHERE NumPiece = '{numPiece}'"));
        Assert.Equal(["POMPE01", 1.0, 1L, "POSE", 2.0, 2L], Row($"SELECT a.CodeArticle, a.Quant, a.CatComptable, b.CodeArticle, b.Quant, b.CatComptable FROM TPieceVenteLigne a, TPieceVenteLigne b WHERE a.NumPiece = '{numPiece}' AND a.IdLigne = 1 AND b.NumPiece = a.NumPiece AND b.IdLigne = 2"));
        Assert.Equal(2L, Count($"SELECT COUNT(*) FROM TPieceVenteLigne WHERE NumPiece = '{numPiece}'"));
        // The note is built from the monthly payment plus "/MOIS", the duration stays text, and
        // MontantFin comes from Credit.
        Assert.Equal([2L, 1L, "Credit Sud", 1000.0, "24", "45.50/MOIS", 200.0], Row($"SELECT IdTypeEtat, Financement, FinancePar, MontantFin, Duree, [Note], Acompte FROM TPieceFinancement WHERE NumPiece = '{numPiece}'"));
        Assert.Equal(42L, Count("SELECT DernNumCC FROM TParam"));
    }

    [Fact]
    public void FactureTransformeLaCommandeEnInterventionPuisEnFacture()
    {
        (int client, _, string numCommande) = InsererCommande();

        gp.BeginTransaction();
        int technicien = 9;
        // The seed data is expected to tie technician 9 to depot 2.
        int depot = gp.GetIDDepotFromVendeur(technicien);
        string numIntervention = gp.CreerInterventionDepuisCommandeClient(numCommande, technicien, gp.GetIdTypeIntervention("installation"),
            depot, new DateTime(2026, 3, 20, 8, 30, 0), DateUtil.GetLastSundayOfMonth(2026, 3), "08:30", 1, "Societe Lyon");
        // After this, the tests expect the order's rows gone and an AR-prefixed copy kept.
        // Creating the invoice does the same to the intervention.
        gp.SupprimerPiece(numCommande);
        string? numFacture = gp.CreerFactureDepuisIntervention(numIntervention, "Societe Lyon");
        gp.CommitTransaction();

        Assert.Equal(2, depot);
        Assert.Matches($"^IN{DateTime.Now:yyMM}03000008$", numIntervention);
        Assert.Matches($"^FA{DateTime.Now:yyMM}03000013$", numFacture);
        Assert.Equal(0L, Count($"SELECT COUNT(*) FROM TPieceVentePied WHERE NumPiece IN ('{numCommande}', '{numIntervention}')"));
        Assert.Equal(["ARCC", 2L, 1310.0], Row($"SELECT TypePiece, IdDepot, NetTTCE FROM TPieceVentePied WHERE NumPiece = 'AR{numCommande}'"));
        // The intervention's 08:30 time is kept only in HeurePassage; DatePiece holds the day at
        // midnight.
        Assert.Equal(["ARIN", "Intervention", 9L, 3L, 2L, numCommande, "08:30", 1L, "2026-03-20 00:00:00"],
            Row($"SELECT TypePiece, Type, IdTechnicien, IdTypeIntervention, IdDepot, Origine, HeurePassage, Creneau, DatePiece FROM TPieceVentePied WHERE NumPiece = 'AR{numIntervention}'"));
        Assert.Equal(["FA", "Facture", numIntervention, (long)client, 1310.0],
            Row($"SELECT TypePiece, Type, Origine, TiersOrigine, NetTTCE FROM TPieceVentePied WHERE NumPiece = '{numFacture}'"));

        Assert.Equal(0L, Count($"SELECT COUNT(*) FROM TPieceVenteLigne WHERE NumPiece IN ('{numCommande}', '{numIntervention}')"));
        Assert.Equal(2L, Count($"SELECT COUNT(*) FROM TPieceVenteLigne WHERE NumPiece = 'AR{numCommande}'"));
        // The archived intervention holds three lines: the two article lines plus one more.
        Assert.Equal(3L, Count($"SELECT COUNT(*) FROM TPieceVenteLigne WHERE NumPiece = 'AR{numIntervention}'"));
        Assert.Equal([$"Intervention {numIntervention} du 20/03/26"], Row($"SELECT Libelle FROM TPieceVenteLigne WHERE NumPiece = '{numFacture}' AND IdLigne = 1"));
        Assert.StartsWith($"Commande client : {numCommande} du ", (string?)Row($"SELECT Libelle FROM TPieceVenteLigne WHERE NumPiece = '{numFacture}' AND IdLigne = 2")[0]);
        Assert.Equal(["POMPE01", 2L, "POSE", 2L], Row($"SELECT a.CodeArticle, a.IdDepot, b.CodeArticle, b.IdDepot FROM TPieceVenteLigne a, TPieceVenteLigne b WHERE a.NumPiece = '{numFacture}' AND a.IdLigne = 3 AND b.NumPiece = a.NumPiece AND b.IdLigne = 4"));
        // The financing row follows the order to its archived number and records technician 9 as
        // idPoseur.
        Assert.Equal([$"AR{numCommande}", 9L], Row("SELECT NumPiece, idPoseur FROM TPieceFinancement"));

        Assert.Equal([9.0, 10.0, 0.0, 4.0], Row("SELECT Stock, StockTheo, CdeClient, QuantStock FROM TArticle, TStockDepot WHERE TArticle.CodeArticle = 'POMPE01' AND TStockDepot.CodeArticle = 'POMPE01'"));
        // Invoicing one pump moves depot stock from 5 to 4 (quantity -1), valued at -600.
        Assert.Equal([2L, (long)client, "FA", numFacture, 5.0, -1.0, 4.0, -600.0], Row("SELECT IdDepot, IdTiers, CodeMvt, NumPiece, StockAvMvt, QuantMvt, StockApresMvt, ValeurMvtEuro FROM TMouvStock WHERE CodeArticle = 'POMPE01'"));
        Assert.Equal([2L, 4L, "Pompes a chaleur", "Garantie constructeur", (long)client, "Pompe a chaleur", "Puissance", "12 kW"],
            Row("SELECT IdContrat, IdFamille, Famille, Intitule, CodeClient, Designation, Param1, Val1 FROM TClientMateriel WHERE CodeArticle = 'POMPE01'"));
        // These counters match the 000008 and 000013 endings of the intervention and invoice
        // numbers.
        Assert.Equal([8L, 13L], Row("SELECT DernNumIN, DernNumFA FROM TParam"));
    }

    [Fact]
    public void UnSecondClientAuxMemesSixLettresPrendLeSuffixe2()
    {
        CreerClient("Durand", "Élise");
        // "Durandal" shares its first six letters, DURAND, with the first client, so its
        // accounting code takes the next suffix.
        int second = CreerClient("Durandal", "Pierre");

        Assert.Equal(["411DURAND2"], Row($"SELECT CodeComptable FROM TClient WHERE CodeClient = {second}"));
    }

    [Fact]
    public void UneCommandeInexistanteNeDevientPasUneIntervention()
    {
        // No transaction is open here, so the unchanged DernNumIN shows that a missing order uses
        // up no intervention number.
        Assert.Throws<CommandeClientInexistanteException>(() => gp.CreerInterventionDepuisCommandeClient(
            "CC260399000001", 9, 3, 2, DateTime.Now, DateTime.Now, "08:30", 1, "Societe Lyon"));
        Assert.Equal([7L], Row("SELECT DernNumIN FROM TParam"));
    }

    [Fact]
    public void UnTechnicienInconnuNeDonneAucunDepot()
    {
        // An unknown technician is expected to raise FormatException, rather than return a default
        // depot.
        Assert.Throws<FormatException>(() => gp.GetIDDepotFromVendeur(-1));
    }

    [Fact]
    public void UneValeurNonConvertibleEstIgnoreeAuMappage()
    {
        // "C42" cannot become CodeClient's int, and 70000 is outside short's range, so both stay
        // 0. NomClient is still filled, so one bad value does not stop the rest.
        var piece = MapUtil.MapDictionaryToObject<TPieceVentePied>(new Dictionary<string, object>
        {
            ["CodeClient"] = "C42", ["AnneePaye"] = 70000, ["NomClient"] = "DURAND"
        });

        Assert.Equal((0, (short)0, "DURAND"), (piece.CodeClient, piece.AnneePaye, piece.NomClient));
    }

    [Fact]
    public void UnClientEcritPuisAnnuleNeLaissePasDeLigne()
    {
        gp.BeginTransaction();
        CreerClient("Durand", "Élise");
        // Rolling back must discard the client row written inside the transaction.
        gp.RollbackTransaction();

        Assert.Equal(0L, Count("SELECT COUNT(*) FROM TClient"));
    }
}
