/*
 * Looks up the invoices and then the credit memos of one debtor price group dated within a range.
 * It prints each document head, followed by the item lines fetched by that head's number.
 */
using System;
using System.Data.Common;
using System.Globalization;
using Reports.Data;

namespace Example
{
    /// <summary>
    /// Prints each invoice and credit memo of a debtor price group in a date range, with its item
    /// lines: Example &lt;debtor price group&gt; &lt;from&gt; &lt;to&gt;.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Registers the SQLite-backed factory under the invariant name that Connection.DB
            // resolves when MISADEX_DB_PROVIDER names it; with that variable unset, Connection.DB
            // uses SQL Server and this registration goes unused.
            DbProviderFactories.RegisterFactory("SqlServerStandIn", Stubs.SqlServerStandInFactory.Instance);
            // Dates are parsed with the invariant culture, so a yyyy-MM-dd value reads the same on
            // every machine; fewer than three arguments throw IndexOutOfRangeException.
            var from = DateTime.Parse(args[1], CultureInfo.InvariantCulture);
            var to = DateTime.Parse(args[2], CultureInfo.InvariantCulture);

            foreach (var head in InvoiceHead.GetRowsWithForGroupInDaterange(args[0], from, to))
            {
                Console.WriteLine($"Invoice {head.InvoiceNo} {head.TransactionDate:yyyy-MM-dd} {head.CustomerNo} {head.CustomerName}");
                foreach (var line in InvoiceLine.GetItemRowsForInvoice(head.InvoiceNo))
                    Console.WriteLine($"  {line.ItemNo} qty {line.Qty} amount {line.LineAmount} transaction type {line.TransactionType}");
            }
            foreach (var head in CreditmemoHead.GetRowsWithForGroupInDaterange(args[0], from, to))
            {
                Console.WriteLine($"Credit memo {head.CreditmemoNo} {head.TransactionDate:yyyy-MM-dd} {head.CustomerNo} {head.CustomerName}");
                // Credit memo lines are fetched by the memo number, through a method whose name
                // mentions invoices.
                foreach (var line in CreditmemoLine.GetItemRowsForInvoice(head.CreditmemoNo))
                    Console.WriteLine($"  {line.ItemNo} qty {line.Qty} amount {line.LineAmount} transaction type {line.TransactionType}");
            }
        }
    }
}
