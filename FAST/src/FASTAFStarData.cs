/*
 * Lets the user edit, per filter, the star magnitude range, target exposure, exposure tolerance
 * and HFD values used for autofocus star selection, and view or clear the list of blacklisted HIP
 * entries. The constructor fills the filter combo from the global filter mapping and builds grid
 * rows from FASTAutofocus.FilterMagData and FASTAutofocus.BlackListedHIPs. While editing, the cell
 * handlers keep the Filter ID column in step with the chosen filter name and force the tolerance
 * into 0..1. Commit saves the grid as XML and then has MainFormCompact reload both data sets,
 * whereas clearing the blacklist takes effect at once, without Commit.
 */
using System;
using System.Windows.Forms;
using static FAST.FASTGlobals;
using Tools = FASTTools.Tools;
using System.Xml.Linq;
using System.IO;

namespace FAST
{
    /// <summary>
    /// This is the AF Filter story. This stores all the definitions for the selection of AF stars to be used by FAST for each filter
    /// </summary>
    public partial class FASTAFStarData : Form
    {
        public FASTAFStarData()
        {
            InitializeComponent();

            this.dgvFilterData.MouseWheel += new System.Windows.Forms.MouseEventHandler(DgvFilterData_MouseWheel);
            this.dgvFilterData.CurrentCellDirtyStateChanged += new EventHandler(dgvFilterData_CurrentCellDirtyStateChanged);

            // Combo items must be filled before rows are added, because a DataGridView combo cell
            // whose value is not among its items raises a data error. Column 1 of the mapping
            // holds names and column 0 holds IDs, the same layout returnFilterID reads.
            foreach (DataGridViewRow _dgrFilter in DgvFilterMapping.Rows)
            {
                ((DataGridViewComboBoxColumn)this.dgvFilterData.Columns[1]).Items.Add(_dgrFilter.Cells[1].Value);
            }

            //create the grid rows, based on the current filter set, if it exists
            if (FASTAutofocus.FilterMagData.Count > 0)
            {
                foreach (FASTAutofocus.FilterMagDataClass _fmd in FASTAutofocus.FilterMagData)
                {
                    foreach (DataGridViewRow _dgrFilter in DgvFilterMapping.Rows)
                    {
                        // This overwrites FilterName on the shared FilterMagData entry itself, so
                        // a renamed filter shows its current name; with no matching ID the stored
                        // name is kept.
                        if (_dgrFilter.Cells[0].Value.ToString() == _fmd.FilterID) _fmd.FilterName = _dgrFilter.Cells[1].Value.ToString();
                    }
                    // Values follow the grid column order: ID, name, mag from, mag to, target
                    // exposure, tolerance, HFD.
                    this.dgvFilterData.Rows.Add(new object[] {_fmd.FilterID, _fmd.FilterName, _fmd.MagFrom.FASTToString(),
                        _fmd.MagTo.FASTToString(), _fmd.TargetExposure.FASTToString(), _fmd.TargetExposureTolerance.FASTToString(), 
                        _fmd.HFDForAFReRun.FASTToString() });
                }
            }

            // The ID is derived from the chosen name by the cell handlers, so direct typing into
            // it is blocked.
            this.dgvFilterData.Columns[0].ReadOnly = true;

            foreach (String _sHIP in FASTAutofocus.BlackListedHIPs)
            {
                this.dgvBlackListedHIP.Rows.Add(new object[] { _sHIP });
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams CP = base.CreateParams;
                // Style bits are OR-ed onto the base parameters so every other flag the form sets
                // is kept.
                CP.Style |= WS_MINIMIZEBOX;
                CP.ClassStyle |= CS_DBLCLKS;
                return CP;
            }
        }

        public bool Commit { get; private set; }

        public DataGridView ActionGrid
        {
            get { return dgvFilterData; }
        }

        private void PcbClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void PcbCommitAndClose_Click(object sender, EventArgs e)
        {
            // The file must be written before the reloads, so MainFormCompact reads the new data.
            // If the grid is empty, writeToFile returns without writing, but the reloads and Close
            // still run.
            writeToFile();

            MainFormCompact.LoadFilterData();
            MainFormCompact.LoadBlackListedHIP();

            Close();            
        }

