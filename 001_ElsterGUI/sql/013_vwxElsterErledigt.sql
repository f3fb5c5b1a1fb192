-- vwxElsterErledigt: filings that are done, and deleted entries
-- Runs as one batch through ElsterConfig.CheckAndUpdateDB (no GO); CREATE OR ALTER needs SQL Server 2016 SP1 or later.
CREATE OR ALTER VIEW dbo.vwxElsterErledigt
AS
SELECT
    l.deleted,
    s.Name AS SchuldnerName,
    s.Vorname AS SchuldnerVorname,
    v.AZ,
    a.datum,
    a.paragraph,
    a.betrag,
    l.SteuerMonat,
    l.SteuerJahr,
    l.SendeStatus,
    l.erledigt,
    l.PK AS PkTxElsterLogSent,
    l.Zeitstempel,
    l.TransferTicket,
    CAST(CASE WHEN l.Anmeldung = 1 THEN N'Anmeldung'
              WHEN l.fk_log_storno IS NOT NULL THEN N'Storno'
              ELSE N'Lohnsteuerbescheinigung' END AS nvarchar(30)) AS Art,
    l.Testmarker,
    l.ErrCode,
    l.gesendet
FROM dbo.txElsterLogSent AS l
LEFT JOIN dbo.tbl_ausschuettung AS a ON a.PK = l.fkTblAus
LEFT JOIN dbo.tblVerfahren AS v ON v.PK = COALESCE(l.fkTblVerfahren, a.FKtblVerfahren)
LEFT JOIN dbo.tblAdressen AS s ON s.PK = v.FKAdrSchuldner
WHERE ISNULL(l.erledigt, 0) = 1 OR l.deleted = 1;
