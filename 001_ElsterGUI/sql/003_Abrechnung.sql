-- Tables of the billing data model: global values, update protocol, reports, exports, billings
-- Runs once as one batch through ElsterConfig.CheckAndUpdateDB (no GO); creates only what is missing.

IF OBJECT_ID(N'dbo.txGlobal', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.txGlobal (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_txGlobal_PK] DEFAULT (newsequentialid()),
        [gKey] int NOT NULL,
        [gValue] nvarchar(max) NULL,
        CONSTRAINT [PK_txGlobal] PRIMARY KEY ([PK])
    );
END;

IF OBJECT_ID(N'dbo.sys_UpdateProtocol', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.sys_UpdateProtocol (
        [Step] int NOT NULL,
        CONSTRAINT [PK_sys_UpdateProtocol] PRIMARY KEY ([Step])
    );
END;

-- velvatroSystemTools.GetBackendVersion reads the highest step; step 1 is the state these scripts build.
IF NOT EXISTS (SELECT 1 FROM dbo.sys_UpdateProtocol)
    INSERT INTO dbo.sys_UpdateProtocol (Step) VALUES (1);

IF OBJECT_ID(N'dbo.txReport', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.txReport (
        [pk] uniqueidentifier NOT NULL,
        [Anforderung] uniqueidentifier NOT NULL,
        [Bericht] nvarchar(255) NULL,
        [Beschreibung] nvarchar(255) NULL,
        [Price] float NOT NULL,
        CONSTRAINT [PK_txReport] PRIMARY KEY ([pk])
    );
END;

IF OBJECT_ID(N'dbo.txReportDatasource', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.txReportDatasource (
        [PK] uniqueidentifier NOT NULL,
        [Anforderung] uniqueidentifier NOT NULL,
        [Query] nvarchar(max) NULL,
        [Datenquelle] nvarchar(255) NULL,
        [Price] float NOT NULL,
        CONSTRAINT [PK_txReportDatasource] PRIMARY KEY ([PK])
    );
END;

IF OBJECT_ID(N'dbo.tbl_ExportDataSections', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.tbl_ExportDataSections (
        [PK] uniqueidentifier NOT NULL,
        [Anforderung] uniqueidentifier NOT NULL,
        [DataQuery] nvarchar(max) NULL,
        [Beschreibung] nvarchar(255) NULL,
        [Price] float NOT NULL,
        CONSTRAINT [PK_tbl_ExportDataSections] PRIMARY KEY ([PK])
    );
END;

IF OBJECT_ID(N'dbo.txAbrechnung', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.txAbrechnung (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_txAbrechnung_PK] DEFAULT (newsequentialid()),
        [pkanforderung] uniqueidentifier NOT NULL,
        [erstellt] datetime NOT NULL,
        [FKtblVerfahren] uniqueidentifier NOT NULL,
        [type] nvarchar(50) NULL,
        [user] nvarchar(50) NULL,
        [name] nvarchar(50) NULL,
        [preis] float NOT NULL,
        [rechnungstyp] nvarchar(50) NULL,
        CONSTRAINT [PK_txAbrechnung] PRIMARY KEY ([PK])
    );
END;

IF OBJECT_ID(N'dbo.txAbrechnungDetail', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.txAbrechnungDetail (
        [PK] uniqueidentifier NOT NULL CONSTRAINT [DF_txAbrechnungDetail_PK] DEFAULT (newsequentialid()),
        [FKtxAbrechnung] uniqueidentifier NOT NULL,
        [pkrecord] uniqueidentifier NOT NULL,
        [morefields] nvarchar(255) NULL,
        [berechnung] int NOT NULL,
        CONSTRAINT [PK_txAbrechnungDetail] PRIMARY KEY ([PK]),
        CONSTRAINT [FK_txAbrechnungDetail_txAbrechnung] FOREIGN KEY ([FKtxAbrechnung]) REFERENCES dbo.txAbrechnung ([PK])
    );
END;
