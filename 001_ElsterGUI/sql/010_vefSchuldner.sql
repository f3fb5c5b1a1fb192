-- vefSchuldner: the proceedings with their debtor, for the choice of a new filing
-- Runs as one batch through ElsterConfig.CheckAndUpdateDB (no GO); CREATE OR ALTER needs SQL Server 2016 SP1 or later.
CREATE OR ALTER VIEW dbo.vefSchuldner
AS
SELECT
    v.PK,
    v.AZ,
    CAST(LTRIM(RTRIM(ISNULL(s.Name, N'') + ISNULL(N', ' + NULLIF(s.Vorname, N''), N''))) AS nvarchar(400)) AS Schuldner
FROM dbo.tblVerfahren AS v
LEFT JOIN dbo.tblAdressen AS s ON s.PK = v.FKAdrSchuldner;
