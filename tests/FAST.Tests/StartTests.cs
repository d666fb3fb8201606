// The program's start: main window, settings and catalogues, layout switch.
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FAST.Tests
{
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
        }
    }
}
