-- The ERP tables, with only the columns that the library's queries read, and a few sample rows.
-- Dates are text in the form in which Microsoft.Data.Sqlite binds a DateTime.
CREATE TABLE [EW$Debitor] ([Nummer] nvarchar(20) PRIMARY KEY, [Navn] nvarchar(50), [Debitorprisgruppe] nvarchar(10), [VoresKontonr] nvarchar(20));
CREATE TABLE [EW$Vare] ([Nummer] nvarchar(20) PRIMARY KEY, [Beskrivelse] nvarchar(50), [Statistikgruppe] int, [Varetype] nvarchar(10));
CREATE TABLE [EW$Salgsfakturahoved] ([Nummer] nvarchar(20) PRIMARY KEY, [Kundenr] nvarchar(20), [Kundenavn] nvarchar(50), [Bogføringsdato] datetime, [Afsendelsesdato] datetime);
CREATE TABLE [EW$Salgsfakturalinie] ([Bilagsnr] nvarchar(20), [LinieNr] int, [Type] int, [Nummer] nvarchar(20), [Beskrivelse] nvarchar(50), [Kundenr] nvarchar(20), [Afsendelsesdato] datetime,
    [Statistikgruppe] int, [Antal] float, [Nettobeløb] float, [TransaktionsArt] nvarchar(10), PRIMARY KEY ([Bilagsnr], [LinieNr]));
CREATE TABLE [EW$Salgskreditnotahoved] ([Nummer] nvarchar(20) PRIMARY KEY, [Kundenr] nvarchar(20), [Kundenavn] nvarchar(50), [Bogføringsdato] datetime);
CREATE TABLE [EW$Salgskreditnotalinje] ([Bilagsnr] nvarchar(20), [LinieNr] int, [Type] int, [Nummer] nvarchar(20), [Antal] float, [Nettobeløb] float, [TransaktionsArt] nvarchar(10),
    PRIMARY KEY ([Bilagsnr], [LinieNr]));
CREATE TABLE [EW$Købsfakturahoved] ([Nummer] nvarchar(20) PRIMARY KEY, [Bogføringsdato] datetime);
CREATE TABLE [EW$Købsfakturalinje] ([Bilagsnummer] nvarchar(20), [Linjenr_] int, [Nummer] nvarchar(20), [Leverandørs varenr_] nvarchar(20), [Antal] float,
    PRIMARY KEY ([Bilagsnummer], [Linjenr_]));

INSERT INTO [EW$Debitor] VALUES
    ('10000', 'Alfa Byg A/S', 'FORHANDLER', 'K-1001'),
    ('20000', 'Beta VVS ApS', 'FORHANDLER', 'K-2002'),
    ('30000', 'Carl Hansen', 'PRIVAT', 'K-3003');

INSERT INTO [EW$Vare] VALUES
    ('VP-100', 'Varmepumpe', 4, 'Lager'),
    ('VB-200', 'Varmtvandsbeholder', 4, 'Lager'),
    ('MONT', 'Montering', 8, 'Service');

INSERT INTO [EW$Salgsfakturahoved] VALUES
    ('F-1001', '10000', 'Alfa Byg A/S', '2026-01-01 00:00:00', '2026-01-02 00:00:00'),
    ('F-1002', '20000', 'Beta VVS ApS', '2026-01-31 00:00:00', '2026-01-31 00:00:00'),
    ('F-1003', '10000', 'Alfa Byg A/S', '2026-02-01 00:00:00', '2026-02-01 00:00:00'),
    ('F-1004', '30000', 'Carl Hansen', '2026-01-15 00:00:00', '2026-01-16 00:00:00');

-- F-1001 is a mounting invoice: a group 4 line followed by a group 8 line of the same quantity.
-- F-1002's group 8 line is smaller than its group 4 line.
INSERT INTO [EW$Salgsfakturalinie] VALUES
    ('F-1001', 10000, 2, 'VP-100', 'Varmepumpe', '10000', '2026-01-02 00:00:00', 4, 2, 24000, '11'),
    ('F-1001', 20000, 2, 'MONT', 'Montering', '10000', '2026-01-02 00:00:00', 8, 2, 5000, '11'),
    ('F-1001', 30000, 0, '', 'Monteres i uge 2', '10000', '2026-01-02 00:00:00', 0, 0, 0, ''),
    ('F-1002', 10000, 2, 'VB-200', 'Varmtvandsbeholder', '20000', '2026-01-31 00:00:00', 4, 2.5, 8750, '11'),
    ('F-1002', 20000, 2, 'MONT', 'Montering', '20000', '2026-01-31 00:00:00', 8, 1, 2500, '11'),
    ('F-1003', 10000, 2, 'VP-100', 'Varmepumpe', '10000', '2026-02-01 00:00:00', 4, 1, 12000, '11'),
    ('F-1004', 10000, 2, 'VB-200', 'Varmtvandsbeholder', '30000', '2026-01-16 00:00:00', 4, 1, 3500, '11');

INSERT INTO [EW$Salgskreditnotahoved] VALUES
    ('K-5001', '20000', 'Beta VVS ApS', '2026-01-20 00:00:00'),
    ('K-5002', '10000', 'Alfa Byg A/S', '2026-03-01 00:00:00'),
    ('K-5003', '30000', 'Carl Hansen', '2026-01-20 00:00:00');

INSERT INTO [EW$Salgskreditnotalinje] VALUES
    ('K-5001', 10000, 2, 'VB-200', 0.5, 1750, '21'),
    ('K-5001', 20000, 0, '', 0, 0, ''),
    ('K-5002', 10000, 2, 'VP-100', 1, 12000, '21'),
    ('K-5003', 10000, 2, 'VB-200', 1, 3500, '21');

INSERT INTO [EW$Købsfakturahoved] VALUES
    ('KF-7001', '2026-01-05 00:00:00');

INSERT INTO [EW$Købsfakturalinje] VALUES
    ('KF-7001', 10000, 'VP-100', 'LEV-VP1', 2),
    ('KF-7001', 20000, 'VB-200', 'LEV-VB2', 3);
