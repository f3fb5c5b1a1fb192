-- spxElsterLSTBs: one row per employee of a payout for the wage-tax certificates (spxElsterLStBsProxy)
-- Runs as one batch through ElsterConfig.CheckAndUpdateDB (no GO); CREATE OR ALTER needs SQL Server 2016 SP1 or later.
CREATE OR ALTER PROCEDURE dbo.spxElsterLSTBs
    @pk uniqueidentifier,
    @testmarker nvarchar(9)
AS
BEGIN
    SET NOCOUNT ON;

    SELECT
        ISNULL(s.Name, N'') AS [SchuldnerName],
        s.[Straße] AS [SchuldnerStrasse],
        s.Ort AS [SchuldnerOrt],
        s.PLZ AS [SchuldnerPLZ],
        s.LKZ AS [SchuldnerLand],
        v.Steuernummer AS [SchuldnerSteuernummer],
        ste.SteuernummerElster AS [SchuldnerSteuernummerElster],
        ISNULL(fa.Name, N'') AS [FinanzamtName],
        LEFT(ste.SteuernummerElster, 4) AS [FinanzamtBufa],
        v.AZ AS [AZ],
        CAST(ISNULL(b.Steuerbrutto, 0) AS float) AS [Steuerbrutto],
        CAST(ISNULL(b.KirchensteuerAN + b.KirchensteuerEG, 0) AS float) AS [KiSt],
        CAST(ISNULL(b.KiSt_AG, 0) AS float) AS [KiSt_AG],
        CAST(ISNULL(b.Lst, 0) AS float) AS [Lst],
        CAST(ISNULL(b.Soli, 0) AS float) AS [Soli],
        CAST(ISNULL(b.LstAG, 0) AS float) AS [LstAG],
        CAST(ISNULL(b.SoliAG, 0) AS float) AS [SoliAG],
        CAST(ISNULL(b.k_61, 0) AS float) AS [k_61],
        CAST(ISNULL(b.k_62, 0) AS float) AS [k_62],
        CAST(ISNULL(b.k_63, 0) AS float) AS [k_63],
        CAST(ISNULL(b.k_64, 0) AS float) AS [k_64],
        CAST(ISNULL(b.k_65, 0) AS float) AS [k_65],
        CAST(ISNULL(b.k_66, 0) AS float) AS [k_66],
        CAST(ISNULL(b.k_67, 0) AS float) AS [k_67],
        CAST(ISNULL(b.k_68, 0) AS float) AS [k_68],
        CAST(ISNULL(b.k_72, 0) AS float) AS [k_72],
        CAST(ISNULL(b.k_73, 0) AS float) AS [k_73],
        CAST(ISNULL(b.k_74, 0) AS float) AS [k_74],
        CAST(ISNULL(b.k_76, 0) AS float) AS [k_76],
        CAST(ISNULL(b.k_77, 0) AS float) AS [k_77],
        CAST(ISNULL(b.k_78, 0) AS float) AS [k_78],
        vb.Name AS [Bundesland],
        CAST(ISNULL(b.RVAG, 0) AS float) AS [MitarbeiterRVAG],
        CAST(ISNULL(b.RVAN, 0) AS float) AS [MitarbeiterRVAN],
        CAST(ISNULL(b.PVAN, 0) AS float) AS [PVAN],
        CAST(ISNULL(b.AVAN, 0) AS float) AS [AVAN],
        CAST(ISNULL(b.KVAN, 0) AS float) AS [KVAN],
        CAST(ISNULL(p.ID, 0) AS int) AS [MitarbeiterID],
        p.Nachname AS [MitarbeiterNachname],
        p.Vorname AS [MitarbeiterVorname],
        p.Titel AS [MitarbeiterTitel],
        p.Personalnummer AS [MitarbeiterPersonalnummer],
        p.Geschlecht AS [MitarbeiterGeschlecht],
        p.Strasse AS [MitarbeiterStrasse],
        p.PLZ AS [MitarbeiterPLZ],
        p.Ort AS [MitarbeiterOrt],
        ISNULL(p.Hausnummer, N'') AS [MitarbeiterHausnummer],
        p.Land AS [MitarbeiterLand],
        p.KonfessionSplitting AS [MitarbeiterKonfessionSplitting],
        pb.AGS AS [MitarbeiterBundeslandAGS],
        pb.ElsterKuerzel AS [BundeslandElsterKuerzel],
        CAST(ISNULL(p.Geburtsdatum, '19000101') AS datetime) AS [MitarbeiterGeburtsdatum],
        CAST(ISNULL(p.Kinder, 0) AS float) AS [MitarbeiterKinder],
        p.Konfession AS [MitarbeiterKonfession],
        p.KonfessionEhegatte AS [MitarbeiterKonfessionEhegatte],
        CAST(ISNULL(p.Steuerklasse, 0) AS int) AS [MitarbeiterSteuerklasse],
        CAST(ISNULL(b.KirchensteuerAN, 0) AS float) AS [MitarbeiterKirchensteuerAN],
        CAST(ISNULL(b.KirchensteuerEG, 0) AS float) AS [MitarbeiterKirchensteuerEG],
        p.PK AS [MitarbeiterPK],
        b.BuchstabeLSTBesch AS [BuchstabeLSTBesch],
        CAST(ISNULL(b.StFreierAGZuschuss, 0) AS float) AS [StFreierAGZuschuss],
        CAST(ISNULL(b.STFreierAGZuschussGesetzKV, 0) AS float) AS [STFreierAGZuschussGesetzKV],
        CAST(ISNULL(b.STFreierAGZuschussPrivatKV, 0) AS float) AS [STFreierAGZuschussPrivatKV],
        CAST(ISNULL(b.STFreierAGZuschussPV, 0) AS float) AS [STFreierAGZuschussPV],
        CAST(ISNULL(b.ANAnteilSozVers, 0) AS float) AS [ANAnteilSozVers],
        CAST(p.Austritt AS datetime) AS [Austritt],
        CAST(ISNULL(b.Sozialplan, 0) AS int) AS [Sozialplan],
        CAST(ISNULL(p.WohnortAusland, 0) AS int) AS [MitarbeiterWohnortAusland],
        p.AGS AS [MitarbeiterAGS],
        CAST(ISNULL(p.LstFaktor, 0) AS float) AS [LstFaktor],
        p.SteuerIdent AS [SteuerIdent],
        km.kmID AS [kmID]
    FROM dbo.tblPersonalBezuege AS b
    INNER JOIN dbo.tbl_ausschuettung AS a ON a.PK = b.FKtblAusschuettung
    INNER JOIN dbo.tblPersonal AS p ON p.PK = b.FKtblPersonal
    INNER JOIN dbo.tblVerfahren AS v ON v.PK = p.FKtblVerfahren
    LEFT JOIN dbo.tblAdressen AS s ON s.PK = v.FKAdrSchuldner
    LEFT JOIN dbo.tblAdressen AS fa ON fa.PK = v.FKAdrFinanzamt
    LEFT JOIN dbo.tblBundesland AS vb ON vb.PK = v.FKtblBundesland
    -- The employer's tax number in the form the jobs expect (12 digits, Hessen 13): the state's prefix followed by the
    -- digits of the proceeding's tax number, e.g. Bayern 143/815/08152 -> 914381508152; '' without a tax number.
    CROSS APPLY (SELECT ISNULL(ISNULL(vb.SteuernummerPraefix, N'') + NULLIF(REPLACE(REPLACE(REPLACE(REPLACE(
        v.Steuernummer, N'/', N''), N' ', N''), N'-', N''), N'.', N''), N''), N'') AS SteuernummerElster) AS ste
    LEFT JOIN dbo.tblBundesland AS pb ON pb.PK = p.FKtblBundesland
    -- KmId of the newest certificate for this employee that was accepted (fehlercode 2) under the
    -- same test marker and tax year and has not been cancelled since; a row with one is a correction.
    OUTER APPLY (
        SELECT TOP (1) sl.kmID
        FROM dbo.txElsterSentLStBs AS sl
        INNER JOIN dbo.txElsterLogSent AS l ON l.PK = sl.txElsterLogSent_FK
        WHERE sl.tblPersonal_PK = p.PK
          AND sl.fehlercode = N'2'
          AND sl.StornoBuchung IS NULL
          AND l.Testmarker = @testmarker
          AND l.SteuerJahr = YEAR(a.datum)
          AND l.deleted = 0
          AND NOT EXISTS (SELECT 1 FROM dbo.txElsterSentLStBs AS st
                          WHERE st.refKmID = sl.kmID AND st.StornoBuchung = 1 AND st.fehlercode = N'2')
        ORDER BY l.Zeitstempel DESC
    ) AS km
    WHERE a.PK = @pk
    ORDER BY pb.ElsterKuerzel, p.Nachname, p.Vorname;
END;
