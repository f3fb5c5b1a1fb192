-- Master data: country codes, salutations, addresses, federal states, proceedings and payouts
-- Runs once as one batch through ElsterConfig.CheckAndUpdateDB (no GO); creates only what is missing.

IF OBJECT_ID(N'dbo.txLandeskuerzel', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.txLandeskuerzel (
        [LKZ] nvarchar(10) NOT NULL,
        [Postalisch] nvarchar(100) NULL,
        CONSTRAINT [PK_txLandeskuerzel] PRIMARY KEY ([LKZ])
    );
END;

-- DE: the country code the certificate job takes for Germany (besides NULL).
IF NOT EXISTS (SELECT 1 FROM dbo.txLandeskuerzel WHERE LKZ = N'DE')
    INSERT INTO dbo.txLandeskuerzel (LKZ, Postalisch) VALUES (N'DE', N'DEUTSCHLAND');

IF OBJECT_ID(N'dbo.tblAnrede', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tblAnrede (
        [Anrede] nvarchar(50) NOT NULL,
        [Briefanrede] nvarchar(255) NULL,
        [TSJ_ID] int NULL,
        [ITR] nvarchar(255) NULL,
        [TAB] nvarchar(255) NULL,
        CONSTRAINT [PK_tblAnrede] PRIMARY KEY ([Anrede])
    );
END;

IF OBJECT_ID(N'dbo.tblAdressen', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tblAdressen (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_tblAdressen_PK] DEFAULT (newsequentialid()),
        [ID] int IDENTITY(1,1) NOT NULL,
        [Anrede] nvarchar(50) NULL,
        [Titel] nvarchar(50) NULL,
        [Vorname] nvarchar(100) NULL,
        [Name] nvarchar(255) NULL,
        [Namenszusatz] nvarchar(255) NULL,
        [Straße] nvarchar(100) NULL,
        [LKZ] nvarchar(10) NULL,
        [PLZ] nvarchar(50) NULL,
        [Ort] nvarchar(100) NULL,
        [PLZ_Posfach] nvarchar(255) NULL,
        [Postfach] nvarchar(255) NULL,
        [Bezeichnung_Postfach] nvarchar(255) NULL,
        [lnkVerfahren] int NULL,
        [BLZ] nvarchar(255) NULL,
        [Konto] nvarchar(255) NULL,
        [Zeichen] nvarchar(255) NULL,
        [Telefon] nvarchar(255) NULL,
        [Fax] nvarchar(255) NULL,
        [EMail] nvarchar(255) NULL,
        [Bankname] nvarchar(255) NULL,
        [VertreterAnPrivat] bit NOT NULL,
        [Gerichtsnummer] nvarchar(255) NULL,
        [FKtsInsStatGEmpfaenger] nvarchar(255) NULL,
        [XJustizID] nvarchar(255) NULL,
        [BIC] nvarchar(255) NULL,
        [IBAN] nvarchar(255) NULL,
        [SEPA] bit NOT NULL,
        [Organ] nvarchar(255) NULL,
        [AdrEintritt] datetime NULL,
        [FKtxBeAPostfaecher] uniqueidentifier NULL,
        CONSTRAINT [PK_tblAdressen] PRIMARY KEY ([PK]),
        CONSTRAINT [FK_tblAdressen_tblAnrede] FOREIGN KEY ([Anrede]) REFERENCES dbo.tblAnrede ([Anrede]),
        CONSTRAINT [FK_tblAdressen_txLandeskuerzel] FOREIGN KEY ([LKZ]) REFERENCES dbo.txLandeskuerzel ([LKZ])
    );
END;

-- Federal states: name, ELSTER code, state key (AGS) and the prefix of the tax number's ELSTER form;
-- tblVerfahren.FKtblBundesland and tblPersonal.FKtblBundesland point here.
IF OBJECT_ID(N'dbo.tblBundesland', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tblBundesland (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_tblBundesland_PK] DEFAULT (newsequentialid()),
        [Name] nvarchar(50) NOT NULL,
        [ElsterKuerzel] nvarchar(2) NOT NULL,
        [AGS] nvarchar(2) NOT NULL,
        [SteuernummerPraefix] nvarchar(2) NULL,
        CONSTRAINT [PK_tblBundesland] PRIMARY KEY ([PK])
    );
END;

IF COL_LENGTH(N'dbo.tblBundesland', N'SteuernummerPraefix') IS NULL
    ALTER TABLE dbo.tblBundesland ADD [SteuernummerPraefix] nvarchar(2) NULL;

IF NOT EXISTS (SELECT 1 FROM dbo.tblBundesland)
    INSERT INTO dbo.tblBundesland (Name, ElsterKuerzel, AGS) VALUES
        (N'Schleswig-Holstein', N'SH', N'01'),
        (N'Hamburg', N'HH', N'02'),
        (N'Niedersachsen', N'NI', N'03'),
        (N'Bremen', N'HB', N'04'),
        (N'Nordrhein-Westfalen', N'NW', N'05'),
        (N'Hessen', N'HE', N'06'),
        (N'Rheinland-Pfalz', N'RP', N'07'),
        (N'Baden-Württemberg', N'BW', N'08'),
        (N'Bayern', N'BY', N'09'),
        (N'Saarland', N'SL', N'10'),
        (N'Berlin', N'BE', N'11'),
        (N'Brandenburg', N'BB', N'12'),
        (N'Mecklenburg-Vorpommern', N'MV', N'13'),
        (N'Sachsen', N'SN', N'14'),
        (N'Sachsen-Anhalt', N'ST', N'15'),
        (N'Thüringen', N'TH', N'16');

-- Prefix of the federal tax number format: the procedures put it before the digits of the proceeding's tax number
-- (Bayern 143/815/08152 -> 914381508152). Run as its own statement, since the column may be new in this batch.
EXEC sys.sp_executesql N'
UPDATE b SET SteuernummerPraefix = p.Praefix
FROM dbo.tblBundesland AS b
INNER JOIN (VALUES
    (N''SH'', N''21''), (N''HH'', N''22''), (N''NI'', N''23''), (N''HB'', N''24''), (N''NW'', N''5''), (N''HE'', N''26''),
    (N''RP'', N''27''), (N''BW'', N''28''), (N''BY'', N''9''), (N''SL'', N''1''), (N''BE'', N''11''), (N''BB'', N''3''),
    (N''MV'', N''4''), (N''SN'', N''3''), (N''ST'', N''3''), (N''TH'', N''4'')
) AS p (ElsterKuerzel, Praefix) ON p.ElsterKuerzel = b.ElsterKuerzel
WHERE b.SteuernummerPraefix IS NULL;';

IF OBJECT_ID(N'dbo.tblVerfahren', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tblVerfahren (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_tblVerfahren_PK] DEFAULT (newsequentialid()),
        [FKtblBundesland] uniqueidentifier NULL,
        [FKAdrSchuldner] uniqueidentifier NULL,
        [FKAdrAG] uniqueidentifier NULL,
        [FKAdrAA] uniqueidentifier NULL,
        [FKAdrFinanzamt] uniqueidentifier NULL,
        [FKAdrSB] uniqueidentifier NULL,
        [FKAdrSBDebitoren] uniqueidentifier NULL,
        [FKAdrSBPersonal] uniqueidentifier NULL,
        [FKAdrSBBuchhaltung] uniqueidentifier NULL,
        [FKAdrSBTabelle] uniqueidentifier NULL,
        [FKAdrVerwerter1] uniqueidentifier NULL,
        [FKAdrVerwerter2] uniqueidentifier NULL,
        [FKAdrVerwalter] uniqueidentifier NULL,
        [IDVerfahren] int IDENTITY(1,1) NOT NULL,
        [lnkAG] int NULL,
        [lnkSchuldner] int NULL,
        [lnkArbeitsamt] int NULL,
        [lnkFinanzamt] int NULL,
        [lnkVerwalter] int NULL,
        [lnkSachbearbeiter] int NULL,
        [lnkPersonal] int NULL,
        [lnkTabelle] int NULL,
        [lnkVerwerter1] int NULL,
        [lnkVerwerter2] int NULL,
        [lnkBuchhaltung] int NULL,
        [lnkDebSachbearbeiter] int NULL,
        [VerfahrensTyp] nvarchar(255) NULL,
        [TeilungsmasseDM] float NOT NULL,
        [TeilungsmasseEUR] float NOT NULL,
        [HRBNummer] nvarchar(255) NULL,
        [AZ] nvarchar(50) NULL,
        [Bemerkung] nvarchar(max) NULL,
        [Status] int NULL,
        [Währung] smallint NULL,
        [Abrechnungsmodus] smallint NULL,
        [FirmenNr] int NULL,
        [Arbeitstage] int NULL,
        [C3_12_Weihnachtsgeld] bit NOT NULL,
        [C3_12_Urlaubsgeld] bit NOT NULL,
        [Steuernummer] nvarchar(50) NULL,
        [KKBetriebsnummer] nvarchar(255) NULL,
        [Quote_38] float NULL,
        [Quote_5512] float NULL,
        [Quote_Sozialplan] float NULL,
        [Quote_59I2] float NULL,
        [Quote_59I3] float NULL,
        [Quote_61I1] float NULL,
        [Quote_61I6] float NULL,
        [PktAlterKumuliert] bit NOT NULL,
        [PktAlterMultipliziert] bit NOT NULL,
        [PktZugehörigkeitKumuliert] bit NOT NULL,
        [PktZugehörigkeitMultipliziert] bit NOT NULL,
        [BGB622] bit NOT NULL,
        [Punkte_Kind] float NULL,
        [KennzahlUmlage] smallint NULL,
        [Sonntag] bit NOT NULL,
        [Montag] bit NOT NULL,
        [Dienstag] bit NOT NULL,
        [Mittwoch] bit NOT NULL,
        [Donnerstag] bit NOT NULL,
        [Freitag] bit NOT NULL,
        [Samstag] bit NOT NULL,
        [LAStelle] bit NOT NULL,
        [LAStrasse] nvarchar(255) NULL,
        [LAPLZ] nvarchar(255) NULL,
        [LAOrt] nvarchar(255) NULL,
        [InsgeldVerweigerung] bit NOT NULL,
        [InsgeldGrund] bit NOT NULL,
        [lnkBundesland] int NULL,
        [InsGeldKundenNr] nvarchar(255) NULL,
        [LandwGenossenschaft] bit NOT NULL,
        [GartenGenossenschaft] bit NOT NULL,
        [MitgliedsNr] nvarchar(255) NULL,
        [LeistungenBA] bit NOT NULL,
        [Zahlungsunfähigkeit] bit NOT NULL,
        [Hauptsitz] bit NOT NULL,
        [HauptSitzStrasse] nvarchar(255) NULL,
        [HauptSitzPLZ] nvarchar(255) NULL,
        [HauptSitzOrt] nvarchar(255) NULL,
        [locked] bit NOT NULL,
        [VelvaTro] bit NOT NULL,
        [Niederlassung] bit NOT NULL,
        [AAAUENummer] nvarchar(255) NULL,
        [PkteEhepartner] float NULL,
        [Verbraucherinsolvenz] smallint NOT NULL,
        [VerbundenMit] uniqueidentifier NULL,
        [SteuernummerBremen] nvarchar(255) NULL,
        [SteuernummerSaarland] nvarchar(255) NULL,
        [FKAdrRechtspfleger] uniqueidentifier NULL,
        [NatPers] bit NOT NULL,
        [AnlageDatum] datetime NOT NULL,
        [Geschaeftsbezeichnung] nvarchar(255) NULL,
        [Rubrum] nvarchar(max) NULL,
        [Nachlass] bit NOT NULL,
        [RechnungTyp] tinyint NOT NULL,
        [AUeSteuer] tinyint NOT NULL,
        [AuftragGeneralunternehmen] bit NOT NULL,
        [SOKAPflicht] bit NOT NULL,
        [ArbZSonntag] float NOT NULL,
        [ArbZMontag] float NOT NULL,
        [ArbZDienstag] float NOT NULL,
        [ArbZMittwoch] float NOT NULL,
        [ArbZDonnerstag] float NOT NULL,
        [ArbZFreitag] float NOT NULL,
        [ArbZSamstag] float NOT NULL,
        [Knappschaft] bit NOT NULL,
        [Abrechnungsart] smallint NOT NULL,
        [FKtxUnfallversicherungstraeger] uniqueidentifier NULL,
        [UnfallversMitgliedsnummer] nvarchar(255) NULL,
        [Insolvenzgeldumlage] bit NOT NULL,
        [AUeSteuerSonstige] smallint NOT NULL,
        [Archiv] bit NOT NULL,
        [FKtsInsStatGRegisterart] nvarchar(255) NULL,
        [Registergericht] nvarchar(255) NULL,
        [Registernummer] nvarchar(255) NULL,
        [Registergerichtnummer] nvarchar(255) NULL,
        [PktSchwerbMultipliziert] bit NOT NULL,
        [PktSchwerbKumuliert] bit NOT NULL,
        [BesondereLStBesch] int NOT NULL,
        [Rechtsform] int NULL,
        [GISAccountName] nvarchar(255) NULL,
        [GISAccountPassw] nvarchar(255) NULL,
        [UmsatzsteuernummerNachEroeffn] nvarchar(255) NULL,
        [SteuernummerVorIE] nvarchar(255) NULL,
        [DMSGuid] nvarchar(255) NULL,
        [AAAUENummerSV] nvarchar(255) NULL,
        [AAAUENummerSplit] bit NOT NULL,
        [FKAdrAssistenz] uniqueidentifier NULL,
        [SozVersInsgeld] bit NOT NULL,
        CONSTRAINT [PK_tblVerfahren] PRIMARY KEY ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_Schuldner] FOREIGN KEY ([FKAdrSchuldner]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_AG] FOREIGN KEY ([FKAdrAG]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_AA] FOREIGN KEY ([FKAdrAA]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_Finanzamt] FOREIGN KEY ([FKAdrFinanzamt]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_SB] FOREIGN KEY ([FKAdrSB]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_SBDebitoren] FOREIGN KEY ([FKAdrSBDebitoren]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_SBPersonal] FOREIGN KEY ([FKAdrSBPersonal]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_SBBuchhaltung] FOREIGN KEY ([FKAdrSBBuchhaltung]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_SBTabelle] FOREIGN KEY ([FKAdrSBTabelle]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_Verwerter1] FOREIGN KEY ([FKAdrVerwerter1]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_Verwerter2] FOREIGN KEY ([FKAdrVerwerter2]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_Verwalter] FOREIGN KEY ([FKAdrVerwalter]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_Rechtspfleger] FOREIGN KEY ([FKAdrRechtspfleger]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblAdressen_Assistenz] FOREIGN KEY ([FKAdrAssistenz]) REFERENCES dbo.tblAdressen ([PK]),
        CONSTRAINT [FK_tblVerfahren_tblBundesland] FOREIGN KEY ([FKtblBundesland]) REFERENCES dbo.tblBundesland ([PK])
    );
END;

IF OBJECT_ID(N'dbo.tbl_ausschuettung', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tbl_ausschuettung (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_tbl_ausschuettung_PK] DEFAULT (newsequentialid()),
        [FKtblVerfahren] uniqueidentifier NOT NULL,
        [ID] int IDENTITY(1,1) NOT NULL,
        [lnk_verfahren] int NOT NULL,
        [datum] datetime NULL,
        [betrag] float NULL,
        [paragraph] nvarchar(255) NULL,
        [Rang] nvarchar(255) NULL,
        [quote] float NULL,
        [whrg] nvarchar(255) NULL,
        [rueckstellung] float NULL,
        [abzuege] float NULL,
        [offene_anspr] int NULL,
        [festgestellt] float NULL,
        [ok] bit NOT NULL,
        [grenze_aus] float NOT NULL,
        [Konto] nvarchar(255) NULL,
        [Bank] nvarchar(255) NULL,
        [Kontobestand] float NULL,
        [Datumbestand] datetime NULL,
        [Aufhebung] datetime NULL,
        [Typ] int NULL,
        [vorab] bit NOT NULL,
        [Bereich] int NULL,
        [Basis] smallint NOT NULL,
        [AnteilAGSoVers] bit NOT NULL,
        [AnteilANSoVers] bit NOT NULL,
        [BLZ] int NULL,
        [AUEsSplitten] bit NOT NULL,
        [Bemerkung] nvarchar(max) NULL,
        [AlteAusschuettung] bit NOT NULL,
        [Kurzbezeichnung] nvarchar(255) NULL,
        [BIC] nvarchar(255) NULL,
        [IBAN] nvarchar(255) NULL,
        [SoliFreibetraegeBeruecksichtigen] bit NOT NULL,
        CONSTRAINT [PK_tbl_ausschuettung] PRIMARY KEY ([PK]),
        CONSTRAINT [FK_tbl_ausschuettung_tblVerfahren] FOREIGN KEY ([FKtblVerfahren]) REFERENCES dbo.tblVerfahren ([PK])
    );
END;
