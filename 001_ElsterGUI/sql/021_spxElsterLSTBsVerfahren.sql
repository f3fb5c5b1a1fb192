-- spxElsterLSTBsVerfahren: one row per employee of a proceeding for its tax year (spxElsterLSTBVerfahrenProxy),
-- optionally only the personnel numbers @von to @bis (numeric numbers compare as numbers)
-- Runs as one batch through ElsterConfig.CheckAndUpdateDB (no GO); CREATE OR ALTER needs SQL Server 2016 SP1 or later.
CREATE OR ALTER PROCEDURE dbo.spxElsterLSTBsVerfahren
    @pk uniqueidentifier,
    @testmarker nvarchar(9),
    @von nvarchar(20) = NULL,
    @bis nvarchar(20) = NULL
AS
BEGIN
    SET NOCOUNT ON;

    -- The tax year is the year of the proceeding's latest payout.
    DECLARE @jahr int = (SELECT MAX(YEAR(a.datum)) FROM dbo.tbl_ausschuettung AS a WHERE a.FKtblVerfahren = @pk);
    SET @von = NULLIF(LTRIM(RTRIM(@von)), N'');
    SET @bis = NULLIF(LTRIM(RTRIM(@bis)), N'');
    DECLARE @vonKey nvarchar(20) = CASE WHEN TRY_CAST(@von AS bigint) IS NULL THEN @von ELSE RIGHT(REPLICATE(N'0', 20) + @von, 20) END;
    DECLARE @bisKey nvarchar(20) = CASE WHEN TRY_CAST(@bis AS bigint) IS NULL THEN @bis ELSE RIGHT(REPLICATE(N'0', 20) + @bis, 20) END;

    WITH z AS (
        SELECT
            b.FKtblPersonal,
            MIN(b.von) AS von,
            MAX(b.bis) AS bis,
            MAX(b.BuchstabeLSTBesch) AS BuchstabeLSTBesch,
            SUM(b.Steuerbrutto) AS Steuerbrutto,
            SUM(b.Lst) AS Lst,
            SUM(b.Soli) AS Soli,
            SUM(b.KirchensteuerAN) AS KirchensteuerAN,
            SUM(b.KirchensteuerEG) AS KirchensteuerEG,
            SUM(b.RVAG) AS RVAG,
            SUM(b.RVAN) AS RVAN,
            SUM(b.KVAN) AS KVAN,
            SUM(b.PVAN) AS PVAN,
            SUM(b.AVAN) AS AVAN,
            SUM(b.STFreierAGZuschussGesetzKV) AS STFreierAGZuschussGesetzKV,
            SUM(b.STFreierAGZuschussPrivatKV) AS STFreierAGZuschussPrivatKV,
            SUM(b.STFreierAGZuschussPV) AS STFreierAGZuschussPV,
            SUM(b.AnzahlU) AS AnzahlU,
            SUM(b.BruttoInsGeld) AS BruttoInsGeld,
            SUM(b.LStInsGeld) AS LStInsGeld,
            SUM(b.SoliInsGeld) AS SoliInsGeld,
            SUM(b.KiStANInsGeld) AS KiStANInsGeld,
            SUM(b.KiStEGInsGeld) AS KiStEGInsGeld,
            SUM(b.L8Versorgungsbezug) AS L8Versorgungsbezug,
            SUM(b.L9SteuerbeguenstigterVersorgungsbezug) AS L9SteuerbeguenstigterVersorgungsbezug,
            SUM(b.L10ArbeitslohnErmaessigt) AS L10ArbeitslohnErmaessigt,
            SUM(b.L11LSTVon9und10) AS L11LSTVon9und10,
            SUM(b.L12SoliVon9und10) AS L12SoliVon9und10,
            SUM(b.L13KiStANVon9und10) AS L13KiStANVon9und10,
            SUM(b.L14KiStEGVon9und10) AS L14KiStEGVon9und10,
            SUM(b.L15Kurzarbeitergeld) AS L15Kurzarbeitergeld,
            SUM(b.L16aSteuerfreiArbeitslohDBA) AS L16aSteuerfreiArbeitslohDBA,
            SUM(b.L16bSteuerfreiArbeitslohAuslandstaetigkeit) AS L16bSteuerfreiArbeitslohAuslandstaetigkeit,
            SUM(b.L17SteuerfreiAGLeistungFahrten) AS L17SteuerfreiAGLeistungFahrten,
            SUM(b.L18PauschalAGLeistungenFahrten) AS L18PauschalAGLeistungenFahrten,
            SUM(b.L19ArbeitslohnMehrereJahre) AS L19ArbeitslohnMehrereJahre,
            SUM(b.L20SteuerfreiVerpflegungszuschuss) AS L20SteuerfreiVerpflegungszuschuss,
            SUM(b.L21SteuerfreiAGLeistungDoppelterHaushalt) AS L21SteuerfreiAGLeistungDoppelterHaushalt,
            SUM(b.L22bAGAnteilRVVersorgungsbezug) AS L22bAGAnteilRVVersorgungsbezug,
            SUM(b.L23bANAnteilRVVersorgungsbezug) AS L23bANAnteilRVVersorgungsbezug,
            SUM(b.L28PrivateKVPVPflichtversicherung) AS L28PrivateKVPVPflichtversicherung,
            SUM(b.L29BGVersorgungsfreibetragZu9) AS L29BGVersorgungsfreibetragZu9,
            SUM(b.L32Sterbegeld) AS L32Sterbegeld,
            SUM(b.L33AusgezahltesKindergeld) AS L33AusgezahltesKindergeld,
            SUM(b.L34DBATuerkei) AS L34DBATuerkei,
            SUM(b.L35ArbgAnteilZusatzVers) AS L35ArbgAnteilZusatzVers,
            SUM(b.L36ArbnAnteilZusatzVers) AS L36ArbnAnteilZusatzVers,
            MAX(b.L30KalenderjahrBeginnVersorgungsbezug) AS L30KalenderjahrBeginnVersorgungsbezug,
            MAX(b.L31ErsterLetzterMonatVersorgungsbezug) AS L31ErsterLetzterMonatVersorgungsbezug
        FROM dbo.tblPersonalBezuege AS b
        INNER JOIN dbo.tbl_ausschuettung AS a ON a.PK = b.FKtblAusschuettung
        WHERE a.FKtblVerfahren = @pk
          AND YEAR(a.datum) = @jahr
        GROUP BY b.FKtblPersonal
    )
    SELECT
        CAST(ISNULL(@jahr, 0) AS int) AS [Steuerjahr],
        s.Name AS [SchuldnerName],
        s.[Straße] AS [SchuldnerStrasse],
        s.PLZ AS [SchuldnerPLZ],
        s.Ort AS [SchuldnerOrt],
        fa.Name AS [FinanzamtName],
        v.SteuernummerVorIE AS [SchuldnerSteuernummer],
        ste.SteuernummerElster AS [SchuldnerSteuernummerElster],
        LEFT(ste.SteuernummerElster, 4) AS [FinanzamtBufa],
        v.AZ AS [Aktenzeichen],
        CAST(ISNULL(p.ID, 0) AS int) AS [MitarbeiterID],
        p.Nachname AS [MitarbeiterNachname],
        p.Vorname AS [MitarbeiterVorname],
        p.Personalnummer AS [MitarbeiterPersonalnummer],
        p.Geschlecht AS [MitarbeiterGeschlecht],
        p.Strasse AS [MitarbeiterStrasse],
        p.Titel AS [MitarbeiterTitel],
        p.PLZ AS [MitarbeiterPLZ],
        p.Ort AS [MitarbeiterOrt],
        p.Hausnummer AS [MitarbeiterHausnummer],
        CAST(ISNULL(p.HinzurechnungsbetragMonat, 0) AS float) AS [HinzurechnungsbetragMonat],
        CAST(ISNULL(p.HinzurechnungsbetragJahr, 0) AS float) AS [HinzurechnungsbetragJahr],
        CAST(ISNULL(p.SteuerfreibetragMonat, 0) AS float) AS [SteuerfreibetragMonat],
        CAST(ISNULL(p.SteuerfreibetragJahr, 0) AS float) AS [SteuerfreibetragJahr],
        p.Land AS [MitarbeiterLand],
        pb.AGS AS [MitarbeiterBundeslandAGS],
        vb.ElsterKuerzel AS [FinanzamtBundeslandElsterKuerzel],
        pb.ElsterKuerzel AS [BundeslandElsterKuerzel],
        CAST(ISNULL(p.Geburtsdatum, '19000101') AS datetime) AS [MitarbeiterGeburtsdatum],
        p.Konfession AS [MitarbeiterKonfession],
        p.KonfessionEhegatte AS [MitarbeiterKonfessionEhegatte],
        CAST(ISNULL(p.Kinder, 0) AS float) AS [MitarbeiterKinder],
        CAST(ISNULL(p.Steuerklasse, 0) AS smallint) AS [MitarbeiterSteuerklasse],
        p.PK AS [MitarbeiterPK],
        CAST(ISNULL(p.WohnortAusland, 0) AS int) AS [MitarbeiterWohnortAusland],
        p.AGS AS [MitarbeiterAGS],
        CAST(p.LstFaktor AS float) AS [LstFaktor],
        p.SteuerIdent AS [SteuerIdent],
        CAST(z.von AS datetime) AS [von],
        CAST(z.bis AS datetime) AS [bis],
        CAST(z.AnzahlU AS float) AS [L2AnzahlU],
        z.BuchstabeLSTBesch AS [Grossbuchstabe],
        km.kmID AS [kmID],
        CAST(ISNULL(z.Steuerbrutto, 0) AS float) AS [L3Brutto],
        CAST(ISNULL(z.Lst, 0) AS float) AS [L4LST],
        CAST(ISNULL(z.Soli, 0) AS float) AS [L5Soli],
        CAST(z.KirchensteuerAN AS float) AS [L6KiStAN],
        CAST(z.KirchensteuerEG AS float) AS [L7KiStEG],
        CAST(z.Steuerbrutto + ISNULL(z.BruttoInsGeld, 0) AS float) AS [L3BruttoInsGeld],
        CAST(z.Lst + ISNULL(z.LStInsGeld, 0) AS float) AS [L4LStInsGeld],
        CAST(z.Soli + ISNULL(z.SoliInsGeld, 0) AS float) AS [L5SoliInsGeld],
        CAST(z.KirchensteuerAN + ISNULL(z.KiStANInsGeld, 0) AS float) AS [L6KiStANInsGeld],
        CAST(z.KirchensteuerEG + ISNULL(z.KiStEGInsGeld, 0) AS float) AS [L7KiStEGInsGeld],
        CAST(z.BruttoInsGeld AS float) AS [BruttoInsGeld],
        CAST(z.LStInsGeld AS float) AS [LStInsGeld],
        CAST(z.SoliInsGeld AS float) AS [SoliInsGeld],
        CAST(z.KiStANInsGeld AS float) AS [KiStANInsGeld],
        CAST(z.KiStEGInsGeld AS float) AS [KiStEGInsGeld],
        CAST(z.L8Versorgungsbezug AS float) AS [L8Versorgungsbezug],
        CAST(z.L9SteuerbeguenstigterVersorgungsbezug AS float) AS [L9SteuerbeguenstigterVersorgungsbezug],
        CAST(z.L10ArbeitslohnErmaessigt AS float) AS [L10ArbeitslohnErmaessigt],
        CAST(z.L11LSTVon9und10 AS float) AS [L11LSTVon9und10],
        CAST(z.L12SoliVon9und10 AS float) AS [L12SoliVon9und10],
        CAST(z.L13KiStANVon9und10 AS float) AS [L13KiStANVon9und10],
        CAST(z.L14KiStEGVon9und10 AS float) AS [L14KiStEGVon9und10],
        CAST(z.L15Kurzarbeitergeld AS float) AS [L15Kurzarbeitergeld],
        CAST(z.L16aSteuerfreiArbeitslohDBA AS float) AS [L16aSteuerfreiArbeitslohDBA],
        CAST(z.L16bSteuerfreiArbeitslohAuslandstaetigkeit AS float) AS [L16bSteuerfreiArbeitslohAuslandstaetigkeit],
        CAST(z.L17SteuerfreiAGLeistungFahrten AS float) AS [L17SteuerfreiAGLeistungFahrten],
        CAST(z.L18PauschalAGLeistungenFahrten AS float) AS [L18PauschalAGLeistungenFahrten],
        CAST(z.L19ArbeitslohnMehrereJahre AS float) AS [L19ArbeitslohnMehrereJahre],
        CAST(z.L20SteuerfreiVerpflegungszuschuss AS float) AS [L20SteuerfreiVerpflegungszuschuss],
        CAST(z.L21SteuerfreiAGLeistungDoppelterHaushalt AS float) AS [L21SteuerfreiAGLeistungDoppelterHaushalt],
        CAST(z.RVAG AS float) AS [L22aAGAnteilRVGesetzlich],
        CAST(z.L22bAGAnteilRVVersorgungsbezug AS float) AS [L22bAGAnteilRVVersorgungsbezug],
        CAST(z.RVAN AS float) AS [L23aANAnteilRVGesetzlich],
        CAST(z.L23bANAnteilRVVersorgungsbezug AS float) AS [L23bANAnteilRVVersorgungsbezug],
        CAST(z.STFreierAGZuschussGesetzKV AS float) AS [L24aSteuerfreiAGZuschussKV],
        CAST(z.STFreierAGZuschussPrivatKV AS float) AS [L24bSteuerfreiAGZuschussKVPrivat],
        CAST(z.STFreierAGZuschussPV AS float) AS [L24cSteuerfreiAGZuschussPV],
        CAST(z.KVAN AS float) AS [L25ANAnteilKV],
        CAST(z.PVAN AS float) AS [L26ANAnteilPV],
        CAST(z.AVAN AS float) AS [L27ANAnteilAV],
        CAST(z.L28PrivateKVPVPflichtversicherung AS float) AS [L28PrivateKVPVPflichtversicherung],
        CAST(z.L29BGVersorgungsfreibetragZu9 AS float) AS [L29BGVersorgungsfreibetragZu9],
        z.L30KalenderjahrBeginnVersorgungsbezug AS [L30KalenderjahrBeginnVersorgungsbezug],
        z.L31ErsterLetzterMonatVersorgungsbezug AS [L31ErsterLetzterMonatVersorgungsbezug],
        CAST(z.L32Sterbegeld AS float) AS [L32Sterbegeld],
        CAST(z.L33AusgezahltesKindergeld AS float) AS [L33AusgezahltesKindergeld],
        CAST(z.L34DBATuerkei AS float) AS [L34DBATuerkei],
        CAST(z.L35ArbgAnteilZusatzVers AS float) AS [L35ArbgAnteilZusatzVers],
        CAST(z.L36ArbnAnteilZusatzVers AS float) AS [L36ArbnAnteilZusatzVers]
    FROM z
    INNER JOIN dbo.tblPersonal AS p ON p.PK = z.FKtblPersonal
    INNER JOIN dbo.tblVerfahren AS v ON v.PK = p.FKtblVerfahren
    LEFT JOIN dbo.tblAdressen AS s ON s.PK = v.FKAdrSchuldner
    LEFT JOIN dbo.tblAdressen AS fa ON fa.PK = v.FKAdrFinanzamt
    LEFT JOIN dbo.tblBundesland AS vb ON vb.PK = v.FKtblBundesland
    -- The employer's tax number in the form the jobs expect (12 digits, Hessen 13): the state's prefix followed by the
    -- digits of the proceeding's tax number before opening, e.g. Bayern 143/815/08152 -> 914381508152; '' without a tax number.
    CROSS APPLY (SELECT ISNULL(ISNULL(vb.SteuernummerPraefix, N'') + NULLIF(REPLACE(REPLACE(REPLACE(REPLACE(
        v.SteuernummerVorIE, N'/', N''), N' ', N''), N'-', N''), N'.', N''), N''), N'') AS SteuernummerElster) AS ste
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
          AND l.SteuerJahr = @jahr
          AND l.deleted = 0
          AND NOT EXISTS (SELECT 1 FROM dbo.txElsterSentLStBs AS st
                          WHERE st.refKmID = sl.kmID AND st.StornoBuchung = 1 AND st.fehlercode = N'2')
        ORDER BY l.Zeitstempel DESC
    ) AS km
    CROSS APPLY (SELECT CASE WHEN TRY_CAST(p.Personalnummer AS bigint) IS NULL THEN p.Personalnummer ELSE RIGHT(REPLICATE(N'0', 20) + p.Personalnummer, 20) END AS nrKey) AS nr
    WHERE (@vonKey IS NULL OR nr.nrKey >= @vonKey)
      AND (@bisKey IS NULL OR nr.nrKey <= @bisKey)
    ORDER BY pb.ElsterKuerzel, p.Nachname, p.Vorname;
END;
