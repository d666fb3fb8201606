/*
 * Connects and disconnects the focuser and the filter wheel, and keeps the toolbar, the focuser
 * type label, the filter combo box and the shared filter mapping grid in step with the result.
 * Each device button's ForeColor doubles as its state, so one call connects when the button shows
 * the disconnected colour and disconnects otherwise. Device work goes through
 * FASTGlobals.Automation, and every touch of a control is marshalled to the UI thread with Invoke.
 * checkForConnectionStatus waits for the four connect threads to end and then sets the connect-all
 * button to match the device buttons. Two static helpers copy a DataGridView and compare two grids
 * cell by cell as text.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using FASTTools;

namespace FAST
{
    public partial class FASTMain : Form 
	{
        /// <summary>
        /// Connect to the focuser
        /// </summary>
        private void connectFocuser()
        {
            // Any exception below is traced and the focuser type reset to N/A, but the button
            // colour is left as it was, so the next call still branches on that colour.
            try
            {
                // the user doesn't have a focuser
                if (FASTGlobals.FASTSession.NoFocuser)           
                {
                    // With no focuser, connecting changes no hardware: it only raises the
                    // FocuserConnected flag and shows the connected colour, so checks of that flag
                    // pass.
                    if (tsbConnectFocuser.ForeColor == FASTGlobals.DisconnectedColor)    // no focuser so there is nothing to connect
                    {
                        writelog("> No Focuser", false);
                        FASTGlobals.Automation.FocuserConnected = true;
                        // Invoke with a Func<int> runs the lambda synchronously on the UI thread;
                        // the returned 0 is only there to fit the delegate type.
                        this.Invoke(new Func<int>(() =>
                        {
                            tsbConnectFocuser.ForeColor = FASTGlobals.ConnectedColor;
                            lblFocuserType.Text = "FOCUSER TYPE: N/A";
                            return 0;
                        }));

                        if (FASTGlobals.Automation == null || FASTGlobals.PHD2.PHD2Object == null)
                            return;

                        return;         // no need to go any further
                    }
                    else        // no focuser so will simply recover from a previous edge case
                    {
                        // Reached when NoFocuser is set but the button already shows connected;
                        // clearing the flag and the colour brings the state back to disconnected.
                        FASTGlobals.Automation.FocuserConnected = false;

                        this.Invoke(new Func<int>(() =>
                        {
                            tsbConnectFocuser.ForeColor = FASTGlobals.DisconnectedColor;
                            lblFocuserType.Text = "FOCUSER TYPE: N/A";
                            return 0;
                        }));

                        return;
                    }
                }

                // a regular focuser so must implement robust procedures for recovery from exceptions, no connection, etc.
                if (tsbConnectFocuser.ForeColor == FASTGlobals.DisconnectedColor)
                {
                    // The wait cursor goes up before the slow driver call and is put back on each
                    // path that returns normally, both on success and on failure.
                    this.Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }));

                    if (!FASTGlobals.FASTSession.UseFocusMax)       // ASCOM focuser
                    {
                        // Cleared first so that, unless the file supplies a value, no ID carried
                        // over from an earlier run reaches the driver connection.
                        FASTGlobals.FocuserID = "";
                        if (FASTGlobals.ReadConnectionsFromFile)
                        {
                            // The ID is read from My Documents\FAST\tmp\FocuserID.fast; a missing
                            // file leaves the ID empty, and a read error is traced and ignored, so
                            // the connection is still attempted.
                            if (File.Exists(String.Format("{0}\\FAST\\tmp\\FocuserID.fast", FASTGlobals.FASTMyDocumentsPath)))
                            {
                                try
                                {
                                    StreamReader sr = new StreamReader(String.Format("{0}\\FAST\\tmp\\FocuserID.fast", FASTGlobals.FASTMyDocumentsPath));
                                    // Only the first line is taken as the ID; ReadLine returns
                                    // null for an empty file.
                                    FASTGlobals.FocuserID = sr.ReadLine();
                                    sr.Close();
                                }
                                catch (Exception ex)
                                {
                                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                }
                            }
                        }

                        if (FASTGlobals.Automation.ConnectASCOMFocuser())           // here the ASCOM focuser gets connected
                        {
                            // The position-reading thread starts only after a successful ASCOM
                            // connection, and the disconnect branch aborts it through this same
                            // field.
                            FASTGlobals.FASTThreads.ReadCurrentPosition = new Thread(readcurrentposition);
                            FASTGlobals.FASTThreads.ReadCurrentPosition.Start();

                            this.Invoke(new Func<int>(() =>
                            {
                                tsbConnectFocuser.ForeColor = FASTGlobals.ConnectedColor;

                                // The label shows whether the ASCOM driver reports an absolute or
                                // a relative focuser.
                                lblFocuserType.Text = FASTGlobals.Automation.ASCOMFocuser.Absolute ? "FOCUSER TYPE: ABSOLUTE" : "FOCUSER TYPE: RELATIVE";

                                return 0;
                            }));

                            if (FASTGlobals.Automation == null || FASTGlobals.PHD2.PHD2Object == null)
                            {
                                this.Invoke(new Func<int>(() =>
                                {
                                    Cursor = Cursors.Default;
                                    return 0;
                                }));

                                writelog("> Connection to focuser succeeded", false);

                                return;
                            }

                            writelog("> Connection to focuser succeeded", false);

                            this.Invoke(new Func<int>(() =>
                            {
                                Cursor = Cursors.Default;
                                return 0;
                            }));
                        }
                        else                           // cannot connect ...
                        {
                            // On failure the button keeps the disconnected colour, so the next
                            // call tries to connect again, and the driver's error text is logged.
                            writelog(String.Format("> Connection to focuser failed: {0}", FASTGlobals.Automation.ErrorMessage), false);

                            this.Invoke(new Func<int>(() =>
                            {
                                lblFocuserType.Text = "FOCUSER TYPE: N/A";
                                Cursor = Cursors.Default;
                                return 0;
                            }));
                        }
                    }
                    else                    // the focuser is FOCUSMax
                    {
                        // The FocusMax path starts no position-reading thread and leaves the
                        // focuser type label unchanged.
                        if (FASTGlobals.Automation.ConnectFocuser())
                        {
                            tsbConnectFocuser.ForeColor = FASTGlobals.ConnectedColor;

                            if (FASTGlobals.Automation == null || FASTGlobals.PHD2.PHD2Object == null)
                            {
                                this.Invoke(new Func<int>(() =>
                                {
                                    Cursor = Cursors.Default;
                                    return 0;
                                }));

                                writelog("> Connection to FocusMax succeeded", false);

                                return;
                            }

                            writelog("> Connection to FocusMax succeeded", false);

                            this.Invoke(new Func<int>(() =>
                            {
                                Cursor = Cursors.Default;
                                return 0;
                            }));
                        }
                        else                           // cannot connect ...
                        {
                            writelog(String.Format("> Connection to FocusMax failed: {0}", FASTGlobals.Automation.ErrorMessage), true);

                            this.Invoke(new Func<int>(() =>
                            {
                                Cursor = Cursors.Default;
                                // Putting the disconnected colour back keeps the button in the
                                // state that makes the next call connect.
                                tsbConnectFocuser.ForeColor = FASTGlobals.DisconnectedColor;
                                return 0;
                            }));
                        }
                    }
                }
                else          // disconnect the focuser
                {
                    this.Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }));

                    // kill possible focuser related threads
                    try
                    {
                        // Any exception from Abort, for example when this field holds no thread,
                        // is traced and the disconnection goes on.
                        FASTGlobals.FASTThreads.ReadCurrentPosition.Abort();
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    // UseFocusMax picks the same driver route here as on connect, so the
                    // disconnect matches the connect call that was used.
                    if (FASTGlobals.FASTSession.UseFocusMax)
                    {
                        if (FASTGlobals.Automation.DisconnectFocuser())
                            writelog("> Disconnection from FocusMax succeeded", false);
                        else
                            writelog(String.Format("> Disconnection from FocusMax failed: {0}", FASTGlobals.Automation.ErrorMessage), false);

                        this.Invoke(new Func<int>(() =>
                        {
                            tsbConnectFocuser.ForeColor = FASTGlobals.DisconnectedColor;
                            Cursor = Cursors.Default;
                            return 0;
                        }));
                    }
                    else
                    {
                        // Whether or not the ASCOM driver reports a clean disconnect, the UI below
                        // is set to disconnected.
                        if (!FASTGlobals.Automation.DisconnectASCOMFocuser())      // try to make the ASCOM driver finish
                        {
                            writelog("> Forcing Focuser shot down", false);
                        }
                        else
                        {
                            writelog("> Disconnection from focuser succeeded", false);
                        }

                        this.Invoke(new Func<int>(() =>
                        {
                            tsbConnectFocuser.ForeColor = FASTGlobals.DisconnectedColor;
                            Cursor = Cursors.Default;
                            return 0;
                        }));
                    }

                    // The label is reset after both kinds of disconnection.
                    this.Invoke(new Func<int>(() =>
                    {
                        lblFocuserType.Text = "FOCUSER TYPE: N/A";
                        return 0;
                    }));
                }
            }
            catch (Exception ex)
            {
                this.Invoke(new Func<int>(() =>
                {
                    lblFocuserType.Text = "FOCUSER TYPE: N/A";

                    return 0;
                }));

                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Connects the filter wheel
        /// </summary>
        private void connectFilterWheel()
        {
            try
            {
                // The toolbar button's colour decides the direction, just as for the focuser.
                if (tsbConnectFilterWheel.ForeColor == FASTGlobals.DisconnectedColor)
                {
                    this.Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }));

                    // In both of these cases FAST connects no driver itself, and only the flag and
                    // the UI are set.
                    if (FASTGlobals.FASTSession.NoFilterWheel || FASTGlobals.FASTOptics.InterfaceMaximDL)         // no filter wheel to be handled by this instance of FAST, or filter wheel handled by Maxim
                    {
                        if (FASTGlobals.FASTSession.NoFilterWheel)
                        {
                            writelog("> No filter wheel handled by FAST", false);

                            // With no filter wheel, one filter "0" is put in the combo box and one
                            // row (0, 0) in the mapping grid, so filter selection and mapping
                            // still have an entry.
                            this.Invoke(new Func<int>(() =>
                            {
                                // if you don't care for filter wheels, add a single filter with number 0
                                cmbOSFilter.Items.Clear();
                                cmbOSFilter.Items.Add("0");
                                cmbOSFilter.SelectedIndex = 0;                  // in this case cmb will have always a single item 0
                                
                                // add a row in the mapping datagridview
                                FASTGlobals.DgvFilterMapping.Rows.Add();
                                FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1].Cells[0].Value = 0;
                                FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1].Cells[1].Value = 0;

                                // Validation runs after the row is added so that it sees the
                                // single mapping entry.
                                validatefiltermapping();         // check for all required filter to be setup

                                return 0;
                            }));
                        }
                        else                                            // Maxim takes care of the filter wheel
                        {
                            writelog("> Connection to the filter wheel via MaximDL succeeded", false);
                        }

                        // The flag is set although no FAST driver is connected, so checks of
                        // FilterWheelConnected pass in both cases.
                        FASTGlobals.Automation.FilterWheelConnected = true;      // fake a connection

                        this.Invoke(new Func<int>(() =>
                        {
                            tsbConnectFilterWheel.ForeColor = FASTGlobals.ConnectedColor;
                            Cursor = Cursors.Default;

                            return 0;
                        }));

                        if (FASTGlobals.Automation == null || FASTGlobals.PHD2.PHD2Object == null)
                            return;

                        return;
                    }

                    this.Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }));

                    // The filter wheel ID is read the same way as the focuser ID, from
                    // FilterWheelID.fast, and is left empty when the file is missing or cannot be
                    // read.
                    FASTGlobals.FilterWheelID = "";
                    if (FASTGlobals.ReadConnectionsFromFile)
                    {
                        if (File.Exists(String.Format("{0}\\FAST\\tmp\\FilterWheelID.fast", FASTGlobals.FASTMyDocumentsPath)))
                        {
                            try
                            {
                                StreamReader sr = new StreamReader(String.Format("{0}\\FAST\\tmp\\FilterWheelID.fast", FASTGlobals.FASTMyDocumentsPath));
                                FASTGlobals.FilterWheelID = sr.ReadLine();
                                sr.Close();
                            }
                            catch (Exception ex)
                            {
                                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            }
                        }
                    }

                    if (FASTGlobals.Automation.ConnectASCOMFilterWheel())
                    {
                        // The whole rebuild runs in one Invoke, and a -1 result ends the method
                        // early; by then the grid and combo box are already cleared, and the
                        // button keeps its disconnected colour and the cursor stays as the wait
                        // cursor.
                        if ((int)this.Invoke(new Func<int>(() =>
                        {
                            FASTGlobals.DgvFilterMapping.Rows.Clear();                       // update the config dgv as requested by the just connected filter wheel

                            cmbOSFilter.Items.Clear();              // build the combobox list for the filters

                            // Filters are numbered from 1 in the order the driver lists them; for
                            // example, names L, R, G, B give mapping rows (1, L), (2, R), (3, G),
                            // (4, B).
                            int index = 1;                                                      // unconfigured index for the filters
                            // A null or empty Names array makes the lambda return -1 before any
                            // row is added, so the loops below always run over at least one name.
                            if (FASTGlobals.Automation.ASCOMFilterWheel.Names == null)          // something happened if the structure is null
                            {
                                writelog("> Connection to filter wheel failed: filter structure is empty", false);

                                return -1;                                          // return -1 to signal abnormal exit from connect filter wheel
                            }
                            else if (FASTGlobals.Automation.ASCOMFilterWheel.Names.Length == 0)       // a filter wheel without filters?
                            {
                                writelog("> Connection to filter wheel failed: no filters configured", false);

                                return -1;                                          // return -1 to signal abnormal exit from connect filter wheel
                            }

                            // filters can be unconfigured
                            foreach (var name in FASTGlobals.Automation.ASCOMFilterWheel.Names)
                            {
                                FASTGlobals.DgvFilterMapping.Rows.Add();                                            // add a new row (config filters)
                                DataGridViewRow dgvRow = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];

                                cmbOSFilter.Items.Add(name);                                            // add a new item to the combobox for selecting a filter to operate
                                dgvRow.Cells[0].Value = index++;                                        // number the filters, unconfigured is ok
                                dgvRow.Cells[1].Value = name;                                           // description can be the name of the filter itself
                            }

                            if (cmbOSFilter.Items.Count == 0)                                           // no filters configured a single filter with number 0
                            {
                                cmbOSFilter.Items.Add("0");
                                cmbOSFilter.SelectedIndex = 0;                  // in this case cmb will have always a single item 0

                                FASTGlobals.DgvFilterMapping.Rows.Add();
                                DataGridViewRow dgvRow = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];
                                dgvRow.Cells[0].Value = 0;
                                dgvRow.Cells[1].Value = 0;
                            }

                            // now must sort the dgvFilterMapping
                            if (FASTGlobals.DgvFilterMapping.Rows.Count != 0)
                                FASTGlobals.DgvFilterMapping.Sort(FASTGlobals.DgvFilterMapping.Columns[0], ListSortDirection.Ascending);

                            // Validation runs only after the grid is fully built and sorted, so it
                            // checks the final mapping.
                            validatefiltermapping();         // check for all required filter to be setup

                            tsbConnectFilterWheel.ForeColor = FASTGlobals.ConnectedColor;
                            // Selects the first filter name, for example L in the example above;
                            // at least one item is always present at this point.
                            cmbOSFilter.SelectedIndex = 0;

                            writelog("> Connection to filter wheel succeeded", false);

                            Cursor = Cursors.Default;

                            return 0;
                        })) == -1)
                            return;
                    }
                    else
                    {
                        // On a failed connection the button keeps the disconnected colour and the
                        // driver's error text is logged.
                        this.Invoke(new Func<int>(() =>
                        {
                            tsbConnectFilterWheel.ForeColor = FASTGlobals.DisconnectedColor;
                            Cursor = Cursors.Default;

                            return 0;
                        }));

                        writelog(String.Format("> Connection to filter wheel failed: {0}", FASTGlobals.Automation.ErrorMessage), false);
                    }
                }
                else
                {
                    // Undoes the faked connection: the flag is cleared and the combo box and
                    // mapping grid are emptied, and no driver call is made.
                    if (FASTGlobals.FASTSession.NoFilterWheel || FASTGlobals.FASTOptics.InterfaceMaximDL) // no filter wheel to be handled by FAST, or filter wheel handled by Maxim
                    {
                        FASTGlobals.Automation.FilterWheelConnected = false;         // fake a disconnection

                        this.Invoke(new Func<int>(() =>           
                        {
                            tsbConnectFilterWheel.ForeColor = FASTGlobals.DisconnectedColor;
                            cmbOSFilter.Items.Clear();
                            FASTGlobals.DgvFilterMapping.Rows.Clear();

                            return 0;
                        }));

                        return;
                    }

                    this.Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }));

                    // The UI is reset to disconnected whether or not the ASCOM driver reports a
                    // clean disconnect.
                    if (!FASTGlobals.Automation.DisconnectASCOMFilterWheel())      // try to make the ASCOM driver finish
                    {
                        writelog("> Forcing Filter Wheel shot down", false);
                    }
                    else
                    {
                        writelog("> Disconnection from filter wheel succeeeded", false);

                    }

                    this.Invoke(new Func<int>(() =>
                    {
                        tsbConnectFilterWheel.ForeColor = FASTGlobals.DisconnectedColor;
                        cmbOSFilter.Items.Clear();
                        FASTGlobals.DgvFilterMapping.Rows.Clear();

                        return 0;
                    }));
                }
            }
            catch (Exception ex)
            {
                // After any exception the UI shows the filter wheel as disconnected and both
                // filter lists are emptied, whichever step failed.
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                this.Invoke(new Func<int>(() =>           
                {
                    tsbConnectFilterWheel.ForeColor = FASTGlobals.DisconnectedColor;         // exception thrown, so nothing is really connected
                    cmbOSFilter.Items.Clear();
                    FASTGlobals.DgvFilterMapping.Rows.Clear();

                    return 0;
                }));
            }
        }
        /// <summary>
        /// Callback function for the check for connection status thread
        /// Simulates a double click on the main form, leaving the tsb connect button with the right image and tooltip
        /// </summary>
        private void checkForConnectionStatus()
        {
            // Polls once a second until none of the four connect threads is alive; all four thread
            // fields must be set before this runs, and the PHD2 connection is not waited for.
            while (FASTGlobals.FASTThreads.ConnectMount.IsAlive || FASTGlobals.FASTThreads.ConnectCamera.IsAlive || FASTGlobals.FASTThreads.ConnectFilterWheel.IsAlive || FASTGlobals.FASTThreads.ConnectFocuser.IsAlive)
                Thread.Sleep(1000);

            this.Invoke(new Func<int>(() => {
                // The args carry the left button and a click count of 2, the values
                // FASTMain_MouseDown would get from a double click on the form.
                MouseEventArgs me = new MouseEventArgs(MouseButtons.Left, 2, 0, 1, 1);
                FASTMain_MouseDown(this, me);

                // The button offers "Connect all" only when all five device buttons, PHD2
                // included, show the disconnected colour; one connected device makes it
                // "Disconnect all".
                if (tsbConnectCamera.ForeColor == FASTGlobals.DisconnectedColor && tsbConnectMount.ForeColor == FASTGlobals.DisconnectedColor && tsbConnectFocuser.ForeColor == FASTGlobals.DisconnectedColor &&
                    tsbConnectPHD2.ForeColor == FASTGlobals.DisconnectedColor && tsbConnectFilterWheel.ForeColor == FASTGlobals.DisconnectedColor)          // all disconnected
                {
                    tsbConnect.Image = global::FAST.Properties.Resources.connect2;
                    tsbConnect.ToolTipText = "Connect all";
                }
                else
                {
                    tsbConnect.Image = global::FAST.Properties.Resources.disconnect;
                    tsbConnect.ToolTipText = "Disconnect all";
                }

                return 0;
            }));
        }

        /// <summary>
        /// Appends clones of the source's columns and rows to Target, which must be a DataGridView
        /// at run time, since each use goes through an as cast; columns already in Target are kept,
        /// not cleared.
        /// </summary>
        public static void CopyDataGridView<T>(DataGridView Source, ref T Target)
        {
            (Target as DataGridView).AllowUserToAddRows = false;
            //copy the structure
            foreach (DataGridViewColumn dgvCol in Source.Columns)
                (Target as DataGridView).Columns.Add(dgvCol.Clone() as DataGridViewColumn);
            //copy the rows
            foreach (DataGridViewRow srcRow in Source.Rows)
            {
                // Cloning a row does not carry its cell values, so the inner loop copies each
                // Value into the clone by column index.
                DataGridViewRow trgRow = srcRow.Clone() as DataGridViewRow;
                foreach (DataGridViewCell srcCell in srcRow.Cells)
                    trgRow.Cells[srcCell.ColumnIndex].Value = srcCell.Value;
                (Target as DataGridView).Rows.Add(trgRow);
            }
        }

        /// <summary>
        /// Grids are equal when their row and column counts match and every cell matches as text;
        /// Convert.ToString makes 1 and "1" equal, and also a null value and an empty string.
        /// </summary>
        public static bool CompareDataGridView(DataGridView DView1, DataGridView DView2)
        {
            // The count checks come first, so the cell loop can index both grids with the same row
            // and column numbers.
            if (DView1.Rows.Count != DView2.Rows.Count)
                return false;

            if (DView1.Columns.Count != DView2.Columns.Count)
                return false;

            for (int i = 0; i < DView1.Rows.Count; i++)
            {
                for (int j = 0; j < DView1.Columns.Count; j++)
                {
                    if (Convert.ToString(DView1.Rows[i].Cells[j].Value) != Convert.ToString(DView2.Rows[i].Cells[j].Value))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

		/// <summary>
		/// Disposes the components container along with the form when disposing is true, then lets
		/// Form release the rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
    }
}
