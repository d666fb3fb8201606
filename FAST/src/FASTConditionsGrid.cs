using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FASTTools;
using static FAST.FASTGlobals;

namespace FAST
{
    public partial class FASTConditionsGrid : Form
    {

        public bool Commit { get; } = false;
        private int _selectedRow = 0;


        public FASTConditionsGrid()
        {
            InitializeComponent();
            // Mono creates the form's BindingContext on first use, the first combo edit, and its grid then rebinds, committing that edit with the combo's first item.
            BindingContext = new BindingContext();


            // Populate the combobox

            ((DataGridViewComboBoxColumn)dgvConditions.Columns[0]).DataSource = Enum.GetNames(typeof(ConditionType));
            ((DataGridViewComboBoxColumn)dgvConditions.Columns[1]).DataSource = Enum.GetNames(typeof(OperatorType));
            ((DataGridViewComboBoxColumn)dgvConditions.Columns[3]).DataSource = Enum.GetNames(typeof(ActionType));

            // This is needed for the ComboboxCell feature of the grid
            dgvConditions.CurrentCellDirtyStateChanged += dgvConditions_CurrentCellDirtyStateChanged;

            // Populate the table

            foreach (FASTSession.ConditionClass DC in FASTSession.Conditions)
            {
                dgvConditions.Rows.Add();
                DataGridViewRow dvr = dgvConditions.Rows[dgvConditions.Rows.Count - 1];

                // This is necessary to preserve the stored values
                ((DataGridViewComboBoxCell)dvr.Cells[0]).Value = DC.Condition.ToString();
                ((DataGridViewComboBoxCell)dvr.Cells[1]).Value = DC.Operator.ToString();
                ((DataGridViewComboBoxCell)dvr.Cells[3]).Value = DC.Action.ToString();

               

                DataGridViewCell dvra3 = dvr.Cells[2];
                // Doubles are shown through FASTToString; other values, such as the date of a TIME
                // rule, go into the cell unchanged.
                dvra3.Value = DC.Value.GetType() == typeof(double) ? ((double)DC.Value).FASTToString() : DC.Value;

                // A stored zero is shown as empty. Commit maps empty back to 0, so the two cannot
                // be told apart.
                dvr.Cells[4].Value = DC.AdditionalValue == 0 ? "" : DC.AdditionalValue.FASTToString();

            }

            // Applies number formatting and the IDLE lock after all stored rows are in the grid.
            updateCellBehaviour();

            // The next time the gridview is painted all backcolors will be applied !

            dgvConditions.Invalidate();// Force painting;;

        }


        private void updateCellBehaviour()
        {
            // Update cell behavious
            foreach (DataGridViewRow dgvr in dgvConditions.Rows)
            {
                foreach (DataGridViewCell CellDGVR in dgvr.Cells)
                {
                    // Value and Add. Value are parsed as numbers except on TIME rows, whose Value
                    // cell holds a date from the calendar cell.
                    if ((CellDGVR.ColumnIndex == 2 || CellDGVR.ColumnIndex == 4)
                        && dgvr.Cells[0].Value.ToString() != ConditionType.TIME.ToString()) //Here we don't do nothing (we don't have to do any conversion becaaue it has been already done by the calendrier object
                    {
                        // Empty cells are left as they are and get no error colour.
                        if (CellDGVR.Value == null) continue;
                        if (CellDGVR.Value.ToString() == "") continue;

                        try
                        {
                            if (CellDGVR.ColumnIndex == 2 && dgvr.Cells[0].Value.ToString() == ConditionType.INTERVAL_BETWEEN_FOCUS.ToString())
                            {
                                // Either decimal separator is accepted. INTERVAL_BETWEEN_FOCUS
                                // keeps only the integer part: "12.7" becomes 12 and "-3.9"
                                // becomes -3.
                                int intVal = (int)Convert.ToDouble(CellDGVR.Value.ToString().Replace(NotDecSep, DecSep));
                                // Mono raises CellValueChanged again for an equal boxed value, which would recurse.
                                if (!intVal.Equals(CellDGVR.Value)) CellDGVR.Value = intVal;
                                CellDGVR.Style.BackColor = CellBackColor;
                            }
                            else
                            {
                                // The parsed number only validates the text; a parse failure goes
                                // to the catch.
                                double val = Convert.ToDouble(CellDGVR.Value.ToString().Replace(NotDecSep, DecSep));
                                CellDGVR.Value = CellDGVR.Value.FASTToString();
                                CellDGVR.Style.BackColor = CellBackColor;
                            }

                        }
                        catch
                        {
                            // Text that does not parse is cleared and coloured as an error.
                            CellDGVR.Style.BackColor = CellErrorBackColor;
                            CellDGVR.Value = "";
                        }

                    }

                    // Add. Value is editable only when the action is IDLE.
                    if (CellDGVR.ColumnIndex == 3 && CellDGVR.Value != null) //change the read only attribute of aditional value if action is IDLE
                    {
                        if (CellDGVR.Value.ToString() == ActionType.IDLE.ToString())
                        {                          
                            dgvr.Cells[4].ReadOnly = false;
                            dgvr.Cells[4].Style.BackColor = DataGridViewActiveCell;
                        }
                            
                        else
                        {
                            dgvr.Cells[4].ReadOnly = true;
                            // This background colour also marks the cell for the hatch drawn in
                            // CellPainting, so the two must stay the same value.
                            dgvr.Cells[4].Style.BackColor = DataGridViewInactiveCell;
                        }
   
                    }
                }
            }
        }



