using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ElreDor.Host;
using Xunit;

namespace ElreDor.Tests
{
	public class DesignerNavigatorTests
	{
		/// <summary>
		/// Opens the window through the wizard's wDesignerNavigator field and refreshes it with
		/// Ctrl+R, so the tree reflects the designer loaded for this file.
		/// </summary>
		private static WinForm_DesignerNavigator Open(string file)
		{
			WinForm_DesignerNavigator nav = TestHost.Open<WinForm_DesignerNavigator>(file, "ElreDor Designer Navigator", typeof(Wizard_DesignerNavigator), "wDesignerNavigator");
			TestHost.Key(nav, Keys.Control | Keys.R);
			return nav;
		}

		/// <summary>
		/// Renders a node and its subtree as Text(child,child), for example
		/// "MainForm(panel1(button1),textBox1,timer1)" for a form whose panel holds a button.
		/// </summary>
		private static string Shape(TreeNode node)
		{
			return node.Text + (node.Nodes.Count == 0 ? "" : "(" + string.Join(",", node.Nodes.Cast<TreeNode>().Select(Shape)) + ")");
		}

		[Fact]
		public void TreeNestsControlsAndListsOtherComponentsUnderTheForm()
		{
			TreeView tree = TestHost.Get<TreeView>(Open("SampleForm.cs"), "treeView_Designer");
			// This shape matches HostDesigner: button1 is nested because a Controls.Add call on
			// panel1 names it, and timer1 is not a Control, so it is never added to any Controls
			// and appears straight under the form.
			Assert.Equal("MainForm(panel1(button1),textBox1,timer1)", Shape(tree.Nodes[0]));
			Assert.True(tree.Nodes[0].IsExpanded);
		}

		[Fact]
		public void ChoosingANodeSelectsTheComponentInTheDesigner()
		{
			HostForm host = TestHost.Host;
			WinForm_DesignerNavigator nav = Open("SampleForm.cs");
			TreeView tree = TestHost.Get<TreeView>(nav, "treeView_Designer");
			tree.SelectedNode = TestHost.Node(tree, "timer1");
			Assert.Equal("timer1", ((IComponent)OTAUtils.SelectionService.PrimarySelection).Site.Name);
			// The host's status bar ends with the designer selection because HostModule hooks
			// SelectionChanged to ShowStatus.
			Assert.EndsWith("Designer: timer1", host.StatusText);
			Assert.Equal("timer1 (System.Windows.Forms.Timer)", TestHost.Get<StatusBarPanel>(nav, "statusBarPanel_Component").Text);
			tree.SelectedNode = TestHost.Node(tree, "panel1", "button1");
			Assert.Equal("button1", ((IComponent)OTAUtils.SelectionService.PrimarySelection).Site.Name);
			Assert.EndsWith("Designer: button1", host.StatusText);
			Assert.Equal("button1 (System.Windows.Forms.Button)", TestHost.Get<StatusBarPanel>(nav, "statusBarPanel_Component").Text);
		}

		[Fact]
		public void OptionsOkWritesTheDesignerOptions()
		{
			WinForm_DesignerNavigator nav = Open("SampleForm.cs");
			TestHost.WithDialog<WinForm_Options>(f =>
			{
				Assert.Equal("Opacity value (%) of Designer Navigator", f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).First(c => c is Label).Text);
				f.numericUpDown_OpacityValue.Value = 70;
				f.checkBox_ExpandTrees.Checked = false;
				f.checkBox_ShowInTaskBar.Checked = false;
				f.AcceptButton.PerformClick();
			}, () => TestHost.Click(nav, "toolBarButton_OPTIONS"));
			// The 70 typed as a percent is stored as the fraction 0.7, while the Source
			// Navigator's own ExpandTrees setting is left as it was.
			Assert.Equal(0.7, Common.MyOps.DesignerNavigator_OpacityValue, 3);
			Assert.False(Common.MyOps.DesignerNavigator_ExpandTrees);
			Assert.False(Common.MyOps.DesignerNavigator_ShowInTaskBar);
			Assert.True(Common.MyOps.SourceNavigator_ExpandTrees);
			TestHost.Key(nav, Keys.Control | Keys.O);
			Assert.Equal(0.7, nav.Opacity, 2);
			// Common.MyOps is reached through the type, so values written here outlive this test;
			// Common.InitOptions is called before the test ends.
			Common.InitOptions();
		}

		[Fact]
		public void FileWithNoFormLeavesTheTreeEmpty()
		{
			// HostDesigner.Load returns null for a file with no Form subclass, and the tree is
			// then expected to have no nodes at all.
			Assert.Empty(TestHost.Get<TreeView>(Open("Sample.cs"), "treeView_Designer").Nodes);
		}
	}
}
