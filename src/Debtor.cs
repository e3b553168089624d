/*
 * Reads debtors, either one by number or all in a price group, mapping the aliased columns onto
 * this class's properties.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Misadex.DataConn;

namespace Reports.Data
{
    public class Debtor
    {
        /// <summary>
        /// Both queries select the same four aliased columns, so either one fills every property.
        /// </summary>
        const string sqlGroup = @"select Nummer DebtorNo, Navn DebtorName, DebitorPrisGruppe DebtorPriceGroup, [VoresKontonr] AccountNo from ew$debitor where debitorprisgruppe = @DebtorPriceGroup";
        const string sqlSingle = @"select Nummer DebtorNo, Navn DebtorName, DebitorPrisGruppe DebtorPriceGroup, [VoresKontonr] AccountNo from ew$debitor where nummer = @debtorNo";
                
        public static Debtor GetSingle(string debtorNo)
        {
            using (var conn = Connection.DB)
            {
                // Single throws when the number matches no debtor or several, so an unknown number
                // surfaces as an exception.
                return conn.Query<Debtor>(sqlSingle, 
                    new { debtorNo = debtorNo })
                    .Single();
            }            
        }
        
        public static List<Debtor> GetRowsForPriceGroup(string debtorPriceGroup)
        {
            using (var conn = Connection.DB)
            {
                conn.Open();
                // An unmatched price group yields an empty list.
                return conn.Query<Debtor>(sqlGroup, 
                    new { debtorPriceGroup = debtorPriceGroup })
                    .ToList();
            }
        }

        public string DebtorNo { get; set; }
        public string DebtorName { get; set; }
        public string DebtorPriceGroup { get; set; }
        public string AccountNo { get; set; }

    }
}