        private void PcbClose_Click(object sender, EventArgs e)
        {
           
            Close();
        }


        private void PcbCommitAndClose_Click(object sender, EventArgs e)
        {
            // Mono's grid raises no CurrentCellDirtyStateChanged, so an entry still in edit is committed here, as that handler commits it on .NET.
            if (dgvConditions.IsCurrentCellInEditMode) dgvConditions.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // The session list is rebuilt before the uniqueness checks, so a refused commit still
            // leaves it holding the grid rows; only the window stays open.
            FASTSession.Conditions.Clear();
            // The two branches together keep any row whose Value cell is not empty, whatever its
            // action. Rows with an empty Value, including rows cleared by the parse check, are
            // dropped without a message.
            foreach (DataGridViewRow r in dgvConditions.Rows.OfType<DataGridViewRow>().Where(rr => !(rr.Cells[2].Value is null) && rr.Cells[2].Value.ToString() != "" && !(rr.Cells[2].Value is null) && rr.Cells[2].Value.ToString() != "" && rr.Cells[3].Value.ToString() != ActionType.IDLE.ToString() || rr.Cells[2].Value != null && rr.Cells[2].Value.ToString() != "" && rr.Cells[3].Value.ToString() == ActionType.IDLE.ToString()))
            {
                FASTSession.ConditionClass DG = new FASTSession.ConditionClass();

                // The combo cells hold enum names from Enum.GetNames, so Enum.Parse reads them
                // back.
                DG.Condition = (ConditionType)Enum.Parse(typeof(ConditionType), r.Cells[0].Value.ToString());
                DG.Operator = (OperatorType)Enum.Parse(typeof(OperatorType), r.Cells[1].Value.ToString());
                DG.Action = (ActionType)Enum.Parse(typeof(ActionType), r.Cells[3].Value.ToString());

                // TIME rules store a DateTime; every other condition stores a double.
                if (DG.Condition == ConditionType.TIME)
                    DG.Value = Convert.ToDateTime(r.Cells[2].Value);
                else
                    DG.Value = Convert.ToDouble(r.Cells[2].Value.ToString().Replace(NotDecSep, DecSep));

                // An empty Add. Value is stored as 0.
                DG.AdditionalValue = (r.Cells[4].Value is null || r.Cells[4].Value.ToString() == "") ? 0 : Convert.ToDouble(r.Cells[4].Value.ToString().Replace(NotDecSep, DecSep));

                FASTSession.Conditions.Add(DG);


            }

            // Check for unique conditions
            var GroupByConditionsLists =
                FASTSession.Conditions
                .Where(c => c.Action !=ActionType.IDLE)
                .GroupBy(c1 => c1.Condition)
                ;

            // Among non-IDLE rows each condition type may appear once. Two DELTA_TEMP rows with
            // FOCUS are refused, while an IDLE row may share a type with another row.
            foreach (var c in GroupByConditionsLists)
                if (c.Count() > 1)
                {
                    MessageBox.Show("Condition type is not unique. Fix it in the grid", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Error); return;

                }

            // Check for unique actions
            var GroupByActionsLists =
                FASTSession.Conditions
                .Where(c => c.Action == ActionType.IDLE)
                .GroupBy(c1 => c1.Action)
                ;

            // All IDLE rows fall into one group, so this allows at most one IDLE row.
            foreach (var c in GroupByActionsLists)
                if (c.Count() > 1)
                {
                    MessageBox.Show("Action type IDLE is not unique. Fix it in the grid", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Error); return;

                }

            FASTGlobals.MainFormCompact.WriteLog("> Conditions correctly set and active", false, false);
            Close();


        }

