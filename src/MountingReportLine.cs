/*
 * Lists every line of each sales invoice that has at least one line in statistics group 8,
 * filtered at [[WHERE]] and sorted by document number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Misadex.DataConn;

namespace Reports.Data
{
    public class MountingReportLine
    {        
        /// <summary>
        /// The v and d joins add no columns, but as inner joins they drop lines with no matching
        /// item or debtor.
        /// </summary>
        public const string SqlTemplate = @"
;with cteMountInvoices as (
	select distinct bilagsnr nummer 
	from EW$Salgsfakturalinie l
	where l.Statistikgruppe = 8
)
select l.Bilagsnr DocumentNo, l.Afsendelsesdato ShipmentDate
, l.Kundenr CustomerNo, l.Nummer ItemNo
, l.Beskrivelse Description, cast(l.Antal as money) Quantity
from EW$Salgsfakturalinie l
inner join EW$Vare v
	on v.nummer = l.Nummer
inner join EW$Debitor d
	on d.Nummer = l.Kundenr
where exists(select null from cteMountInvoices m where m.nummer = l.bilagsnr)
AND ([[WHERE]])
order by l.Bilagsnr
";

        /// <summary>
        /// Runs the given text exactly as it is, with no parameters, and maps columns by alias.
        /// </summary>
        public static List<MountingReportLine> Query(string sql)
        {
            using (var conn = Connection.DB)
                return conn.Query<MountingReportLine>(sql).AsList();
        }

        public string DocumentNo { get; set; }
        public DateTime ShipmentDate { get; set; }
        public string CustomerNo { get; set; }
        public string ItemNo { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }

    }
}
