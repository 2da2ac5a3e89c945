-- The GP tables and columns that GPDatabaseService and the repositories name, as SQLite for the
-- OleDb stand-in: Yes/No columns are BOOLEAN and dates DATETIME. Then the rows the tests need.
CREATE TABLE TParam (CollectifClient TEXT, DernNumCC INTEGER, DernNumIN INTEGER, DernNumFA INTEGER, JournVente TEXT, IdDepot INTEGER);

CREATE TABLE TClient (
    CodeClient INTEGER PRIMARY KEY, IdCommercial INTEGER, CodeComptable TEXT, NivTarif SMALLINT, Civilite TEXT, Nom TEXT,
    Adresse TEXT, CodePostal TEXT, Ville TEXT, Pays TEXT, Tel TEXT, TelPortable TEXT, Banque TEXT, AdresseBanque TEXT,
    EMail TEXT, Collectif TEXT, DateCreation TEXT, IBAN TEXT, BIC TEXT, ChampLibre1 TEXT);

CREATE TABLE TClientAdresse (
    IdClientAdresse INTEGER PRIMARY KEY, Nom TEXT, CodeClient INTEGER, Adresse TEXT, CodePostal TEXT, Ville TEXT, Pays TEXT,
    Tel TEXT, Fax TEXT);

CREATE TABLE TPieceVentePied (
    NumPiece TEXT, IdTechnicien INTEGER, IdClientMateriel INTEGER, IdTypeIntervention INTEGER, IdTransporteur INTEGER,
    IdDepot INTEGER, CodeVendeur INTEGER, Origine TEXT, CodeClient INTEGER, Contact TEXT, NomClient TEXT, Adresse TEXT,
    Code TEXT, Ville TEXT, Pays TEXT, NomClientLiv TEXT, AdresseLiv TEXT, CodeLiv TEXT, VilleLiv TEXT, PaysLiv TEXT,
    Mouvemente BOOLEAN NOT NULL DEFAULT 0, TypePiece TEXT, Type TEXT, DatePiece DATETIME, NivTarif SMALLINT,
    BrutHt DOUBLE, BrutHtE DOUBLE, TotRem DOUBLE, TotRemE DOUBLE, NetHt DOUBLE, NetHtE DOUBLE, TotTva DOUBLE,
    TotTvaE DOUBLE, NetTTC DOUBLE, NetTTCE DOUBLE, TotReglt DOUBLE, TotRegltE DOUBLE, Solde TEXT,
    Edite BOOLEAN NOT NULL DEFAULT 0, Etat SMALLINT, TauxEuro DOUBLE, [Memo] TEXT, ModeReglt TEXT, Echeance DATETIME,
    DateLiv DATETIME, Volume DOUBLE, NbColis DOUBLE, Poids DOUBLE, Masque BOOLEAN NOT NULL DEFAULT 0,
    TTC BOOLEAN NOT NULL DEFAULT 0, Euro BOOLEAN NOT NULL DEFAULT 0, CodeJourn TEXT, CompteClient TEXT, MargeF DOUBLE,
    MargeE DOUBLE, TotUT DOUBLE, HeurePassage TEXT, SelConstat SMALLINT, RP BOOLEAN NOT NULL DEFAULT 0,
    ANouveau BOOLEAN NOT NULL DEFAULT 0, IdTelePro INTEGER, MtantSoumisF DOUBLE, MtantSoumisE DOUBLE, PxCatalogueF DOUBLE,
    PxCatalogueE DOUBLE, MoisPaye TEXT, AnneePaye SMALLINT, DatePose DATETIME, IdAssistante INTEGER, ValTechniqueE DOUBLE,
    TiersOrigine INTEGER, LibelleAffaire TEXT, IdClientAdresse INTEGER, IdOrigineAffaire INTEGER,
    BlnConfirmee BOOLEAN NOT NULL DEFAULT 0, IdSecteur INTEGER, Creneau SMALLINT, IdTechnicien2 INTEGER,
    IdTechnicien3 INTEGER, IdTechnicien4 INTEGER, IdTechnicien5 INTEGER, IdCatCompta1 INTEGER, TvaTaux1 DOUBLE,
    TvaMontant1 DOUBLE, IdCatCompta2 INTEGER, TvaTaux2 DOUBLE, TvaMontant2 DOUBLE, IdCatCompta3 INTEGER, TvaTaux3 DOUBLE,
    TvaMontant3 DOUBLE, IdCatCompta4 INTEGER, TvaTaux4 DOUBLE, TvaMontant4 DOUBLE, BlnEncaissable BOOLEAN NOT NULL DEFAULT 0,
    BlnEncaisse BOOLEAN NOT NULL DEFAULT 0, SoldePiece DOUBLE, PrixPlancher DOUBLE, CodeAssurance TEXT);

