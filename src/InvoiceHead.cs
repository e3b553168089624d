/*
 * Reads sales invoice headers, either one by number or all those posted within a date range for
 * customers in one debtor price group. Dapper maps each row onto this class by matching column
 * aliases to property names.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Misadex.DataConn;

namespace Reports.Data
{
    public class InvoiceHead
    {
        /// <summary>
        /// The join to the debtor table filters invoices by the customer's price group. Both date
        /// bounds are inclusive.
        /// </summary>
        const string sqlGroupInDaterange = @"select h.Nummer InvoiceNo, Kundenr CustomerNo, Kundenavn CustomerName, BogføringsDato TransactionDate
from ew$salgsfakturahoved h
inner join ew$debitor d on d.nummer = h.kundenr
where d.Debitorprisgruppe = @debtorPriceGroup
and h.bogføringsdato >= @from
and h.bogføringsdato <= @to";

        const string sqlSingle = @"select h.Nummer InvoiceNo, Kundenr CustomerNo, Kundenavn CustomerName, BogføringsDato TransactionDate
from ew$salgsfakturahoved h
where h.Nummer = @invoiceNo";

        public static InvoiceHead GetSingle(string no)
        {
            using (var conn = Connection.DB)
            {
                // Single throws if the number matches no invoice or more than one.
                return conn.Query<InvoiceHead>(sqlSingle,
                    new { invoiceNo = no })
                    .Single();
            }
        }

        public static List<InvoiceHead> GetRowsWithForGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
        {
            using (var conn = Connection.DB)
            {
                conn.Open();
                // No matching invoices gives an empty list.
                return conn.Query<InvoiceHead>(sqlGroupInDaterange, 
                    new { debtorPriceGroup = debtorPriceGroup, from = from, to = to })
                    .ToList();
            }
        }

        public string InvoiceNo { get; set; }
        public string CustomerNo { get; set; }
        public string CustomerName { get; set; }
        public DateTime TransactionDate { get; set; }
    }
}
