/*
 * An EF Core context over a SQLite file that maps SocieteEntity and four entity types, each tied
 * to one Societe through a required SocieteId. Instances come only from CreateSqlite, because the
 * constructor is private. The table names, keys, relationships and renamed columns are all set in
 * OnModelCreating.
 */
using TorvoLin.Entities;
using Microsoft.EntityFrameworkCore;

namespace TorvoLin.Services;

public class SyncDataService : DbContext
{
    public DbSet<SocieteEntity> Societes { get; private set; }
    public DbSet<ClientEntity> Clients { get; private set; }
    public DbSet<VendeurEntity> Vendeurs { get; private set; }
    public DbSet<TechnicienEntity> Techniciens { get; private set; }
    public DbSet<SecteurPieceEntity> SecteursPieces { get; private set; }

    /// <summary>
    /// Assigns each DbSet property from Set&lt;T&gt;(), so the properties are filled even though
    /// their setters are private.
    /// </summary>
    private SyncDataService(DbContextOptions<SyncDataService> options) : base(options)
    {
        Societes = Set<SocieteEntity>();
        Clients = Set<ClientEntity>();
        Vendeurs = Set<VendeurEntity>();
        Techniciens = Set<TechnicienEntity>();
        SecteursPieces = Set<SecteurPieceEntity>();
    }

    public static SyncDataService CreateSqlite(string connectionString)
    {
        // The argument is a file path, which becomes the Data Source of the SQLite connection.
        var options = new DbContextOptionsBuilder<SyncDataService>()
            .UseSqlite($"Data Source={connectionString}")
            .Options;

        return new SyncDataService(options);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<SocieteEntity>().ToTable("Societe").HasKey(e => e.ID);

        modelBuilder.Entity<ClientEntity>().ToTable("Client").HasKey(e => e.ID);

        modelBuilder.Entity<VendeurEntity>().ToTable("Vendeur").HasKey(e => e.ID);

        modelBuilder.Entity<TechnicienEntity>().ToTable("Technicien").HasKey(e => e.ID);

        // A required relationship means every Client needs a SocieteId matching a Societe. EF
        // Core's default for required relationships is cascade delete onto tracked dependents.
        modelBuilder
            .Entity<SocieteEntity>()
            .HasMany(e => e.Clients)
            .WithOne(e => e.Societe)
            .HasForeignKey(e => e.SocieteId)
            .IsRequired();

        // Configured from the dependent side, which has the same effect as the HasMany form above.
        modelBuilder
            .Entity<VendeurEntity>()
            .HasOne(e => e.Societe)
            .WithMany(e => e.Vendeurs)
            .HasForeignKey(e => e.SocieteId)
            .IsRequired();

        modelBuilder
            .Entity<TechnicienEntity>()
            .HasOne(e => e.Societe)
            .WithMany(e => e.Techniciens)
            .HasForeignKey(e => e.SocieteId)
            .IsRequired();

        modelBuilder.Entity<SecteurPieceEntity>(eb =>
        {
            eb.ToTable("Secteur").HasKey(e => e.ID);
            // Maps to the Secteur table under its own column names: ValOrigine is stored in
            // CodeArticle and ValCorrespondance in IdSecteur, both required.
            eb.Property(b => b.ValOrigine).HasColumnName("CodeArticle").IsRequired();
            eb.Property(b => b.ValCorrespondance).HasColumnName("IdSecteur").IsRequired();
            eb
            .HasOne(e => e.Societe)
            .WithMany(e => e.SecteursPiece)
            .HasForeignKey(e => e.SocieteId)
            .IsRequired();
        });
    }
}