CREATE TABLE TPieceVenteLigne (
    IdLigne INTEGER, NumPiece TEXT, IdDepot INTEGER, Type TEXT, Trace TEXT, TraceComp TEXT, CodeArticle TEXT, CodeBarre TEXT,
    Quant DOUBLE, Libelle TEXT, PUnit DOUBLE, PUnitE DOUBLE, BrutHt DOUBLE, BrutHtE DOUBLE, TRem DOUBLE, RemLigne DOUBLE,
    RemLigneE DOUBLE, LigneHt DOUBLE, LigneHtE DOUBLE, CatComptable INTEGER, TauxTva DOUBLE, TvaLigne DOUBLE,
    TvaLigneE DOUBLE, LigneTTC DOUBLE, LigneTTCE DOUBLE, Poids DOUBLE, Volume DOUBLE, S BOOLEAN NOT NULL DEFAULT 0,
    ST BOOLEAN NOT NULL DEFAULT 0, CC BOOLEAN NOT NULL DEFAULT 0, CF BOOLEAN NOT NULL DEFAULT 0, Taille TEXT, Coloris TEXT,
    UniteAchat INTEGER, UniteVente INTEGER, TypeGestion TEXT, Paquetage DOUBLE, DateLiv DATETIME, ValStockUnit DOUBLE,
    ValStockUnitE DOUBLE, MargeF DOUBLE, MargeE DOUBLE, PrixPlancher DOUBLE, UT DOUBLE, CompoConsi BOOLEAN NOT NULL DEFAULT 0,
    MouvStock BOOLEAN NOT NULL DEFAULT 0, PxCatalogueUnitF DOUBLE, PxCatalogueUnitE DOUBLE, PxCatalogueF DOUBLE,
    PxCatalogueE DOUBLE, LibelleRemise TEXT, ValTechniqueE DOUBLE, CodeAffaire TEXT);

CREATE TABLE TPieceFinancement (
    NumPiece TEXT, IdTypeEtat INTEGER, Financement BOOLEAN NOT NULL DEFAULT 0, FinancePar TEXT, MontantFin DOUBLE,
    Duree TEXT, [Note] TEXT, Report TEXT, Acompte DOUBLE, AcompteRecu BOOLEAN NOT NULL DEFAULT 0, DatePose DATETIME,
    idPoseur INTEGER);

CREATE TABLE TTypeEtatCde (IdTypeEtat INTEGER, Defaut BOOLEAN NOT NULL DEFAULT 0);

CREATE TABLE TArticle (
    CodeArticle TEXT, Designation TEXT, ValStockUnitE DOUBLE, MouvStock BOOLEAN NOT NULL DEFAULT 0,
    MatPrest BOOLEAN NOT NULL DEFAULT 0, Matiere BOOLEAN NOT NULL DEFAULT 0, IdFamille INTEGER, Stock DOUBLE,
    StockTheo DOUBLE, CdeClient DOUBLE);

CREATE TABLE TArticleComposant (IdArtComp INTEGER, CodeArticle TEXT);

CREATE TABLE TCategorieComptable (IdCategorieComptable INTEGER, TauxTva DOUBLE);

CREATE TABLE TStockDepot (IdDepot INTEGER, CodeArticle TEXT, QuantStock DOUBLE);

CREATE TABLE TMouvStock (
    IdDepot INTEGER, IdTiers INTEGER, CodeMvt TEXT, DateMvt DATETIME, NomTiers TEXT, NumPiece TEXT, CodeArticle TEXT,
    StockAvMvt DOUBLE, QuantMvt DOUBLE, StockApresMvt DOUBLE, ValeurMvtEuro DOUBLE, DepotOrigine TEXT, DateSaisie DATETIME);

CREATE TABLE TVendeur (CodeVendeur INTEGER, Nom TEXT, LibelType TEXT, IdDepot INTEGER);

CREATE TABLE TTypeIntervention (IdTypeIntervention INTEGER, Intervention TEXT);

CREATE TABLE TDepot (IdDepot INTEGER, Depot TEXT);

CREATE TABLE TPieceSecteur (IdSecteur INTEGER, Secteur TEXT);

CREATE TABLE TFamille (
    IdFamille INTEGER, LibelFamille TEXT, Param1 TEXT, Param2 TEXT, Param3 TEXT, Param4 TEXT, Param5 TEXT, Param6 TEXT,
    Param7 TEXT, Val1 TEXT, Val2 TEXT, Val3 TEXT, Val4 TEXT, Val5 TEXT, Val6 TEXT, Val7 TEXT);

CREATE TABLE TContrat (IdContrat INTEGER, Intitule TEXT);

CREATE TABLE TClientMateriel (
    IdContrat INTEGER, IdFabricant INTEGER, Fabricant TEXT, IdFamille INTEGER, Famille TEXT, Intitule TEXT,
    CodeClient INTEGER, CodeArticle TEXT, Designation TEXT, DateMes DATETIME, DateContrat DATETIME, Param1 TEXT,
    Param2 TEXT, Param3 TEXT, Param4 TEXT, Param5 TEXT, Param6 TEXT, Param7 TEXT, Val1 TEXT, Val2 TEXT, Val3 TEXT,
    Val4 TEXT, Val5 TEXT, Val6 TEXT, Val7 TEXT);

INSERT INTO TParam VALUES ('411000', 41, 7, 12, 'VE', 1);
INSERT INTO TTypeEtatCde VALUES (1, 0), (2, 1);
INSERT INTO TCategorieComptable VALUES (1, 20.0), (2, 10.0), (3, 5.5);
INSERT INTO TArticle VALUES
    ('POMPE01', 'Pompe a chaleur', 600.0, 1, 1, 1, 4, 10, 10, 1),
    ('POSE', 'Pose', 0.0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO TFamille (IdFamille, LibelFamille, Param1, Val1) VALUES (4, 'Pompes a chaleur', 'Puissance', '12 kW');
INSERT INTO TStockDepot VALUES (2, 'POMPE01', 5);
INSERT INTO TVendeur VALUES (5, 'MARTIN Paul', 'Commercial', 1), (9, 'BERNARD Luc', 'Technicien', 2);
INSERT INTO TTypeIntervention VALUES (1, 'Depannage'), (3, 'Installation');
INSERT INTO TDepot VALUES (1, 'Siege'), (2, 'Lyon');
INSERT INTO TContrat VALUES (2, 'Garantie constructeur');
