/*
 * Checks what registration leaves in the host: menu placement and shortcut, the shortcut surviving
 * a file load, reopening a closed window by key, the options dialog's OK and Cancel, stay-on-top
 * and opacity, and the about box.
 */
using System.Linq;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;
using ElreDor.Host;
using Xunit;

namespace ElreDor.Tests
{
	public class RegistrationTests
	{
		/// <summary>
		/// The shortcut in the add-in's encoding: key code in the low byte, 0x4000 for Ctrl and
		/// 0x8000 for Alt; HostMenuItem.ShortcutKeys turns it into Keys.F12 with Control and Alt.
		/// </summary>
		private const int CtrlAltF12 = (int)Keys.F12 | 0x4000 | 0x8000;

		[Fact]
		public void RegisterPlacesItemsAfterObjectInspectorAndKeepsTheShortcut()
		{
			HostForm host = TestHost.Host;
			// Each add-in item is inserted right after the item it names as reference, and the
			// expected order puts both after the Object Inspector entry.
			Assert.Equal(new[] { "ViewObjInspItem", "ElreDorMenuItem_SourceNavigator", "ElreDorMenuItem_DesignerNavigator" },
				host.ViewMenu.MenuItems.Cast<MenuItem>().Select(i => i.Name).ToArray());
			IOTAMenuItem item = TestHost.Get<IOTAMenuItem>(typeof(Wizard_SourceNavigator), "menuItem");
			Assert.Equal(CtrlAltF12, item.Shortcut);
			// The shortcut is cleared, then loading a file raises FileNotification, after which
			// the add-in is expected to have set the shortcut again.
			item.Shortcut = 0;
			host.LoadFile(TestHost.Data("Sample.cs"));
			Assert.Equal(CtrlAltF12, item.Shortcut);
			Assert.Contains("ElreDor Version 2.01", host.AboutText);
		}

		[Fact]
		public void ShortcutOpensTheSourceNavigatorAndAClosedOneAnew()
		{
			HostForm host = TestHost.Host;
			WinForm_SourceNavigator first = TestHost.OpenSourceNavigator();
			first.Close();
			Message msg = new Message();
			// ProcessCmdKey is protected and is called through TestHost.Call; true means a menu
			// item's shortcut matched the keys and that item was clicked.
			Assert.True((bool)TestHost.Call(host, "ProcessCmdKey", msg, Keys.F12 | Keys.Control | Keys.Alt));
			WinForm_SourceNavigator second = TestHost.Get<WinForm_SourceNavigator>(typeof(Wizard_SourceNavigator), "wSourceNavigator");
			Assert.NotSame(first, second);
			Assert.True(second.Visible);
		}

		[Fact]
		public void OptionsOkWritesTheValuesBackAndCancelLeavesThem()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			Options ops = Common.MyOps;
			TestHost.WithDialog<WinForm_Options>(f =>
			{
				// The dialog's box holds the stored opacity fraction times 100.
				Assert.Equal(ops.SourceNavigator_OpacityValue * 100, (double)f.numericUpDown_OpacityValue.Value);
				f.numericUpDown_OpacityValue.Value = 80;
				f.checkBox_ExpandTrees.Checked = !ops.SourceNavigator_ExpandTrees;
				f.checkBox_ShowInTaskBar.Checked = !ops.SourceNavigator_ShowInTaskBar;
				f.AcceptButton.PerformClick();
			}, () => TestHost.Click(nav, "toolBarButton_OPTIONS"));
			Assert.Equal(0.8, ops.SourceNavigator_OpacityValue, 3);
			Assert.False(ops.SourceNavigator_ExpandTrees);
			Assert.False(ops.SourceNavigator_ShowInTaskBar);
			// Turning ShowInTaskBar off applies to the open window at once, not only to the stored
			// options.
			Assert.False(nav.ShowInTaskbar);

			TestHost.WithDialog<WinForm_Options>(f =>
			{
				f.numericUpDown_OpacityValue.Value = 40;
				f.checkBox_ExpandTrees.Checked = true;
				f.CancelButton.PerformClick();
			}, () => TestHost.Click(nav, "toolBarButton_OPTIONS"));
			// Cancel leaves the values that the first OK wrote in place.
			Assert.Equal(0.8, ops.SourceNavigator_OpacityValue, 3);
			Assert.False(ops.SourceNavigator_ExpandTrees);
			Common.InitOptions();
			nav.Close();
		}

		[Fact]
		public void StayOnTopAndOpacityFollowButtonsAndKeys()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			TestHost.Click(nav, "toolBarButton_STAYONTOP");
			Assert.True(nav.TopMost);
			TestHost.Key(nav, Keys.Control | Keys.T);
			Assert.False(nav.TopMost);
			TestHost.Key(nav, Keys.Control | Keys.O);
			Assert.Equal(Common.MyOps.SourceNavigator_OpacityValue, nav.Opacity, 2);
			TestHost.Click(nav, "toolBarButton_OPACITY");
			// Ctrl+O gives the window the stored opacity, and the opacity button then makes it
			// fully opaque at 1.
			Assert.Equal(1, nav.Opacity, 2);
			nav.Close();
		}

		[Fact]
		public void AboutShowsNameAndVersion()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			string shown = null;
			TestHost.WithDialog<WinForm_About>(f =>
			{
				shown = f.Text + " " + string.Join(" ", f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Select(c => c.Text));
				f.AcceptButton.PerformClick();
			}, () => TestHost.Click(nav, "toolBarButton_ABOUT"));
			// The dialog's title is joined with the text of each control inside its top-level
			// controls.
			Assert.Equal("About ElreDor ElreDor Version 2.01", shown);
			nav.Close();
		}
	}
}
