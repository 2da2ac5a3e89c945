/*
 * Tests run against a throwaway SQLite file built from the sync schema and seeded with two Societe
 * rows (IDs 1 and 2). The constructor creates the file, Dispose deletes it, and Execute does all
 * seeding. The first two tests query and write through SyncDataService and reopen it to check what
 * was saved. The third uses SqLiteDatabase on its own file to check that creating the logs table
 * twice keeps existing rows.
 */
using System.Data.SQLite;
using Microsoft.Data.Sqlite;
using TorvoLin.Entities;
using TorvoLin.Repositories;
using TorvoLin.Services;
using Xunit;

namespace TorvoLin.Tests;

/// <summary>
/// The sync database made from src/Schemas/sync.sql, as the README has it made, read through
/// SyncDataService as the controllers read it.
/// </summary>
public class SyncDataServiceTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own file and no rows leak
    /// between tests.
    /// </summary>
    private readonly string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");

    public SyncDataServiceTests()
    {
        // The script is read from the test output directory, so sync.sql must be copied there. The
        // whole script runs as one command.
        Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sync.sql")));
        Execute("INSERT INTO Societe (ID, ZenremexId, Nom, GPAccess) VALUES (1, 7, 'Societe Lyon', 'lyon.mdb'), (2, 8, 'Societe Nord', 'nord.mdb')");
    }

    public void Dispose()
    {
        // Pooled connections keep the file open, so the pools are cleared before deleting it.
        SqliteConnection.ClearAllPools();
        File.Delete(path);
    }

    /// <summary>
    /// Each call opens and disposes its own connection, so seeding never shares a connection with
    /// the service under test.
    /// </summary>
    private void Execute(string sql)
    {
        using var connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    [Fact]
    public void LesRecherchesDesControleursTrouventLesCorrespondances()
    {
        Execute("""
            INSERT INTO Client (SocieteId, GPComId, ZenremexId) VALUES (1, 42, 101);
            INSERT INTO Vendeur (SocieteId, Nom_Zenremex, Id_GPCom, Redirection, RedirectionSocieteId) VALUES (1, 'Martin', 5, 1, 2);
            INSERT INTO Technicien (SocieteId, Nom_Zenremex, Id_Gp) VALUES (2, 'Bernard', 4), (1, 'Bernard', 9);
            INSERT INTO Secteur (SocieteId, CodeArticle, IdSecteur) VALUES (1, 'POMPE01', 3);
            """);
        using SyncDataService sync = SyncDataService.CreateSqlite(path);

        SocieteEntity societe = sync.Societes.First(e => e.ZenremexId == 7);
        Assert.Equal("lyon.mdb", societe.GPAccess);
        ClientEntity? client = sync.Clients.FirstOrDefault(e => e.ZenremexId == 101);
        Assert.Equal((42, 1), (client?.GPComId, client?.SocieteId));
        // Both the name and the society are matched, as a controller would match them.
        VendeurEntity vendeur = sync.Vendeurs.First(e => e.Nom_Zenremex != null && e.Nom_Zenremex == "Martin" && e.SocieteId == societe.ID);
        Assert.True(vendeur.Redirection);
        Assert.Equal("Societe Nord", sync.Societes.FirstOrDefault(e => e.ID == vendeur.RedirectionSocieteId)?.Nom);
        // There are two rows with this name, in societies 2 and 1. Filtering on society 1 must
        // return 9, not 4.
        Assert.Equal(9, sync.Techniciens.FirstOrDefault(e => e.Nom_Zenremex == "Bernard" && e.SocieteId == societe.ID)?.Id_Gp);
        // The Secteur row was inserted with CodeArticle and IdSecteur, and it is expected back as
        // ValOrigine and ValCorrespondance.
        Assert.Equal(3, sync.SecteursPieces.FirstOrDefault(e => e.ValOrigine == "POMPE01" && e.SocieteId == societe.ID)?.ValCorrespondance);
    }

    [Fact]
    public void UneTransactionValideeEstGardeeEtUneAnnuleeNon()
    {
        using (SyncDataService sync = SyncDataService.CreateSqlite(path))
        {
            // The transaction is left open when this returns. SaveChanges writes inside it, and
            // the caller decides whether to commit or roll back.
            void Ajouter(string codeArticle, string vendeur, string technicien)
            {
                sync.Database.BeginTransaction();
                sync.SecteursPieces.Add(new SecteurPieceEntity { SocieteId = 1, ValOrigine = codeArticle, ValCorrespondance = 3 });
                sync.Vendeurs.Add(new VendeurEntity { SocieteId = 1, Nom_Zenremex = vendeur, Id_GPCom = 5 });
                sync.Techniciens.Add(new TechnicienEntity { SocieteId = 1, Nom_Zenremex = technicien, Id_Gp = 9 });
                sync.SaveChanges();
            }

            Ajouter("POMPE01", "Martin", "Bernard");
            // The first transaction is committed before the second begins, so only one is open at
            // a time.
            sync.Database.CommitTransaction();
            Ajouter("POSE", "Durand", "Petit");
            sync.Database.RollbackTransaction();
        }

        using SyncDataService fresh = SyncDataService.CreateSqlite(path);
        Assert.Equal(["POMPE01"], fresh.SecteursPieces.Select(e => e.ValOrigine));
        Assert.Equal(["Martin"], fresh.Vendeurs.Select(e => e.Nom_Zenremex));
        Assert.Equal(["Bernard"], fresh.Techniciens.Select(e => e.Nom_Zenremex));
    }

    [Fact]
    public void LaBaseDeLogsExistanteEstGardee()
    {
        string logs = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
        var database = new SqLiteDatabase(logs);
        database.CreateDbLogIfNotExist();
        database.ExecuteNonQuery("INSERT INTO logs (timestamp, level, message) VALUES (@timestamp, @level, @message)",
            [new SQLiteParameter("@timestamp", "2026-12-13 10:00:00"), new SQLiteParameter("@level", "INFO"), new SQLiteParameter("@message", "Début")]);
        database.CreateDbLogIfNotExist();

        // COUNT(*) comes back as a 64-bit integer, so the expected value is 1L. A count of 1 shows
        // the second create call kept the inserted row.
        Assert.Equal(1L, database.ExecuteScalar("SELECT COUNT(*) FROM logs"));
        File.Delete(logs);
    }
}
