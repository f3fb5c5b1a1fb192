-- spxElsterAnmeldungen: the wage-tax return of the payout @pk in one row (spxElsterAnmeldungenProxy);
-- KorrekturMeldung is 1 when a return for the same proceeding and month was already sent under @testmarker
-- Runs as one batch through ElsterConfig.CheckAndUpdateDB (no GO); CREATE OR ALTER needs SQL Server 2016 SP1 or later.
CREATE OR ALTER PROCEDURE dbo.spxElsterAnmeldungen
    @pk uniqueidentifier,
    @testmarker nvarchar(9)
AS
BEGIN
    SET NOCOUNT ON;

    SELECT
        a.Kurzbezeichnung AS [TextAusschuettung],
        LTRIM(RTRIM(ISNULL(vw.Vorname + N' ', N'') + ISNULL(vw.Name, N''))) AS [Verwalter],
        vw.Titel AS [VerwalterTitel],
        vw.Vorname AS [VerwalterVorname],
        vw.Name AS [VerwalterNachname],
        vw.[Straße] AS [VerwalterStrasse],
        vw.PLZ AS [VerwalterPLZ],
        vw.Ort AS [VerwalterOrt],
        vw.Telefon AS [VerwalterTelefon],
        CAST(ISNULL(CASE WHEN EXISTS (
                SELECT 1
                FROM dbo.txElsterLogSent AS l
                INNER JOIN dbo.tbl_ausschuettung AS la ON la.PK = l.fkTblAus
                WHERE l.Anmeldung = 1 AND l.gesendet = 1 AND l.deleted = 0
                  AND l.Testmarker = @testmarker
                  AND la.FKtblVerfahren = a.FKtblVerfahren
                  AND l.SteuerJahr = YEAR(a.datum) AND l.SteuerMonat = MONTH(a.datum))
             THEN 1 ELSE 0 END, 0) AS int) AS [KorrekturMeldung],
        CAST(0 AS int) AS [KorrekturBescheinigung],
        s.Name AS [SchuldnerNachname],
        s.Vorname AS [SchuldnerVorname],
        s.[Straße] AS [SchuldnerStrasse],
        s.PLZ AS [SchuldnerPLZ],
        s.Ort AS [SchuldnerOrt],
        s.LKZ AS [SchuldnerLand],
        v.Steuernummer AS [Steuernummer],
        v.AZ AS [AZ],
        CAST(ISNULL(z.Steuerbrutto, 0) AS float) AS [StBrutto],
        CAST(ISNULL(z.KirchensteuerAN + z.KirchensteuerEG, 0) AS float) AS [KiSt],
        CAST(ISNULL(z.KiSt_AG, 0) AS float) AS [KiSt_AG],
        CAST(ISNULL(z.Lst, 0) AS float) AS [Lst],
        CAST(ISNULL(z.Soli, 0) AS float) AS [Soli],
        CAST(ISNULL(z.LstAG, 0) AS float) AS [LstAG],
        CAST(ISNULL(z.SoliAG, 0) AS float) AS [SoliAG],
        CAST(ISNULL(z.Brutto, 0) AS float) AS [Brutto],
        CAST(ISNULL(z.k_61, 0) AS float) AS [k_61],
        CAST(ISNULL(z.k_62, 0) AS float) AS [k_62],
        CAST(ISNULL(z.k_63, 0) AS float) AS [k_63],
        CAST(ISNULL(z.k_64, 0) AS float) AS [k_64],
        CAST(ISNULL(z.k_65, 0) AS float) AS [k_65],
        CAST(ISNULL(z.k_66, 0) AS float) AS [k_66],
        CAST(ISNULL(z.k_67, 0) AS float) AS [k_67],
        CAST(ISNULL(z.k_68, 0) AS float) AS [k_68],
        CAST(ISNULL(z.k_72, 0) AS float) AS [k_72],
        CAST(ISNULL(z.k_73, 0) AS float) AS [k_73],
        CAST(ISNULL(z.k_74, 0) AS float) AS [k_74],
        CAST(ISNULL(z.k_76, 0) AS float) AS [k_76],
        CAST(ISNULL(z.k_77, 0) AS float) AS [k_77],
        CAST(ISNULL(z.k_78, 0) AS float) AS [k_78],
        vb.Name AS [Bundesland],
        CAST(ISNULL(a.datum, '19000101') AS datetime) AS [Steuerdatum],
        CAST(ISNULL(z.AnzahlMitarbeiter, 0) AS int) AS [AnzahlMitarbeiter],
        fa.Name AS [NameFinanzamt],
        ste.SteuernummerElster AS [SchuldnerSteuernummerElster],
        LEFT(ste.SteuernummerElster, 4) AS [FinanzamtBufa],
        vb.ElsterKuerzel AS [BundeslandElsterKuerzel]
    FROM dbo.tbl_ausschuettung AS a
    CROSS APPLY (
        SELECT
            SUM(b.Brutto) AS Brutto,
            SUM(b.Steuerbrutto) AS Steuerbrutto,
            SUM(b.Lst) AS Lst,
            SUM(b.Soli) AS Soli,
            SUM(b.KirchensteuerAN) AS KirchensteuerAN,
            SUM(b.KirchensteuerEG) AS KirchensteuerEG,
            SUM(b.KiSt_AG) AS KiSt_AG,
            SUM(b.LstAG) AS LstAG,
            SUM(b.SoliAG) AS SoliAG,
            SUM(b.k_61) AS k_61,
            SUM(b.k_62) AS k_62,
            SUM(b.k_63) AS k_63,
            SUM(b.k_64) AS k_64,
            SUM(b.k_65) AS k_65,
            SUM(b.k_66) AS k_66,
            SUM(b.k_67) AS k_67,
            SUM(b.k_68) AS k_68,
            SUM(b.k_72) AS k_72,
            SUM(b.k_73) AS k_73,
            SUM(b.k_74) AS k_74,
            SUM(b.k_76) AS k_76,
            SUM(b.k_77) AS k_77,
            SUM(b.k_78) AS k_78,
            COUNT(DISTINCT b.FKtblPersonal) AS AnzahlMitarbeiter
        FROM dbo.tblPersonalBezuege AS b
        WHERE b.FKtblAusschuettung = a.PK
    ) AS z
    INNER JOIN dbo.tblVerfahren AS v ON v.PK = a.FKtblVerfahren
    LEFT JOIN dbo.tblAdressen AS s ON s.PK = v.FKAdrSchuldner
    LEFT JOIN dbo.tblAdressen AS vw ON vw.PK = v.FKAdrVerwalter
    LEFT JOIN dbo.tblAdressen AS fa ON fa.PK = v.FKAdrFinanzamt
    LEFT JOIN dbo.tblBundesland AS vb ON vb.PK = v.FKtblBundesland
    -- The employer's tax number in the form the jobs expect (12 digits, Hessen 13): the state's prefix followed by the
    -- digits of the proceeding's tax number, e.g. Bayern 143/815/08152 -> 914381508152; '' without a tax number.
    CROSS APPLY (SELECT ISNULL(ISNULL(vb.SteuernummerPraefix, N'') + NULLIF(REPLACE(REPLACE(REPLACE(REPLACE(
        v.Steuernummer, N'/', N''), N' ', N''), N'-', N''), N'.', N''), N''), N'') AS SteuernummerElster) AS ste
    WHERE a.PK = @pk;
END;
