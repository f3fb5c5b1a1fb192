-- Employees, their pay per payout, and the proceeding's tax number in ELSTER form
-- Runs once as one batch through ElsterConfig.CheckAndUpdateDB (no GO); creates only what is missing.

-- The employer's tax number in the 13-digit ELSTER form; its first four digits are the tax office number (Bufa).
IF OBJECT_ID(N'dbo.tblVerfahrenElster', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tblVerfahrenElster (
        [FKtblVerfahren] uniqueidentifier NOT NULL,
        [SteuernummerElster] nvarchar(13) NOT NULL,
        CONSTRAINT [PK_tblVerfahrenElster] PRIMARY KEY ([FKtblVerfahren]),
        CONSTRAINT [FK_tblVerfahrenElster_tblVerfahren] FOREIGN KEY ([FKtblVerfahren]) REFERENCES dbo.tblVerfahren ([PK]) ON DELETE CASCADE
    );
END;

-- Employees of a proceeding; txElsterSentLStBs.tblPersonal_PK points here. FKtblBundesland is the state the certificate goes to (empty: the program looks it up in plz.csv).
IF OBJECT_ID(N'dbo.tblPersonal', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tblPersonal (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_tblPersonal_PK] DEFAULT (newsequentialid()),
        [ID] int IDENTITY(1,1) NOT NULL,
        [FKtblVerfahren] uniqueidentifier NOT NULL,
        [FKtblBundesland] uniqueidentifier NULL,
        [Personalnummer] nvarchar(20) NOT NULL,
        [Nachname] nvarchar(100) NULL,
        [Vorname] nvarchar(100) NULL,
        [Titel] nvarchar(50) NULL,
        [Geschlecht] nvarchar(1) NULL,
        [Strasse] nvarchar(100) NULL,
        [Hausnummer] nvarchar(20) NULL,
        [PLZ] nvarchar(50) NULL,
        [Ort] nvarchar(100) NULL,
        [Land] nvarchar(3) NOT NULL CONSTRAINT [DF_tblPersonal_Land] DEFAULT (N'DE'),
        [AGS] nvarchar(8) NULL,
        [WohnortAusland] bit NOT NULL CONSTRAINT [DF_tblPersonal_WohnortAusland] DEFAULT (0),
        [Geburtsdatum] datetime NULL,
        [Konfession] nvarchar(5) NULL,
        [KonfessionEhegatte] nvarchar(5) NULL,
        [KonfessionSplitting] nvarchar(10) NULL,
        [Kinder] float NOT NULL CONSTRAINT [DF_tblPersonal_Kinder] DEFAULT (0),
        [Steuerklasse] smallint NOT NULL CONSTRAINT [DF_tblPersonal_Steuerklasse] DEFAULT (1),
        [LstFaktor] float NULL,
        [SteuerIdent] nvarchar(11) NULL,
        [Austritt] datetime NULL,
        [HinzurechnungsbetragMonat] float NOT NULL CONSTRAINT [DF_tblPersonal_HinzurechnungsbetragMonat] DEFAULT (0),
        [HinzurechnungsbetragJahr] float NOT NULL CONSTRAINT [DF_tblPersonal_HinzurechnungsbetragJahr] DEFAULT (0),
        [SteuerfreibetragMonat] float NOT NULL CONSTRAINT [DF_tblPersonal_SteuerfreibetragMonat] DEFAULT (0),
        [SteuerfreibetragJahr] float NOT NULL CONSTRAINT [DF_tblPersonal_SteuerfreibetragJahr] DEFAULT (0),
        CONSTRAINT [PK_tblPersonal] PRIMARY KEY ([PK]),
        CONSTRAINT [FK_tblPersonal_tblVerfahren] FOREIGN KEY ([FKtblVerfahren]) REFERENCES dbo.tblVerfahren ([PK]),
        CONSTRAINT [FK_tblPersonal_tblBundesland] FOREIGN KEY ([FKtblBundesland]) REFERENCES dbo.tblBundesland ([PK])
    );
END;

-- Pay and deductions of one employee from one payout (period von/bis); the L columns are the certificate lines that have no other source.
IF OBJECT_ID(N'dbo.tblPersonalBezuege', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tblPersonalBezuege (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_tblPersonalBezuege_PK] DEFAULT (newsequentialid()),
        [FKtblPersonal] uniqueidentifier NOT NULL,
        [FKtblAusschuettung] uniqueidentifier NOT NULL,
        [von] datetime NULL,
        [bis] datetime NULL,
        [Brutto] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_Brutto] DEFAULT (0),
        [Steuerbrutto] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_Steuerbrutto] DEFAULT (0),
        [Lst] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_Lst] DEFAULT (0),
        [Soli] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_Soli] DEFAULT (0),
        [KirchensteuerAN] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_KirchensteuerAN] DEFAULT (0),
        [KirchensteuerEG] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_KirchensteuerEG] DEFAULT (0),
        [LstAG] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_LstAG] DEFAULT (0),
        [SoliAG] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_SoliAG] DEFAULT (0),
        [KiSt_AG] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_KiSt_AG] DEFAULT (0),
        [k_61] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_61] DEFAULT (0),
        [k_62] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_62] DEFAULT (0),
        [k_63] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_63] DEFAULT (0),
        [k_64] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_64] DEFAULT (0),
        [k_65] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_65] DEFAULT (0),
        [k_66] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_66] DEFAULT (0),
        [k_67] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_67] DEFAULT (0),
        [k_68] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_68] DEFAULT (0),
        [k_72] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_72] DEFAULT (0),
        [k_73] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_73] DEFAULT (0),
        [k_74] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_74] DEFAULT (0),
        [k_76] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_76] DEFAULT (0),
        [k_77] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_77] DEFAULT (0),
        [k_78] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_k_78] DEFAULT (0),
        [RVAG] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_RVAG] DEFAULT (0),
        [RVAN] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_RVAN] DEFAULT (0),
        [KVAN] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_KVAN] DEFAULT (0),
        [PVAN] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_PVAN] DEFAULT (0),
        [AVAN] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_AVAN] DEFAULT (0),
        [StFreierAGZuschuss] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_StFreierAGZuschuss] DEFAULT (0),
        [STFreierAGZuschussGesetzKV] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_STFreierAGZuschussGesetzKV] DEFAULT (0),
        [STFreierAGZuschussPrivatKV] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_STFreierAGZuschussPrivatKV] DEFAULT (0),
        [STFreierAGZuschussPV] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_STFreierAGZuschussPV] DEFAULT (0),
        [ANAnteilSozVers] float NOT NULL CONSTRAINT [DF_tblPersonalBezuege_ANAnteilSozVers] DEFAULT (0),
        [Sozialplan] bit NOT NULL CONSTRAINT [DF_tblPersonalBezuege_Sozialplan] DEFAULT (0),
        [BuchstabeLSTBesch] nvarchar(10) NULL,
        [AnzahlU] int NULL,
        [BruttoInsGeld] float NULL,
        [LStInsGeld] float NULL,
        [SoliInsGeld] float NULL,
        [KiStANInsGeld] float NULL,
        [KiStEGInsGeld] float NULL,
        [L8Versorgungsbezug] float NULL,
        [L9SteuerbeguenstigterVersorgungsbezug] float NULL,
        [L10ArbeitslohnErmaessigt] float NULL,
        [L11LSTVon9und10] float NULL,
        [L12SoliVon9und10] float NULL,
        [L13KiStANVon9und10] float NULL,
        [L14KiStEGVon9und10] float NULL,
        [L15Kurzarbeitergeld] float NULL,
        [L16aSteuerfreiArbeitslohDBA] float NULL,
        [L16bSteuerfreiArbeitslohAuslandstaetigkeit] float NULL,
        [L17SteuerfreiAGLeistungFahrten] float NULL,
        [L18PauschalAGLeistungenFahrten] float NULL,
        [L19ArbeitslohnMehrereJahre] float NULL,
        [L20SteuerfreiVerpflegungszuschuss] float NULL,
        [L21SteuerfreiAGLeistungDoppelterHaushalt] float NULL,
        [L22bAGAnteilRVVersorgungsbezug] float NULL,
        [L23bANAnteilRVVersorgungsbezug] float NULL,
        [L28PrivateKVPVPflichtversicherung] float NULL,
        [L29BGVersorgungsfreibetragZu9] float NULL,
        [L32Sterbegeld] float NULL,
        [L33AusgezahltesKindergeld] float NULL,
        [L34DBATuerkei] float NULL,
        [L35ArbgAnteilZusatzVers] float NULL,
        [L36ArbnAnteilZusatzVers] float NULL,
        [L30KalenderjahrBeginnVersorgungsbezug] nvarchar(20) NULL,
        [L31ErsterLetzterMonatVersorgungsbezug] nvarchar(20) NULL,
        CONSTRAINT [PK_tblPersonalBezuege] PRIMARY KEY ([PK]),
        CONSTRAINT [FK_tblPersonalBezuege_tblPersonal] FOREIGN KEY ([FKtblPersonal]) REFERENCES dbo.tblPersonal ([PK]),
        CONSTRAINT [FK_tblPersonalBezuege_tbl_ausschuettung] FOREIGN KEY ([FKtblAusschuettung]) REFERENCES dbo.tbl_ausschuettung ([PK]) ON DELETE CASCADE
    );
END;
