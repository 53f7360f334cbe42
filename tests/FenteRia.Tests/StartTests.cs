/*
 * Starts the main window and checks its title, tabs, menus and the acquire panel's single control.
 * It then clicks Exit and expects the window to end up disposed.
 */
using System.Windows.Forms;
using Xunit;

namespace FenteRia.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowStartsWithTitleTabsAndMenusAndExitCloses()
        {
            FormBestViewer form = new FormBestViewer();
            form.Show();
            // Pumps the shown window's messages until its title gains the suffix, and fails after
            // the timeout; the next line then pins the exact text.
            Assert.True(Ui.Pump(() => form.Text.StartsWith("FenteRia - ")));
            Assert.Equal("FenteRia - 1.0.0.0", form.Text);

            TabControl tabs = Ui.Get<TabControl>(form, "TabCMain");
            Assert.Equal(new[] { "Acquire View", "Strip View", "Working View" },
                new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text, tabs.TabPages[2].Text });
            MenuStrip menu = Ui.Get<MenuStrip>(form, "MSMain");
            Assert.Equal(new[] { "File", "View", "Help" }, new[] { menu.Items[0].Text, menu.Items[1].Text, menu.Items[2].Text });
            Assert.Single(Ui.Get<Panel>(form, "PNLAcquireMain").Controls);

            Ui.Click(form, "TSMIExit");
            // Exit is clicked through the menu item, so disposal may come a few messages later,
            // hence the pump.
            Assert.True(Ui.Pump(() => form.IsDisposed));
        }
    }
}
