// Stand-in for the Koogra Excel reader (Net.SourceForge.Koogra.Excel), which no registry serves.
// It reads a BIFF .xls through ExcelDataReader into memory. Rows and cells are zero-based; a missing
// or empty row or cell is null. A text cell's Value is a string, a number cell's a double.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace Net.SourceForge.Koogra.Excel
{
    public class Workbook
    {
        public WorksheetCollection Sheets { get; private set; }

        public Workbook(Stream stream)
        {
            var sheets = new List<Worksheet>();
            using (IExcelDataReader reader = ExcelReaderFactory.CreateBinaryReader(stream))
            {
                do
                {
                    var rows = new List<Row>();
                    while (reader.Read())
                    {
                        var cells = Enumerable.Range(0, reader.FieldCount)
                            .Select(i => reader.GetValue(i))
                            .Select(v => v == null || "".Equals(v) ? null : new Cell(v))
                            .ToList();
                        rows.Add(cells.Any(c => c != null) ? new Row(cells) : null);
                    }
                    sheets.Add(new Worksheet(reader.Name, rows));
                } while (reader.NextResult());
            }
            Sheets = new WorksheetCollection(sheets);
        }
    }

    public class WorksheetCollection
    {
        private readonly List<Worksheet> _sheets;

        internal WorksheetCollection(List<Worksheet> sheets)
        {
            _sheets = sheets;
        }

        public Worksheet GetByName(string name)
        {
            return _sheets.Find(s => s.Name == name);
        }
    }

    public class Worksheet
    {
        public string Name { get; private set; }
        public RowCollection Rows { get; private set; }

        internal Worksheet(string name, List<Row> rows)
        {
            Name = name;
            Rows = new RowCollection(rows);
        }
    }

    public class RowCollection
    {
        private readonly List<Row> _rows;

        internal RowCollection(List<Row> rows)
        {
            _rows = rows;
        }

        public Row this[uint index]
        {
            get { return index < _rows.Count ? _rows[(int)index] : null; }
        }
    }

    public class Row
    {
        public CellCollection Cells { get; private set; }

        internal Row(List<Cell> cells)
        {
            Cells = new CellCollection(cells);
        }
    }

    public class CellCollection
    {
        private readonly List<Cell> _cells;

        internal CellCollection(List<Cell> cells)
        {
            _cells = cells;
        }

        public Cell this[uint index]
        {
            get { return index < _cells.Count ? _cells[(int)index] : null; }
        }
    }

    public class Cell
    {
        public object Value { get; private set; }

        internal Cell(object value)
        {
            Value = value;
        }
    }
}
