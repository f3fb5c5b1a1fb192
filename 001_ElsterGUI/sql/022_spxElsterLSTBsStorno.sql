-- spxElsterLSTBsStorno: the certificate lines of the filing @pk that is to be cancelled (spxElsterLSTBsStornoProxy),
-- ordered by state, as the cancellation groups its blocks by state
-- Runs as one batch through ElsterConfig.CheckAndUpdateDB (no GO); CREATE OR ALTER needs SQL Server 2016 SP1 or later.
CREATE OR ALTER PROCEDURE dbo.spxElsterLSTBsStorno
    @pk uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;

    SELECT
        s.Name AS [SchuldnerName],
        v.AZ AS [AZ],
        sl.kmID AS [kmId],
        COALESCE(l.Steuernummer, ste.SteuernummerElster) AS [ElsterSteuernummer],
        sl.IdNr AS [SteuerID],
        sl.ElsterBundesland AS [ElsterBundesland],
        sl.eTin AS [eTIN],
        sl.Ordnungsmerkmal AS [Ordnungsmerkmal],
        CAST(ISNULL(COALESCE(sl.von, a.datum, l.Zeitstempel), '19000101') AS datetime) AS [Datum],
        sl.tblPersonal_PK AS [PKMitarbeiter]
    FROM dbo.txElsterSentLStBs AS sl
    INNER JOIN dbo.txElsterLogSent AS l ON l.PK = sl.txElsterLogSent_FK
    LEFT JOIN dbo.tbl_ausschuettung AS a ON a.PK = l.fkTblAus
    LEFT JOIN dbo.tblVerfahren AS v ON v.PK = COALESCE(l.fkTblVerfahren, a.FKtblVerfahren)
    LEFT JOIN dbo.tblAdressen AS s ON s.PK = v.FKAdrSchuldner
    LEFT JOIN dbo.tblBundesland AS vb ON vb.PK = v.FKtblBundesland
    -- The employer's tax number in the form the jobs expect (12 digits, Hessen 13): the state's prefix followed by the
    -- digits of the proceeding's tax number, e.g. Bayern 143/815/08152 -> 914381508152; '' without a tax number.
    CROSS APPLY (SELECT ISNULL(ISNULL(vb.SteuernummerPraefix, N'') + NULLIF(REPLACE(REPLACE(REPLACE(REPLACE(
        v.Steuernummer, N'/', N''), N' ', N''), N'-', N''), N'.', N''), N''), N'') AS SteuernummerElster) AS ste
    WHERE sl.txElsterLogSent_FK = @pk
    ORDER BY sl.ElsterBundesland, sl.Name, sl.Vorname;
END;
