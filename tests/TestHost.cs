/*
 * Gives tests one shared host form, created lazily over Sample.cs and shown once, and helpers that
 * drive it. Private members are reached by reflection, and windows are opened through the host's
 * View menu. Keys and toolbar clicks are simulated by calling handlers named after the form or
 * toolbar. Tree nodes are found by their text, and modal dialogs are answered from a polling
 * timer. Parallel runs are turned off because all tests share this host and the static window
 * fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElreDor.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElreDor.Tests
{
	/// <summary>One host for the whole run, as the IDE registers the add-in once.</summary>
	public static class TestHost
	{
		private static HostForm host;

		public static HostForm Host
		{
			get
			{
				// The first access builds and shows the host; later accesses reuse it, so state
				// left by earlier tests carries over.
				if (host == null)
				{
					host = new HostForm(Data("Sample.cs"));
					host.Show();
				}
				return host;
			}
		}

		public static string Data(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
		}

		public static object Call(object target, string method, params object[] args)
		{
			// Passing a Type selects its static members with a null Invoke target; any other
			// object uses its runtime type.
			Type type = target as Type ?? target.GetType();
			return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.Invoke(target is Type ? null : target, args);
		}

		public static T Get<T>(object target, string field)
		{
			Type type = target as Type ?? target.GetType();
			return (T)type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.GetValue(target is Type ? null : target);
		}

		/// <summary>Loads the file into the host and opens a new window from its View menu item.</summary>
		public static T Open<T>(string file, string menuText, Type wizard, string field) where T : Form
		{
			// The file is reloaded only when a different file is current.
			if (Host.CurrentModule.FileName != Data(file)) Host.LoadFile(Data(file));
			// An earlier window still open in the wizard's static field is closed, so the click
			// must store a new, visible one.
			T old = Get<T>(wizard, field);
			if (old != null && !old.IsDisposed) old.Close();
			Host.ViewMenu.MenuItems.Cast<MenuItem>().First(i => i.Text == menuText).PerformClick();
			T form = Get<T>(wizard, field);
			Assert.NotSame(old, form);
			Assert.True(form.Visible);
			return form;
		}

		public static WinForm_SourceNavigator OpenSourceNavigator(string file = "Sample.cs")
		{
			WinForm_SourceNavigator nav = Open<WinForm_SourceNavigator>(file, "ElreDor Source Navigator", typeof(Wizard_SourceNavigator), "wSourceNavigator");
			Key(nav, Keys.Control | Keys.R);
			return nav;
		}

		public static void Key(Form form, Keys keys)
		{
			// Calls the "<form type>_KeyDown" handler directly, with the form as sender.
			Call(form, form.GetType().Name + "_KeyDown", form, new KeyEventArgs(keys));
		}

		public static void Click(Form form, string button)
		{
			ToolBarButton b = Get<ToolBarButton>(form, button);
			// A toggle button is flipped first, as a real click would do, before the "<toolbar
			// name>_ButtonClick" handler runs.
			if (b.Style == ToolBarButtonStyle.ToggleButton) b.Pushed = !b.Pushed;
			Call(form, b.Parent.Name + "_ButtonClick", b.Parent, new ToolBarButtonClickEventArgs(b));
		}

		/// <summary>The node reached from the tree's root through the given texts.</summary>
		public static TreeNode Node(TreeView tree, params string[] path)
		{
			// An empty path returns the first root; an unmatched text makes First throw.
			TreeNode node = tree.Nodes[0];
			foreach (string text in path)
				node = node.Nodes.Cast<TreeNode>().First(n => n.Text == text);
			return node;
		}

		/// <summary>Runs answer on the modal form of type T that action shows.</summary>
		public static void WithDialog<T>(Action<T> answer, Action action) where T : Form
		{
			// Ticks fire every 50 ms while the modal loop of action pumps messages; Dispose in
			// finally stops polling even if no dialog appears.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form is T && form.Visible && form.Modal) { timer.Stop(); answer((T)form); return; }
			};
			timer.Start();
			try { action(); } finally { timer.Dispose(); }
		}

		/// <summary>Answers the file dialog that action shows with the given path.</summary>
		public static void SaveAs(string path, Action action)
		{
			WithDialog<Form>(f =>
			{
				// Any visible modal form matches; its first drop-down combo box takes the path.
				f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				f.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
			}, action);
		}
	}
}
