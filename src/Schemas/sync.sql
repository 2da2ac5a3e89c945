-- Base de synchronisation (paramètre SyncDb) : les tables que SyncDataService lit et écrit.
-- sqlite3 sync.db < sync.sql
CREATE TABLE Societe (
    ID INTEGER PRIMARY KEY,
    ZenremexId INTEGER NOT NULL,
    Nom TEXT NOT NULL,
    GPAccess TEXT NOT NULL
);

CREATE TABLE Client (
    ID INTEGER PRIMARY KEY,
    SocieteId INTEGER NOT NULL REFERENCES Societe (ID),
    GPComId INTEGER NOT NULL,
    ZenremexId INTEGER NOT NULL
);

CREATE TABLE Vendeur (
    ID INTEGER PRIMARY KEY,
    SocieteId INTEGER NOT NULL REFERENCES Societe (ID),
    Nom_Zenremex TEXT NOT NULL,
    Id_GPCom INTEGER NOT NULL,
    Redirection INTEGER NOT NULL DEFAULT 0,
    RedirectionSocieteId INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Technicien (
    ID INTEGER PRIMARY KEY,
    SocieteId INTEGER NOT NULL REFERENCES Societe (ID),
    Nom_Zenremex TEXT NOT NULL,
    Id_Gp INTEGER NOT NULL
);

CREATE TABLE Secteur (
    ID INTEGER PRIMARY KEY,
    SocieteId INTEGER NOT NULL REFERENCES Societe (ID),
    CodeArticle TEXT NOT NULL,
    IdSecteur INTEGER NOT NULL
);
