using System;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        private void checkForConnectionStatus()
        {
            while (FASTGlobals.FASTThreads.ConnectMount.IsAlive || FASTGlobals.FASTThreads.ConnectCamera.IsAlive || FASTGlobals.FASTThreads.ConnectFilterWheel.IsAlive || FASTGlobals.FASTThreads.ConnectFocuser.IsAlive)
            {
                System.Threading.Thread.Sleep(1000);
            }

            Func<int> del = delegate ()
            {
                MouseEventArgs me = new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 2, 0, 1, 1);
                this.FASTMain_MouseDown(this, me);

                if (this.btnConnectCamera.BackColor == FASTGlobals.DisconnectedColorCompact
               && this.btnConnectMount.BackColor == FASTGlobals.DisconnectedColorCompact
               && this.btnConnectFocuser.BackColor == FASTGlobals.DisconnectedColorCompact
               && this.btnConnectPHD2.BackColor == FASTGlobals.DisconnectedColorCompact
               && this.btnConnectFilterWheel.BackColor == FASTGlobals.DisconnectedColorCompact)
                {
                    this.btnConnect.Image = global::FAST.Properties.Resources.connect2;
                }
                else
                {
                    this.btnConnect.Image = global::FAST.Properties.Resources.disconnect;
                }

                return 0;
            };
            this.Invoke(del);
        }

        /// <summary>
        /// Clone the DataGridView columns and rows, including the cell values, to the target object
        /// </summary>
        /// <typeparam name="T">Target object type</typeparam>
        /// <param name="Source">Source dataGridView</param>
        /// <param name="Target">Target object that you can typeof</param>
        public static void CopyDataGridView<T>(DataGridView Source, ref T Target)
        {
            (Target as DataGridView).AllowUserToAddRows = false;

            foreach (DataGridViewColumn c in Source.Columns)
                (Target as DataGridView).Columns.Add(c.Clone() as DataGridViewColumn);

            foreach (DataGridViewRow r in Source.Rows)
            {
                System.Windows.Forms.DataGridViewRow CloneRow = r.Clone() as DataGridViewRow;
                foreach (DataGridViewCell c in r.Cells)
                    CloneRow.Cells[c.ColumnIndex].Value = c.Value;
                (Target as DataGridView).Rows.Add(CloneRow); //this will copy all the columns and format too
            }
        }


        /// <summary>
        /// Compares the number of rows and columns and the text of every cell
        /// </summary>
        /// <param name="DView1">DataGridView 1</param>
        /// <param name="DView2">DataGridView 2</param>
        /// <returns></returns>
        public static bool CompareDataGridView(DataGridView DView1, DataGridView DView2)
        {
            if (DView1.Rows.Count != DView2.Rows.Count)
                return false;
            else if (DView1.Columns.Count != DView2.Columns.Count)
                return false;
            else
            {
                for (int i = 0; i < DView1.Rows.Count; i++)
                {
                    for (int j = 0; j < DView1.Columns.Count; j++)
                        if (DView1.Rows[i].Cells[j].Value?.ToString() != DView2.Rows[i].Cells[j].Value?.ToString())
                            return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
