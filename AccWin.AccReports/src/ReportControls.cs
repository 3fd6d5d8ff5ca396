/*
 * Provides three report controls: a read-only grid that marks rows with Insert and raises an event
 * on Enter, a label that shows a decimal through a format string, and a text box that holds a date
 * as Persian year/month/day text. Both grid key hooks send Enter and Insert to ProcessKeyDown, so
 * the keys act the same whichever hook sees them.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace AccWin.AccReports
{
    /// <summary>
    /// The reports' grid: Enter raises EnterPressed instead of moving down, and Insert marks the
    /// current row in SelectionColor (and moves to the next one).
    /// </summary>
    public class AccGrid : DataGridView
    {
        public event KeyEventHandler EnterPressed;
        /// <summary>
        /// IsMarked compares back colors with this value, so changing it after rows are marked
        /// makes those rows read as unmarked.
        /// </summary>
        public Color SelectionColor = Color.Yellow;

        public AccGrid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            RowHeadersWidth = 24;
        }

        /// <summary>
        /// Gives -1 when the grid has no current row.
        /// </summary>
        public int CurrentRowIndex => CurrentRow is null ? -1 : CurrentRow.Index;

        public void MoveLast()
        {
            // A visible column is needed because a hidden cell cannot be made current.
            if (Rows.Count > 0 && FirstVisibleColumn() >= 0)
                CurrentCell = Rows[Rows.Count - 1].Cells[FirstVisibleColumn()];
        }

        int FirstVisibleColumn()
        {
            foreach (DataGridViewColumn col in Columns)
                if (col.Visible)
                    return col.Index;
            return -1;
        }

        /// <summary>The rows marked with Insert.</summary>
        public bool IsMarked(DataGridViewRow Row) => Row.DefaultCellStyle.BackColor == SelectionColor;

        /// <summary>Enter and Insert from the grid or from a button (Moving: go on to the next row after marking).</summary>
        public void ProcessKeyDown(object sender, KeyEventArgs e, bool Moving)
        {
            if (e.KeyCode == Keys.Enter)
            {
                EnterPressed?.Invoke(this, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Insert && CurrentRow != null)
            {
                var Row = CurrentRow;
                // Insert toggles the mark: a marked row goes back to Color.Empty, and any other
                // row takes SelectionColor.
                Row.DefaultCellStyle.BackColor = IsMarked(Row) ? Color.Empty : SelectionColor;
                // On the last row the mark is set and the current cell stays where it is.
                if (Moving && Row.Index < Rows.Count - 1)
                    CurrentCell = Rows[Row.Index + 1].Cells[CurrentCell.ColumnIndex];
                e.Handled = true;
                // SelectionChanged is raised even when the row did not move, so listeners can
                // recount the marks.
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Catching Enter here keeps the grid from moving down a row, and both hooks pass
            // Moving as true.
            if (keyData == Keys.Enter || keyData == Keys.Insert)
            {
                ProcessKeyDown(this, new KeyEventArgs(keyData), true);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Insert)
            {
                ProcessKeyDown(this, e, true);
                return true;
            }
            return base.ProcessDataGridViewKey(e);
        }
    }

    /// <summary>A label that shows a number through its Format.</summary>
    public class NumberLabel : Label
    {
        public string Format = "#,##0";
        decimal _Value;

        public decimal Value
        {
            get => _Value;
            set
            {
                _Value = value;
                // Text is set only here, so a new Format shows only after Value is set again.
                Text = value.ToString(Format);
            }
        }
    }

    /// <summary>A date box that shows and takes dates as Persian yyyy/mm/dd.</summary>
    public class PersianDateBox : TextBox
    {
        static readonly PersianCalendar pc = new PersianCalendar();

        public PersianDateBox()
        {
            DateValue = DateTime.Today;
        }

        public DateTime DateValue
        {
            get
            {
                var Parts = Text.Split('/');
                // Text is parsed on each read as Persian year, month and day, so "1402/01/01"
                // gives 21 March 2023. Text without three numeric parts throws.
                return new DateTime(int.Parse(Parts[0]), int.Parse(Parts[1]), int.Parse(Parts[2]), pc);
            }
            set => Text = DorraTia.PersianDate.GeorgianToPersian(value, false, false, "/");
        }
    }
}
