// Stand-in for the text boxes of the outside WinForms control library wyDay.Controls
// (PromptedTextBox, FilenameTextBox, NumericFilterTextBox). Each derives directly from TextBox:
// undo tells text boxes apart by their base type (Project.ExecUndoRedo).
using System.Globalization;
using System.Windows.Forms;

namespace wyDay.Controls
{
    public class PromptedTextBox : TextBox
    {
    }

    public class FilenameTextBox : TextBox
    {
    }

    /// <summary>The range of numbers a NumericFilterTextBox accepts.</summary>
    public enum IntType { IntOnly, Int64Only }

    /// <summary>
    /// A text box that, while EnableFiltering is set, takes only digits and a leading '-' (plus
    /// control keys) and only text that stays a number of the Int64Numbers range.
    /// </summary>
    public class NumericFilterTextBox : TextBox
    {
        public bool EnableFiltering { get; set; }

        public IntType Int64Numbers { get; set; }

        /// <summary>The value as an Int32; empty or invalid text gives 0.</summary>
        public int GetInt32()
        {
            return int.TryParse(Text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        /// <summary>The value as an Int64; empty or invalid text gives 0.</summary>
        public long GetInt64()
        {
            return long.TryParse(Text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long value) ? value : 0;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (EnableFiltering && !char.IsControl(e.KeyChar))
            {
                // the text as it would be after this key
                string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.KeyChar.ToString());

                bool inRange = Int64Numbers == IntType.IntOnly
                    ? int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _)
                    : long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _);

                e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == '-') || !(inRange || text == "-");
            }

            base.OnKeyPress(e);
        }
    }
}
