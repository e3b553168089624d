/*
 * Checks the Reports.Data queries and the saving of creditor mounting report lines against a
 * SQLite file that Connection.DB opens through the registered factory. xUnit builds a new instance
 * for each test, so the constructor gives each test its own temporary folder and environment
 * settings, and Dispose removes them. Test parallelization is turned off because the two
 * environment variables are process-wide and each test points them at its own file.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Dapper;
using Microsoft.Data.Sqlite;
using Misadex.DataConn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reports.Data.Tests
{
    /// <summary>
    /// Each test runs on a fresh database file that the stand-in fills from stubs/nav.sql.
    /// </summary>
    public class ReportsDataTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp folder keeps each test's database apart from the others and
        /// from leftovers.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ReportsDataTests()
        {
            Directory.CreateDirectory(_folder);
            DbProviderFactories.RegisterFactory("SqlServerStandIn", Stubs.SqlServerStandInFactory.Instance);
            Environment.SetEnvironmentVariable("MISADEX_DB_PROVIDER", "SqlServerStandIn");
            // Connection.DB reads both variables on every call, so setting them here redirects
            // every query in the test; the database file is created and seeded on its first Open.
            Environment.SetEnvironmentVariable("MISADEX_DB", "Data Source=" + Path.Combine(_folder, "test.db"));
        }

        public void Dispose()
        {
            // Pooled SQLite connections keep the file open; clearing the pools first lets
            // Directory.Delete remove it.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        private static readonly DateTime January1 = new DateTime(2026, 1, 1), January20 = new DateTime(2026, 1, 20), January31 = new DateTime(2026, 1, 31);

        /// <summary>
        /// Replacing the [[WHERE]] placeholder with 1=1 makes the template's filter always true, so
        /// every report row comes back.
        /// </summary>
        private static List<CreditorMountingReportSale> Sales() =>
            CreditorMountingReportSale.Query(CreditorMountingReportSale.SqlTemplate.Replace("[[WHERE]]", "1=1"));

        private static List<CreditorMountingReportPurchase> Purchases() =>
            CreditorMountingReportPurchase.Query(CreditorMountingReportPurchase.SqlTemplate.Replace("[[WHERE]]", "1=1"));

        /// <summary>
        /// A line type that Save has no case for, used at the end of SettlingReportLines to check
        /// that Save rejects it.
        /// </summary>
        private class OtherLine : CreditorMountingReportLine { }

        [Fact]
        public void Debtors()
        {
            var debtor = Debtor.GetSingle("20000");
            Assert.Equal(("20000", "Beta VVS ApS", "FORHANDLER", "K-2002"), (debtor.DebtorNo, debtor.DebtorName, debtor.DebtorPriceGroup, debtor.AccountNo));
            // Unlike Item.GetSingle, an unknown debtor number throws InvalidOperationException
            // rather than returning null.
            Assert.Throws<InvalidOperationException>(() => Debtor.GetSingle("99999"));
            // Sorted before comparing, so the assertion doesn't depend on row order.
            Assert.Equal(new[] { "10000", "20000" }, Debtor.GetRowsForPriceGroup("FORHANDLER").Select(d => d.DebtorNo).OrderBy(n => n));
            Assert.Empty(Debtor.GetRowsForPriceGroup("UKENDT"));
        }

        [Fact]
        public void Invoices()
        {
            var head = InvoiceHead.GetSingle("F-1002");
            Assert.Equal(("20000", "Beta VVS ApS", January31), (head.CustomerNo, head.CustomerName, head.TransactionDate));
            Assert.Throws<InvalidOperationException>(() => InvoiceHead.GetSingle("F-9999"));
            Assert.Equal(new[] { "F-1001", "F-1002" },
                InvoiceHead.GetRowsWithForGroupInDaterange("FORHANDLER", January1, January31).Select(h => h.InvoiceNo).OrderBy(n => n));
            Assert.Equal(new[] { ("F-1001", "MONT", 2m, 5000m, "11"), ("F-1001", "VP-100", 2m, 24000m, "11") },
                InvoiceLine.GetItemRowsForInvoice("F-1001").Select(l => (l.InvoiceNo, l.ItemNo, l.Qty, l.LineAmount, l.TransactionType)).OrderBy(l => l.ItemNo));
            Assert.Empty(InvoiceLine.GetItemRowsForInvoice("F-9999"));
        }

        [Fact]
        public void CreditMemos()
        {
            var head = CreditmemoHead.GetSingle("K-5002");
            Assert.Equal(("10000", "Alfa Byg A/S", new DateTime(2026, 3, 1)), (head.CustomerNo, head.CustomerName, head.TransactionDate));
            Assert.Throws<InvalidOperationException>(() => CreditmemoHead.GetSingle("K-9999"));
            // A range whose start and end are the same day still returns that day's memo, so both
            // ends of the range are inclusive.
            Assert.Equal("K-5001", CreditmemoHead.GetRowsWithForGroupInDaterange("FORHANDLER", January20, January20).Single().CreditmemoNo);
            Assert.Equal(("K-5001", "VB-200", 0.5m, 1750m, "21"),
                CreditmemoLine.GetItemRowsForInvoice("K-5001").Select(l => (l.CreditmemoNo, l.ItemNo, l.Qty, l.LineAmount, l.TransactionType)).Single());
            Assert.Empty(CreditmemoLine.GetItemRowsForInvoice("K-9999"));
        }

        [Fact]
        public void Items()
        {
            var item = Item.GetSingle("MONT");
            Assert.Equal(("MONT", 8, "Service"), (item.ItemNo, item.StatisticsGroup, item.ItemType));
            // An unknown item number yields null rather than an exception.
            Assert.Null(Item.GetSingle("UKENDT"));
        }

        [Fact]
        public void MountingReport()
        {
            // The predicate is pasted into the template as raw SQL in place of [[WHERE]], so it
            // names columns through the template's alias d.
            var lines = MountingReportLine.Query(MountingReportLine.SqlTemplate.Replace("[[WHERE]]", "d.Debitorprisgruppe = 'FORHANDLER'"));
            Assert.Equal(new[] { ("F-1001", "MONT", 2m), ("F-1001", "VP-100", 2m), ("F-1002", "MONT", 1m), ("F-1002", "VB-200", 2.5m) },
                lines.Select(l => (l.DocumentNo, l.ItemNo, l.Quantity)).OrderBy(l => l.DocumentNo).ThenBy(l => l.ItemNo));
            var line = lines.Single(l => l.ItemNo == "VP-100");
            Assert.Equal((new DateTime(2026, 1, 2), "10000", "Varmepumpe"), (line.ShipmentDate, line.CustomerNo, line.Description));
        }

        [Fact]
        public void CreditorMountingReportSales()
        {
            var sale = Sales().Single();
            // A fresh sale row starts with its whole quantity unsettled and RowNew set.
            Assert.Equal(("F-1001", 10000, "VP-100", 2m, 2m, true), (sale.DocumentNo, sale.LineNo, sale.ItemNo, sale.Quantity, sale.UnsettledQuantity, sale.RowNew));
            Assert.Equal((new DateTime(2026, 1, 2), "10000", "Varmepumpe"), (sale.ShipmentDate, sale.CustomerNo, sale.Description));
        }

        [Fact]
        public void CreditorMountingReportPurchases()
        {
            Assert.Equal(new[] { ("KF-7001", 10000, "VP-100", "LEV-VP1", 2m, 2m, true), ("KF-7001", 20000, "VB-200", "LEV-VB2", 3m, 3m, true) },
                Purchases().Select(p => (p.DocumentNo, p.LineNo, p.ItemNo, p.SupplierItemNo, p.Quantity, p.UnsettledQuantity, p.RowNew)));
        }

        [Fact]
        public void SettlingReportLines()
        {
            // Adds a purchase invoice with the same document number, item and supplier item number
            // as the sale, so that Purchases() also returns an F-1001 row.
            using (var conn = Connection.DB)
                conn.Execute(@"insert into [EW$Købsfakturahoved] values (@no, @date);
insert into [EW$Købsfakturalinje] values (@no, @lineNo, @itemNo, @supplierItemNo, @qty)",
                    new { no = "F-1001", date = January20, lineNo = 10000, itemNo = "VP-100", supplierItemNo = "LEV-VP1", qty = 2 });

            var sale = Sales().Single();
            sale.UnsettledQuantity = 0.5m;
            // With RowUpdated left false, Save stores nothing the test can see, and the row still
            // reads back as new.
            CreditorMountingReportLine.Save(sale);
            Assert.True(Sales().Single().RowNew);

            sale.RowUpdated = true;
            // With RowUpdated set, Save persists the row, which then reads back with RowNew false
            // and an unsettled quantity of 0.5.
            CreditorMountingReportLine.Save(sale);
            sale = Sales().Single();
            Assert.Equal((false, 0.5m), (sale.RowNew, sale.UnsettledQuantity));

            var purchase = Purchases().Single(p => p.DocumentNo == "F-1001");
            Assert.Equal((true, 2m), (purchase.RowNew, purchase.UnsettledQuantity));
            purchase.UnsettledQuantity = 1;
            purchase.RowUpdated = true;
            CreditorMountingReportLine.Save(purchase);

            // Settling the sale to zero drops it from the sales query, while the purchase keeps
            // its own saved quantity of 1.
            sale.UnsettledQuantity = 0;
            sale.RowUpdated = true;
            CreditorMountingReportLine.Save(sale);
            Assert.Empty(Sales());
            Assert.Equal((false, 1m), Purchases().Where(p => p.DocumentNo == "F-1001").Select(p => (p.RowNew, p.UnsettledQuantity)).Single());

            // Save rejects a line of an unhandled type with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => CreditorMountingReportLine.Save(new OtherLine { RowNew = true, RowUpdated = true }));
        }
    }
}
