/*
 * SocieteEntity is the parent side: each TechnicienEntity and VendeurEntity points back through
 * SocieteId and Societe. The navigation collections are get-only and start empty, so they are
 * never null and are filled by adding items, not by assignment. Nom and each Nom_Zenremex are
 * required members, so object initialisers must set them.
 */
using System.Collections.Generic;

namespace TorvoLin.Entities
{
    public class SocieteEntity : BaseEntity
    {
        public int ZenremexId { get; set; }
        public required string Nom { get; set; }
        public string GPAccess { get; set; } = null!;  
        // collections de navigation
        public ICollection<ClientEntity> Clients { get; } = [];
        public ICollection<VendeurEntity> Vendeurs { get; } = [];
        public ICollection<TechnicienEntity> Techniciens { get; } = [];
        public ICollection<SecteurPieceEntity> SecteursPiece { get; } = [];
    }

    public class TechnicienEntity
    {
        public int ID { get; set; }
        public int SocieteId { get; set; }
        public required string Nom_Zenremex { get; set; }
        public int Id_Gp { get; set; }

        public SocieteEntity Societe { get; set; } = null!;
    }

    public class VendeurEntity
    {
        public int ID { get; set; }
        public int SocieteId { get; set; }
        public required string Nom_Zenremex { get; set; }
        public int Id_GPCom { get; set; }
        public bool Redirection { get; set; } = false;
        /// <summary>
        /// Plain int with no navigation property, so nothing here ties it to a SocieteEntity.
        /// </summary>
        public int RedirectionSocieteId { get; set; }

        public SocieteEntity Societe { get; set; } = null!;
    }
}
