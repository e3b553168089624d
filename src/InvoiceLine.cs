/*
 * Loads the lines of one sales invoice, keeping only lines whose type column equals 2, and maps
 * them onto this class through the column aliases.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Misadex.DataConn;

namespace Reports.Data
{
    public class InvoiceLine
    {
        const string sqlGetItemRowsForInvoice = @"select Bilagsnr InvoiceNo, Nummer ItemNo, Antal Qty, Nettobeløb LineAmount, TransaktionsArt TransactionType from ew$salgsfakturalinie l where l.bilagsnr = @invoiceNo and l.[type] = 2";

        public static List<InvoiceLine> GetItemRowsForInvoice(string invoiceNo)
        {
            using (var conn = Connection.DB)
            {
                // An unknown invoice number yields an empty list rather than an exception.
                return conn.Query<InvoiceLine>(sqlGetItemRowsForInvoice, new { invoiceNo = invoiceNo })
                    .ToList();
            }
        }

        public string InvoiceNo { get; set; }
        public string ItemNo { get; set; }
        public decimal Qty { get; set; }
        public decimal LineAmount { get; set; }
        public string TransactionType { get; set; }
    }
}
