/*
 * Checks how the Source Navigator drives the host editor. Choosing a node and pressing Enter or
 * the select button moves the caret and marks a block. The elide buttons record lines in
 * HostEditView. Nothing changes while no node is selected, and Escape disposes the window.
 */
using System.Windows.Forms;
using ElreDor.Host;
using Xunit;

namespace ElreDor.Tests
{
	public class EditorTests
	{
		private static TreeView Select(WinForm_SourceNavigator nav, params string[] path)
		{
			TreeView tree = TestHost.Get<TreeView>(nav, "treeView_CodeDOM");
			tree.SelectedNode = TestHost.Node(tree, path);
			return tree;
		}

		[Fact]
		public void SelectMovesTheEditorToTheLineAndMarksIt()
		{
			HostForm host = TestHost.Host;
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			TreeView tree = Select(nav, "Sample.cs", "Demo.Shapes", "Shape", "Area");
			TestHost.Call(nav, "treeView_CodeDOM_KeyDown", tree, new KeyEventArgs(Keys.Enter));
			Assert.Equal(19, host.View.CursorPos.Line);
			Assert.Equal("\t", host.View.BlockText);
			Assert.Equal(host.Editor.Text.IndexOf("\t\tpublic abstract double Area"), host.Editor.SelectionStart);

			Select(nav, "Sample.cs", "Demo.Tools");
			TestHost.Click(nav, "toolBarButton_SELECT_IN_EDITOR");
			Assert.Equal(48, host.View.CursorPos.Line);
			Assert.Equal("n", host.View.BlockText);
			nav.Close();
		}

		[Fact]
		public void ElideAndUnelideTheCurrentLevel()
		{
			HostForm host = TestHost.Host;
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			Select(nav, "Sample.cs", "Demo.Shapes", "Shape", "count");
			TestHost.Click(nav, "toolBarButton_ELIDE");
			// With a field selected, eliding records twelve lines of Shape's members, not just the
			// field's own line; unelide then clears all of them.
			Assert.Equal(new[] { 16, 17, 19, 20, 21, 22, 24, 25, 26, 28, 33, 38 }, host.View.ElidedLines);
			TestHost.Click(nav, "toolBarButton_UNELIDE");
			Assert.Empty(host.View.ElidedLines);

			Select(nav, "Sample.cs", "Demo.Shapes", "Circle");
			TestHost.Click(nav, "toolBarButton_ELIDE");
			Assert.Equal(new[] { 9, 41 }, host.View.ElidedLines);
			TestHost.Click(nav, "toolBarButton_UNELIDE_ALL");
			Assert.Empty(host.View.ElidedLines);
			nav.Close();
		}

		[Fact]
		public void WithNoNodeSelectedNothingHappens()
		{
			HostForm host = TestHost.Host;
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			host.Editor.Select(5, 0);
			TestHost.Get<TreeView>(nav, "treeView_CodeDOM").SelectedNode = null;
			TestHost.Click(nav, "toolBarButton_ELIDE");
			TestHost.Click(nav, "toolBarButton_SELECT_IN_EDITOR");
			TestHost.Click(nav, "toolBarButton_UNELIDE");
			Assert.Empty(host.View.ElidedLines);
			// The caret put at offset 5 is still there, so none of the three buttons moved it
			// while no node was selected.
			Assert.Equal(5, host.Editor.SelectionStart);
			nav.Close();
		}

		[Fact]
		public void EscapeClosesTheWindow()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			TestHost.Key(nav, Keys.Escape);
			Assert.True(nav.IsDisposed);
		}
	}
}
