using System.Windows.Controls;
using System.Windows.Documents;

namespace Tester.PrintDocument
{
    /// <summary>
    /// Prints a report through the print dialog.
    /// </summary>
    public static class Reporting
    {
        /// <summary>
        /// Nothing is printed when the dialog is cancelled; the document is laid out in one column
        /// over the printable area.
        /// </summary>
        public static void PrintFlowDocument(FlowDocument doc)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                doc.PageHeight = dialog.PrintableAreaHeight;
                doc.PageWidth = dialog.PrintableAreaWidth;
                doc.ColumnWidth = dialog.PrintableAreaWidth;
                dialog.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, "EOBD Tester report");
            }
        }
    }
}
