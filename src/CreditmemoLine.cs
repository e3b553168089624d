/*
 * Loads the lines of one credit memo, keeping only lines whose type column equals 2, and maps them
 * onto this class through the column aliases.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Misadex.DataConn;

namespace Reports.Data
{
    public class CreditmemoLine
    {
        const string sqlGetItemRowsForInvoice = @"select Bilagsnr CreditmemoNo, Nummer ItemNo, Antal Qty, Nettobeløb LineAmount, TransaktionsArt TransactionType from ew$salgskreditnotalinje l where l.bilagsnr = @creditmemoNo and l.[type] = 2";

        public static List<CreditmemoLine> GetItemRowsForInvoice(string creditmemoNo)
        {
            using (var conn = Connection.DB)
            {
                // An unknown credit memo number gives an empty list, not an exception, unlike the
                // header lookup.
                return conn.Query<CreditmemoLine>(sqlGetItemRowsForInvoice, new { creditmemoNo = creditmemoNo })
                    .ToList();
            }
        }

        public string CreditmemoNo { get; set; }
        public string ItemNo { get; set; }
        public decimal Qty { get; set; }
        public decimal LineAmount { get; set; }
        public string TransactionType { get; set; }
    }
}
