/*
 * Checks the Source Navigator's CodeDOM tree of Sample.cs: node names and icons, the sort modes,
 * source extraction with line numbers, find and its count, the status summary, syncing to the
 * cursor line, and saving as text and as HTML with icon files. Expected line numbers and node
 * orders come from that sample.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ElreDor.Tests
{
	public class SourceNavigatorTests
	{
		private static TreeView Tree(WinForm_SourceNavigator nav)
		{
			return TestHost.Get<TreeView>(nav, "treeView_CodeDOM");
		}

		/// <summary>
		/// Reads a value of the window's non-public nested enum ImageIndexes by name, so the
		/// expected icons follow that enum rather than fixed numbers.
		/// </summary>
		private static int Icon(string name)
		{
			return (int)Enum.Parse(typeof(WinForm_SourceNavigator).GetNestedType("ImageIndexes", System.Reflection.BindingFlags.NonPublic), name);
		}

		/// <summary>
		/// Joins the texts of a node's direct children with commas, in tree order.
		/// </summary>
		private static string Children(TreeNode node)
		{
			return string.Join(",", node.Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		[Fact]
		public void TreeShowsKindsAccessAndIcons()
		{
			TreeView tree = Tree(TestHost.OpenSourceNavigator());
			Assert.Equal("Source", tree.Nodes[0].Text);
			Assert.Equal("Demo.Shapes,Demo.Tools", Children(TestHost.Node(tree, "Sample.cs")));
			Assert.Equal("Changed,Circle,Shape", Children(TestHost.Node(tree, "Sample.cs", "Demo.Shapes")));
			// The default order is by name, ignoring case, so count comes before Id and name
			// before Name; duplicate names such as Move and Shape keep separate nodes.
			Assert.Equal("Area,Color,count,Id,IDrawable,Item,Move,Move,name,Name,OnChanged,Point,Reset,Shape,Shape,Sides,total",
				Children(TestHost.Node(tree, "Sample.cs", "Demo.Shapes", "Shape")));
			Assert.Equal("Draw", Children(TestHost.Node(tree, "Sample.cs", "Demo.Shapes", "Shape", "IDrawable")));
			Assert.Equal("Green,Red", Children(TestHost.Node(tree, "Sample.cs", "Demo.Shapes", "Shape", "Color")));
			Assert.True(tree.Nodes[0].IsExpanded);
			string[][] icons =
			{
				new[] { "_Source" }, new[] { "_Unit", "Sample.cs" }, new[] { "_Namespace", "Sample.cs", "Demo.Shapes" },
				new[] { "_Class_Public", "Sample.cs", "Demo.Shapes", "Shape" },
				new[] { "_Class_Internal", "Sample.cs", "Demo.Shapes", "Circle" },
				new[] { "_Delegate_Public", "Sample.cs", "Demo.Shapes", "Changed" },
				new[] { "_Method_Public_Abstract", "Sample.cs", "Demo.Shapes", "Shape", "Area" },
				new[] { "_Method_Public_Override", "Sample.cs", "Demo.Shapes", "Circle", "Area" },
				new[] { "_Method_Internal_Static", "Sample.cs", "Demo.Shapes", "Shape", "Reset" },
				new[] { "_Field_InternalProtected_Static", "Sample.cs", "Demo.Shapes", "Shape", "count" },
				new[] { "_Field_Private", "Sample.cs", "Demo.Shapes", "Shape", "name" },
				new[] { "_Property_Public_SetGet", "Sample.cs", "Demo.Shapes", "Shape", "Name" },
				new[] { "_Property_Protected_Get", "Sample.cs", "Demo.Shapes", "Shape", "Id" },
				new[] { "_Event_Public", "Sample.cs", "Demo.Shapes", "Shape", "OnChanged" },
				new[] { "_Struct_Private", "Sample.cs", "Demo.Shapes", "Shape", "Point" },
				new[] { "_Enum_Protected", "Sample.cs", "Demo.Shapes", "Shape", "Color" },
				new[] { "_Interface", "Sample.cs", "Demo.Shapes", "Shape", "IDrawable" },
			};
			// The icon name is put in front of both sides so that a failure shows which node had
			// the wrong index.
			foreach (string[] icon in icons)
				Assert.Equal(icon[0] + Icon(icon[0]), icon[0] + TestHost.Node(tree, icon.Skip(1).ToArray()).ImageIndex);
		}

		[Fact]
		public void SortsByNameAccessAndKind()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			Func<string> shape = () => Children(TestHost.Node(Tree(nav), "Sample.cs", "Demo.Shapes", "Shape"));
			TestHost.Key(nav, Keys.Control | Keys.D2);
			// Ctrl+2 orders by access: private name and Point come first, protected Color and Id
			// next, then count, total and the internal Reset, and Area onward last in name order.
			Assert.Equal("name,Point,Shape,Color,Id,count,total,Reset,Area,IDrawable,Item,Move,Move,Name,OnChanged,Shape,Sides", shape());
			TestHost.Click(nav, "toolBarButton_SORT_ACCESS");
			TestHost.Click(nav, "toolBarButton_SORT_KIND");
			// The last sort pressed decides: children are grouped by kind, each group in name
			// order, with fields count to total first, then Color, the methods, OnChanged, the
			// properties, IDrawable and finally Point.
			Assert.Equal("count,name,Sides,total,Color,Area,Move,Move,Reset,Shape,Shape,OnChanged,Id,Item,Name,IDrawable,Point", shape());
			nav.Close();
		}

		[Fact]
		public void ExtractionShowsSourceTextAndLineNumbers()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			Func<int, string> shapeChild = i => Tree(nav).Nodes[0].Nodes[0].Nodes[0].Nodes[2].Nodes[i].Text;
			TestHost.Key(nav, Keys.Control | Keys.E);
			// With extraction on, a node shows its declaration text, with a line break shown as
			// "||", as in the class header up to its opening brace.
			Assert.Equal("public abstract class Shape||{", Tree(nav).Nodes[0].Nodes[0].Nodes[0].Nodes[2].Text);
			Assert.Equal("public abstract double Area();", shapeChild(0));
			TestHost.Click(nav, "toolBarButton_VIEW_NUM");
			Assert.Equal("0019  public abstract double Area();", shapeChild(0));
			TestHost.Key(nav, Keys.Control | Keys.E);
			// A second Ctrl+E goes back to names while line numbers stay on.
			Assert.Equal("0019  Area", shapeChild(0));
			nav.Close();
		}

		[Fact]
		public void FindHighlightsAndCountsNodes()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			TextBox find = TestHost.Get<TextBox>(nav, "textBox_Find");
			Label count = TestHost.Get<Label>(nav, "label_SelectedCount");
			find.Text = "mo";
			// Find ignores case, so "mo" marks the two Move nodes; the count of 0 for "sample"
			// shows the Sample.cs file node is not counted.
			Assert.Equal("2 selected node(s)", count.Text);
			Assert.NotEqual(Tree(nav).BackColor, TestHost.Node(Tree(nav), "Sample.cs", "Demo.Shapes", "Shape", "Move").BackColor);
			find.Text = "sample";
			Assert.Equal("0 selected node(s)", count.Text);
			find.Text = "s";
			Assert.Equal("4 selected node(s)", count.Text);
			TestHost.Get<CheckBox>(nav, "checkBox_Exactly").Checked = true;
			// With checkBox_Exactly checked the whole text must match, still ignoring case: "s"
			// finds nothing, while "shape" finds the class and its two Shape members.
			Assert.Equal("0 selected node(s)", count.Text);
			find.Text = "shape";
			Assert.Equal("3 selected node(s)", count.Text);
			nav.Close();
		}

		[Fact]
		public void StatusBarShowsTheSummary()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			StatusBarPanel status = TestHost.Get<StatusBarPanel>(nav, "statusBarPanel_Module");
			Func<string[], string> summary = path =>
			{
				Tree(nav).SelectedNode = TestHost.Node(Tree(nav), path);
				return status.Text;
			};
			// The summary is the kind, the modifiers, three spaces and the quoted name; Circle's
			// Reset adds "new" because it hides Shape's static Reset.
			Assert.Equal("method internal static   \"Reset\"", summary(new[] { "Sample.cs", "Demo.Shapes", "Shape", "Reset" }));
			Assert.Equal("method public static new   \"Reset\"", summary(new[] { "Sample.cs", "Demo.Shapes", "Circle", "Reset" }));
			Assert.Equal("field internal protected static   \"count\"", summary(new[] { "Sample.cs", "Demo.Shapes", "Shape", "count" }));
			Assert.Equal("field public const   \"Sides\"", summary(new[] { "Sample.cs", "Demo.Shapes", "Shape", "Sides" }));
			TreeNode[] moves = TestHost.Node(Tree(nav), "Sample.cs", "Demo.Shapes", "Shape").Nodes.Cast<TreeNode>().Where(n => n.Text == "Move").ToArray();
			// The two Move overloads are compared as a sorted pair, because this test does not fix
			// their order in the tree.
			Assert.Equal(new[] { "method public final overloaded   \"Move\"", "method public virtual(or override) overloaded   \"Move\"" },
				moves.Select(n => { Tree(nav).SelectedNode = n; return status.Text; }).OrderBy(t => t));
			Assert.Equal("property public final {Get;Set}  \"Name\"", summary(new[] { "Sample.cs", "Demo.Shapes", "Shape", "Name" }));
			nav.Close();
		}

		[Fact]
		public void RefreshSelectsTheNodeOfTheCursorLine()
		{
			Borland.Studio.ToolsAPI.OTAEditPos pos = new Borland.Studio.ToolsAPI.OTAEditPos();
			pos.Line = 23;
			TestHost.Host.View.CursorPos = pos;
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			Assert.Equal("Reset", Tree(nav).SelectedNode.Text);
			Assert.Equal("Shape", Tree(nav).SelectedNode.Parent.Text);
			pos.Line = 43;
			TestHost.Host.View.CursorPos = pos;
			TestHost.Key(nav, Keys.Control | Keys.R);
			Assert.Equal("Circle", Tree(nav).SelectedNode.Parent.Text);
			nav.Close();
		}

		[Fact]
		public void SavesTheTreeToTextAndHtml()
		{
			WinForm_SourceNavigator nav = TestHost.OpenSourceNavigator();
			// A fresh folder under the temp path keeps each run's files apart from those of
			// earlier runs.
			string dir = Path.Combine(Path.GetTempPath(), "elredor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string text = Path.Combine(dir, "tree.txt");
			TestHost.SaveAs(text, () => TestHost.Key(nav, Keys.Control | Keys.S));
			string[] lines = File.ReadAllLines(text);
			// The text file has one node per line, each level one tab deeper, starting at the file
			// node rather than the Source root.
			Assert.Equal("Sample.cs", lines[0]);
			Assert.Equal("\tDemo.Shapes", lines[1]);
			Assert.Contains("\t\t\tArea", lines);

			string html = Path.Combine(dir, "tree.html");
			TestHost.SaveAs(html, () => TestHost.Click(nav, "toolBarButton_SAVE_HTML"));
			string page = File.ReadAllText(html);
			Assert.Contains("<title>" + TestHost.Data("Sample.cs") + "</title>", page);
			// Icons are written as JPG files named by image index into a folder named after the
			// page plus ".JPG", and 119 such files are expected there.
			Assert.Contains("<img border=\"0\" src=\"tree.html.JPG\\" + Icon("_Method_Public_Abstract") + ".JPG\" width=\"16\" height=\"16\">" + Environment.NewLine + "Area", page);
			Assert.Equal(119, Directory.GetFiles(Path.Combine(dir, "tree.html.JPG"), "*.JPG").Length);
			nav.Close();
		}
	}
}
