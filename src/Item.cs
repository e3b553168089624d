/*
 * Looks items up in a static dictionary that the first GetSingle call fills from the whole item
 * table. Numbers not in the dictionary return null.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Misadex.DataConn;

namespace Reports.Data
{
    public class Item
    {
        private const string sqlCache = @"select Nummer ItemNo, Statistikgruppe StatisticsGroup, Varetype ItemType
from ew$vare v";

        /// <summary>
        /// The cache loads once per process and is never refreshed here, so items added later stay
        /// invisible. ToDictionary throws if two rows share an item number.
        /// </summary>
        private static Dictionary<string, Item> _cache = null;

        public static Item GetSingle(string no)
        {
            if (_cache == null)
            {
                using (var conn = Connection.DB)
                {
                    _cache = conn.Query<Item>(sqlCache).ToDictionary(p => p.ItemNo, p => p);
                }
            }
            // A null number makes ContainsKey throw.
            if (!_cache.ContainsKey(no))
                return null;
            return _cache[no];
        }

        public string ItemNo { get; set; }
        public int StatisticsGroup { get; set; }
        public string ItemType { get; set; }
    }
}
