// The program's start: main window, settings and catalogues, layout switch.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FAST.Tests
{
    /// <summary>
    /// These tests use the main window that App has already opened and share no fields with each
    /// other. Each test puts back any setting it changes.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithSettingsAndCataloguesLoaded()
        {
            Assert.True(App.Form.Visible);
            Assert.NotNull(FASTGlobals.Automation);
            Assert.NotEmpty(FASTGlobals.FASTCatalogues.MessierCatalogue);
            Assert.NotEmpty(FASTGlobals.FASTCatalogues.NGCICCatalogue);
            Assert.NotEmpty(FASTGlobals.FASTCatalogues.HIPCatalogue);
            Assert.True(FASTGlobals.FASTPollingFrequencies.Checkthreads > 0);   // settings applied, so the loops do not spin
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\FAST", FASTGlobals.FASTMyDocumentsPath1);
            Assert.All(new[] { "tstMenu", "dgvSession", "lsbLog" }, n => Assert.True(App.Field<Control>(n).Visible, n));
            Assert.All(new[] { "lsbLog", "btnAddLine", "btnRemoveLine", "btnSort", "button1" }, n => Assert.False(App.Field<Control>(n).Bounds.IntersectsWith(App.Field<Control>(n == "lsbLog" ? "grbSession" : "lblTitle").Bounds), n));   // the log leaves the session grid free, the grid's buttons the title
            var threads = App.Field<GroupBox>("grbRunningThreads");   // the extended layout's row of lights fits its group
            // Only the lights named pcb are checked; pcbFASTAutoGuiding is left out.
            Assert.All(threads.Controls.Cast<Control>().Where(c => c.Name.StartsWith("pcb") && c.Name != "pcbFASTAutoGuiding"), c => Assert.True(threads.ClientRectangle.Contains(c.Bounds), c.Name));
        }

        // Save, change, load: the saved values come back (the autofocus measures too, with focus on field off); a Telegram priority loaded from config.fast is the one TelegramClass filters on.
        [Theory]
        [InlineData(FASTGlobals.TelegramMessagePriority.CRITICAL)]
        [InlineData(FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES)]
        [InlineData(FASTGlobals.TelegramMessagePriority.ALL)]
        public void SettingsSavedToFileLoadBack(FASTGlobals.TelegramMessagePriority priority)
        {
            // The five current values are kept so that the finally block can restore them, both in
            // memory and in the file.
            var (focal, oag, chat, prio, measures) = (FASTGlobals.FASTOptics.FocalLength, FASTGlobals.FASTOptics.OAG, FASTGlobals.FASTTelegram.TelegramChatID, FASTGlobals.FASTTelegram.MessagePriority, FASTGlobals.FASTAutofocus.MetricComputationAttempts);
            try
            {
                (FASTGlobals.FASTOptics.FocalLength, FASTGlobals.FASTOptics.OAG, FASTGlobals.FASTTelegram.TelegramChatID, FASTGlobals.FASTTelegram.MessagePriority, FASTGlobals.FASTAutofocus.MetricComputationAttempts) = (812.5, !oag, "4242", priority, (short)3);
                App.Click("tsbSaveSettings_Click");
                (FASTGlobals.FASTOptics.FocalLength, FASTGlobals.FASTOptics.OAG, FASTGlobals.FASTTelegram.TelegramChatID, FASTGlobals.FASTTelegram.MessagePriority, FASTGlobals.FASTAutofocus.MetricComputationAttempts) = (1, oag, "1", FASTGlobals.TelegramMessagePriority.WEATHER, (short)1);
                App.Click("tsbUploadSettings_Click");
                Assert.Equal((812.5, !oag, "4242", priority, (short)3), (FASTGlobals.FASTOptics.FocalLength, FASTGlobals.FASTOptics.OAG, FASTGlobals.FASTTelegram.TelegramChatID, FASTGlobals.FASTTelegram.MessagePriority, FASTGlobals.FASTAutofocus.MetricComputationAttempts));
            }
            finally
            {
                (FASTGlobals.FASTOptics.FocalLength, FASTGlobals.FASTOptics.OAG, FASTGlobals.FASTTelegram.TelegramChatID, FASTGlobals.FASTTelegram.MessagePriority, FASTGlobals.FASTAutofocus.MetricComputationAttempts) = (focal, oag, chat, prio, measures);
                // Saving the restored values writes the file back to what it held before, and the
                // upload reloads it.
                App.Click("tsbSaveSettings_Click");
                App.Click("tsbUploadSettings_Click");   // the plate scale (FASTOptics.Resolution) follows the focal length back
            }
        }

        [Fact]
        public void SettingsDialogShowsPropertiesAndAppliesAnEdit()
        {
            var focal = FASTGlobals.FASTOptics.FocalLength;
            var dialog = FASTGlobals.FASTSettingsForm;
            // The click is queued with BeginInvoke so that the test thread is not held while the
            // dialog opens.
            App.Form.BeginInvoke(new Action(() => App.Click("PcbOpenSettings_Click")));
            Assert.True(App.WaitFor(() => dialog.Visible && dialog.IsHandleCreated, 20));
            // Assert failures raised inside Control.Invoke are passed back to the test thread, so
            // the test fails there.
            App.Form.Invoke(new Action(() =>
            {
                // The property grid must be showing the dialog's own Settings object.
                Assert.Same(dialog.Settings, dialog.SettingsPropertyGrid.SelectedObject);
                Assert.Equal(focal, dialog.Settings.OPFocalLength);
                TypeDescriptor.GetProperties(dialog.Settings)["OPFocalLength"].SetValue(dialog.Settings, focal + 100);   // as the grid edits it
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }));
            // Clicking OK must hand the edited focal length to FASTOptics.
            Assert.True(App.WaitFor(() => FASTGlobals.FASTOptics.FocalLength == focal + 100, 20));
            // The focal length is written back into Settings, and GetSettings then applies it
            // again.
            dialog.Settings.OPFocalLength = focal;
            App.Call("GetSettings");   // the plate scale (FASTOptics.Resolution) follows the focal length back
        }

        [Fact]
        public void LayoutSwitchMovesControlsToTheFilePositionsAndBack()
        {
            var light = App.Field<Control>("pcbTelegram");
            var threads = App.Field<Control>("grbRunningThreads");
            var extended = (light.Location, threads.Size);
            // A new CheckBox is passed as the sender, and the layout that results follows that
            // sender's Checked value.
            App.Call("ChkCompactLayout_CheckedChanged", new CheckBox { Checked = true }, EventArgs.Empty);
            // The compact layout must put the light and the group at these fixed positions and
            // sizes.
            Assert.Equal((new Point(8, 343), new Size(105, 462)), (light.Location, threads.Size));
            App.Call("ChkCompactLayout_CheckedChanged", new CheckBox { Checked = false }, EventArgs.Empty);
            // Switching back must return both controls exactly to the extended layout recorded
            // before the switch.
            Assert.Equal(extended, (light.Location, threads.Size));
            Assert.Equal(new Point(282, 40), light.Location);
        }
    }
}