        private void BtnAddLine_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                this.dgvFilterData.Rows.Add();
                DataGridViewRow _dgvr = this.dgvFilterData.Rows[dgvFilterData.Rows.Count - 1];
                // "0" is a placeholder. Setting cell 1 next raises CellValueChanged, which
                // replaces it with the mapped ID and, finding cell 5 null, sets the tolerance to
                // "0.5". An empty mapping makes Items[0] throw, and the row is then left with only
                // the placeholder ID.
                _dgvr.Cells[0].Value = "0";
                _dgvr.Cells[1].Value= ((DataGridViewComboBoxColumn)this.dgvFilterData.Columns[1]).Items[0];

                this.Cursor = Cursors.Default;
            }
            catch (Exception _e)
            {
                Tools.WriteTrace(_e, TraceFile, FASTTrace.WriteTraceFile);
            }
            this.Cursor = Cursors.Default;
        }

        private void BtnRemoveLine_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // MultiSelect is off, so this normally removes the one row holding the selected
                // cell.
                foreach (DataGridViewCell _dgvr in dgvFilterData.SelectedCells)
                {
                    dgvFilterData.Rows.RemoveAt(_dgvr.RowIndex);
                }
            }
            catch (Exception _e)
            {
                Tools.WriteTrace(_e, TraceFile, FASTTrace.WriteTraceFile);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// once a cell loses focus (validated), checks if the value made sense. If so, update the dependent cell
        /// </summary>
        private void DgvFilterData_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A name with no mapping entry returns -1 and leaves the ID unchanged.
                if (returnFilterID(dgvFilterData.Rows[e.RowIndex].Cells[1].Value.ToString()) > -1)
                {
                    dgvFilterData.Rows[e.RowIndex].Cells[0].Value = returnFilterID(dgvFilterData.Rows[e.RowIndex].Cells[1].Value.ToString());
                }
                try
                {
                    // Any tolerance that is empty, unparsable or outside 0..1 becomes "0.5"; for
                    // example "1.2" throws here and is reset, while "0.3" is kept.
                    Double _db = Convert.ToDouble(dgvFilterData.Rows[e.RowIndex].Cells[5].Value.ToString().FASTReplaceDecSep());
                    if (_db < 0 || _db>1) throw new Exception();
                }
                catch
                {
                    dgvFilterData.Rows[e.RowIndex].Cells[5].Value = "0.5";
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// once a cell value changes, checks if the value made sense. If so, update the dependent cell
        /// </summary>
        private void DgvFilterData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // The ID cell is set below; Mono raises this event again for an equal boxed value, which would recurse.
            if (e.ColumnIndex == 0) return;
            try
            {
                if (returnFilterID(dgvFilterData.Rows[e.RowIndex].Cells[1].Value.ToString()) > -1)
                {
                    dgvFilterData.Rows[e.RowIndex].Cells[0].Value = returnFilterID(dgvFilterData.Rows[e.RowIndex].Cells[1].Value.ToString());
                }
                try
                {
                    Double _db = Convert.ToDouble(dgvFilterData.Rows[e.RowIndex].Cells[5].Value.ToString().FASTReplaceDecSep());
                    if (_db < 0 || _db > 1) throw new Exception();
                }
                catch
                {
                    // This assignment raises CellValueChanged again for column 5; that pass finds
                    // 0.5 in range and stops.
                    dgvFilterData.Rows[e.RowIndex].Cells[5].Value = "0.5";
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Support for scrolling when the list is too long to fit in the grid
        /// </summary>
        private void DgvFilterData_MouseWheel(object sender, MouseEventArgs e)
        {
            if (dgvFilterData.Rows.Count == 0) return;

            // Only the sign of Delta counts, so each wheel event moves exactly one row: up
            // (positive) moves toward row 0. With 5 rows, first row 4 and Delta -120, 4+1=5 is not
            // below 5, so the index stays at 4; at row 0 with Delta 120 it stays at 0.
            if (dgvFilterData.FirstDisplayedScrollingRowIndex - Math.Sign(e.Delta) < 0)
            {
                //If the wheel was scrolled up, we are already at top, so select the top item
                dgvFilterData.FirstDisplayedScrollingRowIndex = 0;
            }
            else if (dgvFilterData.FirstDisplayedScrollingRowIndex - Math.Sign(e.Delta) >= dgvFilterData.Rows.Count)
            {
                //If the wheel was scrolled down, we are at the end, so select the last item
                dgvFilterData.FirstDisplayedScrollingRowIndex = dgvFilterData.Rows.Count - 1;
            }
            else dgvFilterData.FirstDisplayedScrollingRowIndex = dgvFilterData.FirstDisplayedScrollingRowIndex - Math.Sign(e.Delta);
        }

        /// <summary>
        /// Support for changing cells on the same click as ellipsis are clicked
        /// </summary>
        private void dgvFilterData_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgvFilterData.IsCurrentCellDirty)
            {
                // Committing at once makes a combo selection raise CellValueChanged straight away
                // instead of only when the cell loses focus.
                dgvFilterData.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void btnClearBacklist_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Deleting the blacklist?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The in-memory list is cleared first, so it stays empty even if clearing the grid
                // or deleting the file fails below.
                FASTAutofocus.BlackListedHIPs.Clear();

                try
                {
                    this.dgvBlackListedHIP.Rows.Clear();
                    // File.Delete does not throw when the file is already absent.
                    File.Delete(FASTAutofocus.BLACKLISTFILENAME);
                }
                catch (Exception _e)
                {
                    Tools.WriteTrace(_e, TraceFile, FASTTrace.WriteTraceFile);
                }

            }
        }


        //privates
        /// <summary>
        /// Get the ID from a filter description
        /// </summary>
        /// <param name="FilterDescription"></param>
        /// <returns></returns>
        private int returnFilterID(string FilterDescription)
        {
            try
            {
                // Linear scan, first match wins, so a duplicate name resolves to the earliest ID
                // in the mapping.
                foreach (DataGridViewRow _dgvFilter in FASTGlobals.DgvFilterMapping.Rows)
                {
                    if (_dgvFilter.Cells[1].Value.ToString() == FilterDescription)
                    {
                        return Convert.ToInt16(_dgvFilter.Cells[0].Value);
                    }
                }
                return -1;
            }
            catch (Exception)
            {
                // A null cell or a non-numeric ID lands here, and -1 is the same sentinel as no
                // match, which is why callers test for > -1.
                return -1;
            }
        }


        /// <summary>
        /// Writes the FILTER DATA file.
        /// </summary>
        private void writeToFile()
        {

            if (dgvFilterData.Rows.Count == 0)
            {
                // The existing file is left untouched in this case.
                MessageBox.Show("No filter data to be saved", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            XDocument _xdoc = new XDocument();
            foreach (XElement el in _xdoc.Elements()) el.Remove();

            XElement _x = new XElement("FILTERS");

            foreach (DataGridViewRow _dgvr in dgvFilterData.Rows)
            {
                // Elements are named by row position, giving FILTER_0, FILTER_1 and so on under
                // one FILTERS root.
                XElement _subx = new XElement(String.Format("FILTER_{0}", dgvFilterData.Rows.IndexOf(_dgvr).ToString()));
                {
                    // ID and name use plain ToString, while the numeric cells go through
                    // FASTToString.
                    _subx.Add(new XElement("FilterID", _dgvr.Cells[0].Value.ToString()));
                    _subx.Add(new XElement("FilterName", _dgvr.Cells[1].Value.ToString()));
                    _subx.Add(new XElement("MaxFrom", _dgvr.Cells[2].Value.FASTToString()));
                    _subx.Add(new XElement("MaxTo", _dgvr.Cells[3].Value.FASTToString()));
                    _subx.Add(new XElement("TargetExposure", _dgvr.Cells[4].Value.FASTToString()));
                    _subx.Add(new XElement("TargetExposureTolerance", _dgvr.Cells[5].Value.FASTToString()));
                    _subx.Add(new XElement("HFDForAFReRun", _dgvr.Cells[6].Value.FASTToString()));
                }
                _x.Add(_subx);

            }

            _xdoc.Add(_x);
            // Save replaces the whole file with the rows now in the grid, so removed rows
            // disappear from it.
            _xdoc.Save(FASTAutofocus.FILTERDATAFILENAME);
        }
    }
}
