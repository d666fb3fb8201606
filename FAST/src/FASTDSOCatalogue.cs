/*
 * A modal picker that fills a read-only grid with catalogue objects and returns the chosen one
 * through public fields. The caller passes a list and its catalogue type, shows the form, and on
 * an OK result reads the coordinate fields and Sign. Those fields are written only by Pick, which
 * the OK button and a double click on a data row share.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Lists a catalogue in a grid; a double click or OK picks the selected object, whose
    /// coordinates the caller reads from the public fields.
    /// </summary>
    public class FASTDSOCatalogue : Form
    {
        /// <summary>
        /// These stay at their defaults until Pick runs, so the caller should read them only after
        /// an OK result.
        /// </summary>
        public int RAHH, RAMM, RASS, DECDD, DECMM, DECSS;
        public string Sign;
        private readonly DataGridView dgvObjects = new() { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        public FASTDSOCatalogue(List<FASTGlobals.FASTCatalogues.DSOObjects> List, FASTGlobals.CatalogueTypes Type)
        {
            Text = $"FAST - {Type} catalogue";
            Size = new System.Drawing.Size(420, 500);
            StartPosition = FormStartPosition.CenterParent;
            // The columns are added in this order, so index 3 below is Mag.
            foreach (var c in new[] { "Name", "RA", "DEC", "Mag" }) dgvObjects.Columns.Add(c, c);
            // Only the Hipparcos lists carry a magnitude.
            dgvObjects.Columns[3].Visible = Type == FASTGlobals.CatalogueTypes.HIP || Type == FASTGlobals.CatalogueTypes.HIPTARGET;
            foreach (var o in List)
            {
                // Each part is padded to two digits, so RAHH 5, RAMM 7, RASS 0 shows as "05h 07m
                // 00s".
                var i = dgvObjects.Rows.Add(o.DSOname, $"{o.RAHH:00}h {o.RAMM:00}m {o.RASS:00}s", $"{o.Sign}{o.DECDD:00}° {o.DECMM:00}' {o.DECSS:00}''", o.Magnitude);
                // The source object rides in the row's Tag, so Pick copies its integers directly
                // instead of parsing the display text back.
                dgvObjects.Rows[i].Tag = o;
            }
            // A double click on the header row gives RowIndex -1, which is ignored.
            dgvObjects.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Pick(); };
            var btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom };
            btnOK.Click += (s, e) => Pick();
            Controls.Add(dgvObjects);
            Controls.Add(btnOK);
        }

        private void Pick()
        {
            // CurrentRow is null when the list was empty, so OK then does nothing and the form
            // stays open.
            if (dgvObjects.CurrentRow == null) return;
            var o = (FASTGlobals.FASTCatalogues.DSOObjects)dgvObjects.CurrentRow.Tag;
            RAHH = o.RAHH; RAMM = o.RAMM; RASS = o.RASS;
            DECDD = o.DECDD; DECMM = o.DECMM; DECSS = o.DECSS;
            Sign = o.Sign;
            // Setting DialogResult closes a form shown with ShowDialog and returns OK to the
            // caller.
            DialogResult = DialogResult.OK;
        }
    }
}