        private void BtnAddLine_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            Cursor = Cursors.Default;

            // A new row gets DELTA_TEMP, EQ and FOCUS but no Value, so it is not saved until a
            // value is entered.
            dgvConditions.Rows.Add();
            DataGridViewRow dvr = dgvConditions.Rows[dgvConditions.Rows.Count - 1];

            // This is necessary to preserve the stored values of the combobox
            ((DataGridViewComboBoxCell)dvr.Cells[0]).Value = ConditionType.DELTA_TEMP.ToString();
            ((DataGridViewComboBoxCell)dvr.Cells[1]).Value = OperatorType.EQ.ToString();
            ((DataGridViewComboBoxCell)dvr.Cells[3]).Value = ActionType.FOCUS.ToString();

            updateCellBehaviour();

            dgvConditions.Invalidate();// Force painting;

        }

        private void BtnRemoveLine_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // MultiSelect is off, so this removes at most one row; errors go to the trace
                // file, not to the user.
                foreach (DataGridViewCell dgvrc in dgvConditions.SelectedCells)
                    dgvConditions.Rows.RemoveAt(dgvrc.RowIndex);

                updateCellBehaviour();
                dgvConditions.Invalidate();
            }
            catch (Exception e1)
            {
                FASTTools.Tools.WriteTrace(e1, TraceFile, FASTTrace.WriteTraceFile);

            }

            Cursor = Cursors.Default;


        }

        private void dgvconditions_MouseWheel(object sender, MouseEventArgs e)
        {
            // Normalize the scroll value if the user scrolls further than the beginning or the end of the grid
            if (dgvConditions.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta) < 0)
            {
                dgvConditions.FirstDisplayedScrollingRowIndex = 0;
            }
            else if (dgvConditions.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta) >= dgvConditions.Rows.Count)
            {
                dgvConditions.FirstDisplayedScrollingRowIndex = dgvConditions.Rows.Count - 1;

            }
            else
                dgvConditions.FirstDisplayedScrollingRowIndex = dgvConditions.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta);
        }

        /// <summary>
        /// Commits a combo choice at once so CellValueChanged fires on selection rather than when
        /// the cell is left; picking IDLE then unlocks Add. Value immediately.
        /// </summary>
        private void dgvConditions_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgvConditions.IsCurrentCellDirty)
            {
                dgvConditions.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void PcbMoveSelectedUp_Click(object sender, EventArgs e)
        {
            if (dgvConditions.SelectedCells.Count == 0) return;
            // Move up the row where the selected Cell belongs
            int rowIndex = dgvConditions.SelectedCells[0].RowIndex;
            int colIndex = dgvConditions.SelectedCells[0].ColumnIndex;

            // The first row cannot move up.
            if (rowIndex == 0) return;

            // We need to save the row, remove it from the grid and re-insert it 
            DataGridViewRow dgvRowToMove = dgvConditions.Rows[rowIndex];
            DataGridViewRow dgvRowElevated = dgvConditions.Rows[rowIndex - 1];

            // Both rows are taken out and put back swapped: moving row 3 up puts it at 2 and the
            // old row 2 at 3.
            dgvConditions.Rows.Remove(dgvRowToMove);
            dgvConditions.Rows.Remove(dgvRowElevated);

            dgvConditions.Rows.Insert(rowIndex - 1, dgvRowToMove);
            dgvConditions.Rows.Insert(rowIndex, dgvRowElevated);

            foreach (DataGridViewRow dgvr in dgvConditions.Rows) dgvr.Selected = false;

            dgvRowToMove.Cells[colIndex].Selected = true;

        }

        private void PcbMoveSelectedDown_Click(object sender, EventArgs e)
        {
            if (dgvConditions.SelectedCells.Count == 0) return;
            // Move down the row where the selected Cell belongs
            int rowIndex = dgvConditions.SelectedCells[0].RowIndex;
            int colIndex = dgvConditions.SelectedCells[0].ColumnIndex;

            // The last row cannot move down.
            if (rowIndex == dgvConditions.Rows.Count - 1) return;

            // We need to save the row, remove it from the grid and re-insert it 
            DataGridViewRow dgvRowToMove = dgvConditions.Rows[rowIndex];
            DataGridViewRow dgvRowDescended = dgvConditions.Rows[rowIndex + 1];

            // Moving row 3 down puts the old row 4 at 3 and the moved row at 4.
            dgvConditions.Rows.Remove(dgvRowToMove);
            dgvConditions.Rows.Remove(dgvRowDescended);

            dgvConditions.Rows.Insert(rowIndex, dgvRowDescended);
            dgvConditions.Rows.Insert(rowIndex + 1, dgvRowToMove);

            foreach (DataGridViewRow dgvr in dgvConditions.Rows) dgvr.Selected = false;

            dgvRowToMove.Cells[colIndex].Selected = true;
        }

        private void btnClearTable_Click(object sender, EventArgs e)
        {
            dgvConditions.Rows.Clear();
            dgvConditions.Invalidate();
        }

        private void dgvConditions_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)  // Changed the condition: value field format may change accordingly
            {

                // The replacement cell starts without a value, so the entry in the Value column is
                // lost whenever the cell type is changed.
                if (dgvConditions.Rows[e.RowIndex].Cells[0].Value.ToString() == ConditionType.TIME.ToString())
                {
                    //Change cell type to Calendar
                    if (!(dgvConditions.Rows[e.RowIndex].Cells[2] is FASTCustomControls.CalendarCell))
                        dgvConditions.Rows[e.RowIndex].Cells[2] = new FASTCustomControls.CalendarCell();
                }
                else
                {
                    //Change cell type to textbox
                    if (dgvConditions.Rows[e.RowIndex].Cells[2].GetType() != typeof(DataGridViewTextBoxCell))
                        dgvConditions.Rows[e.RowIndex].Cells[2] = new DataGridViewTextBoxCell();
                }
                // Mono's Cells indexer inserts instead of replacing, which leaves the old Value cell at 3.
                if (dgvConditions.Rows[e.RowIndex].Cells.Count > dgvConditions.Columns.Count) dgvConditions.Rows[e.RowIndex].Cells.RemoveAt(3);
            }
            updateCellBehaviour();
        }

        private void dgvConditions_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            Rectangle area = e.CellBounds;

            // Do ordinary painting, adding background colors etc ...
            e.PaintBackground(area, true);  // If you want cell selection highlighting passed to this method, false if you want to paint over it later

            // Painta hatch background on top of the existing decorations
            Color hatchColorBack = Color.FromArgb(64, Color.GreenYellow);
            Color hatchColorFore = Color.FromArgb(64, e.State == DataGridViewElementStates.Selected ? Color.HotPink : Color.RosyBrown);

            // Header cells have a negative row index and get no hatch.
            if (!(e.RowIndex < 0))
            {
                DataGridView senderGrid = (DataGridView)sender;
                // Only cells marked with the inactive colour, the locked Add. Value cells, are
                // hatched.
                if (senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor == DataGridViewInactiveCell)
                {

                    using (System.Drawing.Drawing2D.HatchBrush hatchBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, hatchColorBack, hatchColorFore))
                    {
                        e.Graphics.FillRectangle(hatchBrush, area);
                        e.Handled = true;      //if you want to hide all the decorations of the cell


                    }
                }
            }


            e.PaintContent(area);

        }

        private void dgvConditions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            updateCellBehaviour();
        }
    }
}
