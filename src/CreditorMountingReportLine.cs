/*
 * Tracks how much of each purchase or sale invoice line is settled, storing that quantity in a
 * separate ledger table keyed by ledger type, document number and line number. Each subclass has
 * an SQL template that left-joins this ledger, so each loaded row carries its open quantity and a
 * RowNew flag, plus a Query method that runs finished SQL text. Save writes a changed row back as
 * an insert or an update.
 */
using System;
using System.Collections.Generic;
using Dapper;
using Misadex.DataConn;

namespace Reports.Data
{
    public abstract class CreditorMountingReportLine
    {
        private const string _insertSql = @"
INSERT INTO [dbo].[EW$Misadex_ReportGenerator_Ledger]
([LedgerType],[Document No_],[Line No_],[Quantity],[Settled Quantity])
VALUES(@docType,@docNo,@lineNo,@qty,@settledQty)";

        private const string _updateSql = @"
UPDATE [dbo].[EW$Misadex_ReportGenerator_Ledger]
SET [Settled Quantity]=@settledQty
WHERE [LedgerType]=@docType AND [Document No_]=@docNo AND [Line No_]=@lineNo";

        /// <summary>
        /// No template column fills RowUpdated, so a freshly loaded row stays unsaved until the
        /// caller sets it. RowNew then chooses an insert for a line with no ledger entry and an
        /// update otherwise.
        /// </summary>
        public static void Save(CreditorMountingReportLine row)
        {
            if (!row.RowUpdated)
                return;

            if (row.RowNew)
                insert(row);
            else
                update(row);
        }

        private static void update(CreditorMountingReportLine row)
        {
            // The stored value is the settled quantity, not the open one: with Quantity 10 and
            // UnsettledQuantity 4 the ledger gets 6. If no row matches all three keys, nothing
            // changes.
            using (var conn=Connection.DB) 
                conn.Execute(_updateSql, new
            {
                docType = getDocType(row),
                docNo=row.DocumentNo,
                lineNo=row.LineNo,
                settledQty=row.Quantity-row.UnsettledQuantity
            });
            
        }

        private static void insert(CreditorMountingReportLine row)
        {
            using (var conn = Connection.DB) 
                conn.Execute(_insertSql, new
            {
                docType = getDocType(row),
                docNo=row.DocumentNo,
                lineNo=row.LineNo,
                qty=row.Quantity,
                settledQty=row.Quantity-row.UnsettledQuantity
            });
        }

        /// <summary>
        /// These values must equal the LedgerType literals in the template joins, 1 for purchase
        /// and 0 for sale. Any other subclass throws here, so it can't be saved.
        /// </summary>
        private static int getDocType(CreditorMountingReportLine row)
        {
            if (row is CreditorMountingReportPurchase)
                return 1;
            if (row is CreditorMountingReportSale)
                return 0;

            throw new ArgumentOutOfRangeException("row","Type unknown");
        }

        public string DocumentNo { get; set; }
        public int LineNo { get; set; }        
        public string ItemNo { get; set; }        
        public decimal Quantity { get; set; }               
        public decimal UnsettledQuantity { get; set; }        
        public bool RowNew { get; set; }
        public bool RowUpdated { get; set; }        
    }

    public class CreditorMountingReportPurchase : CreditorMountingReportLine
    {
        /// <summary>
        /// Returns only lines whose settled quantity is below the line quantity, so a line of 5
        /// with 5 settled drops out. A line with no ledger entry counts as 0 settled and comes back
        /// with RowNew set.
        /// </summary>
        public const string SqlTemplate = @"
select h.Nummer [DocumentNo], l.[Linjenr_] [LineNo]
, l.[Nummer] [ItemNo], l.[Leverandørs varenr_] [SupplierItemNo]
, cast(l.[Antal] as money) [Quantity]
, cast(l.[Antal] - isnull(c.[Settled Quantity],0) as money) [UnsettledQuantity]
, cast((case when c.[Settled Quantity] is null then 1 else 0 end) as bit) [RowNew]
from [EW$Købsfakturalinje] l
left outer join [EW$Misadex_ReportGenerator_Ledger] c
	on c.[LedgerType] = 1 --Purchase
	and c.[Document No_] = l.[Bilagsnummer] 
	and c.[Line No_] = l.[Linjenr_]
inner join [EW$Købsfakturahoved] h
	on h.[Nummer] = l.[Bilagsnummer]
where isnull(c.[Settled Quantity],0) < l.[Antal]
and ([[WHERE]])
order by h.[Bogføringsdato]
";

        public static List<CreditorMountingReportPurchase> Query(string sql)
        {
            using (var conn = Connection.DB)
                return conn.Query<CreditorMountingReportPurchase>(sql).AsList();
        }

        public string SupplierItemNo { get; set; }
    }

    public class CreditorMountingReportSale:CreditorMountingReportLine
    {
        /// <summary>
        /// Uses the purchase template's settlement logic, limited to type 2 lines with positive
        /// quantity and statistics group 4 that have a later line in the same invoice with
        /// statistics group 8 and at least the same quantity.
        /// </summary>
        public const string SqlTemplate = @"
select h.Nummer [DocumentNo], l.LinieNr [LineNo]
, h.[Afsendelsesdato] [ShipmentDate], h.Kundenr [CustomerNo]
, l.Nummer [ItemNo], cast(l.[Antal] as money) [Quantity], v.[Beskrivelse] [Description]
, cast(l.[Antal] - isnull(c.[Settled Quantity],0) as money) [UnsettledQuantity]
, cast((case when c.[Settled Quantity] is null then 1 else 0 end) as bit) [RowNew]
from [EW$Salgsfakturalinie] l
left outer join [EW$Misadex_ReportGenerator_Ledger] c
	on c.[LedgerType] = 0 --Sale
	and c.[Document No_] = l.[Bilagsnr] 
	and c.[Line No_] = l.[LinieNr]
inner join [EW$Salgsfakturahoved] h
	on h.[Nummer] = l.[Bilagsnr]
inner join [EW$Vare] v
	on v.[Nummer] = l.[Nummer]
inner join [EW$Debitor] d
	on d.[Nummer] = l.[Kundenr]
where isnull(c.[Settled Quantity],0) < l.[Antal]
and l.[Type] = 2
and l.[Antal] > 0
and ([[WHERE]])
and l.[Statistikgruppe] = 4
and exists(
	select null 
	from [EW$Salgsfakturalinie] ll 
	where ll.[Bilagsnr] = l.[Bilagsnr]
	and ll.[Statistikgruppe] = 8
	and ll.[LinieNr] > l.[LinieNr]
	and ll.[Antal] >= l.[Antal])
";

        /// <summary>
        /// Runs the given text exactly as it is, with no parameters, so any [[WHERE]] filter must
        /// already be in the string.
        /// </summary>
        public static List<CreditorMountingReportSale> Query(string sql)
        {
            using (var conn = Connection.DB)
                return conn.Query<CreditorMountingReportSale>(sql).AsList();
        }

        public DateTime ShipmentDate { get; set; }
        public string CustomerNo { get; set; }        
        public string Description { get; set; }        
    }
}
