// Stand-in for the IDE's main window, which cannot be had here: a View menu holding
// "Object Inspector" (ViewObjInspItem), a plain editor on one .cs file, and the services behind
// Borland.Studio.ToolsAPI. It registers them, then calls Registration.IDERegister() as the IDE does.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;

namespace ElreDor.Host
{
	/// <summary>
	/// Runs the add-in without the IDE. The window registers itself with BorlandIDE as the
	/// main-menu, splash, about-box, module and general service, then calls
	/// Registration.IDERegister, so the add-in's items land in this window's menu. AddMenuItem
	/// searches the whole menu tree for the item whose Name matches the reference and inserts the
	/// new item right after it; when none matches, the item goes at the end of the top menu.
	/// ProcessCmdKey turns each item's Shortcut into Keys and clicks the item. LoadFile replaces
	/// the editor text, makes a new HostModule and clears elided lines before raising
	/// FileNotification.
	/// </summary>
	public class HostForm : Form, IOTAMainMenuService, IOTASplashScreenService, IOTAAboutBoxService, IOTAModuleServices, IOTAService
	{
		public readonly TextBox Editor = new TextBox();
		public readonly HostEditView View;
		private readonly MainMenu mainMenu = new MainMenu();
		private readonly MenuItem viewMenu = new MenuItem("&View");
		private readonly StatusBar statusBar = new StatusBar();
		private readonly ArrayList menuItems = new ArrayList();
		private readonly StringBuilder aboutText = new StringBuilder();
		private HostModule module;

		public event FileNotificationHandler FileNotification;

		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new HostForm(args.Length > 0 ? args[0] : null));
		}

		public HostForm(string fileName)
		{
			Text = "IDE stand-in";
			Width = 800;
			Height = 600;
			Editor.Multiline = true;
			Editor.WordWrap = false;
			Editor.HideSelection = false;
			Editor.ScrollBars = ScrollBars.Both;
			Editor.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 10);
			Editor.Dock = DockStyle.Fill;
			Editor.Click += delegate { ShowStatus(); };
			Editor.KeyUp += delegate { ShowStatus(); };
			View = new HostEditView(this);

			MenuItem fileMenu = new MenuItem("&File");
			fileMenu.MenuItems.Add("&Open...", delegate { OpenFile(); });
			MenuItem objInsp = new MenuItem("Object Inspector");
			objInsp.Name = "ViewObjInspItem";
			viewMenu.MenuItems.Add(objInsp);
			MenuItem helpMenu = new MenuItem("&Help");
			helpMenu.MenuItems.Add("&About...", delegate { MessageBox.Show(this, aboutText.ToString(), "About"); });
			mainMenu.MenuItems.AddRange(new MenuItem[] { fileMenu, viewMenu, helpMenu });
			Menu = mainMenu;
			Controls.Add(Editor);
			Controls.Add(statusBar);

			if (fileName != null) LoadFile(fileName);
			BorlandIDE.AddService(typeof(IOTAMainMenuService), this);
			BorlandIDE.AddService(typeof(IOTASplashScreenService), this);
			BorlandIDE.AddService(typeof(IOTAAboutBoxService), this);
			BorlandIDE.AddService(typeof(IOTAModuleServices), this);
			BorlandIDE.AddService(typeof(IOTAService), this);
			Registration.IDERegister();
		}

		public MenuItem ViewMenu { get { return viewMenu; } }

		public string AboutText { get { return aboutText.ToString(); } }

		/// <summary>Shows what the add-in did to the editor: cursor line, marked block, elided lines, designer selection.</summary>
		public void ShowStatus()
		{
			statusBar.Text = "Line " + View.CursorPos.Line + "  " + View.Status + (module == null ? "" : module.DesignerStatus);
		}

		public string StatusText { get { return statusBar.Text; } }

		private void OpenFile()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "C# files|*.cs|All files|*.*";
			if (dialog.ShowDialog(this) == DialogResult.OK) LoadFile(dialog.FileName);
		}

		/// <summary>Opens the file in the editor as the current module and reports it to FileNotification.</summary>
		public void LoadFile(string fileName)
		{
			fileName = Path.GetFullPath(fileName);
			Editor.Text = File.ReadAllText(fileName).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
			Editor.Select(0, 0);
			module = new HostModule(this, fileName);
			Text = "IDE stand-in - " + fileName;
			View.UnElideAllBlocks();
			if (FileNotification != null)
				FileNotification(this, new FileNotificationEventArgs(OTAFileNotification.ofnFileOpened));
		}

		public IOTAModule CurrentModule { get { return module; } }

		public IOTAMenuItem AddMenuItem(string referenceName, OTAMenuItemLocation location, string name, string text, IntPtr bitmap)
		{
			MenuItem item = new MenuItem(text);
			item.Name = name;
			Menu parent = mainMenu;
			MenuItem reference = FindItem(mainMenu, referenceName, ref parent);
			parent.MenuItems.Add(reference == null ? parent.MenuItems.Count : reference.Index + 1, item);
			HostMenuItem hostItem = new HostMenuItem(item);
			menuItems.Add(hostItem);
			return hostItem;
		}

		private static MenuItem FindItem(Menu menu, string name, ref Menu parent)
		{
			foreach (MenuItem item in menu.MenuItems)
			{
				if (item.Name == name) { parent = menu; return item; }
				MenuItem found = FindItem(item, name, ref parent);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>A menu item's shortcut works as a key in this window.</summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			foreach (HostMenuItem item in menuItems)
				if (item.Shortcut != 0 && item.ShortcutKeys == keyData)
				{
					item.MenuItem.PerformClick();
					return true;
				}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		public void AddPluginBitmap(string caption, IntPtr bitmap, bool isUnregistered, string licenseStatus, string skuName)
		{
			aboutText.AppendLine("Splash: " + caption);
		}

		public int AddPluginInfo(string title, string description, IntPtr image, bool isUnregistered, string licenseStatus, string skuName)
		{
			aboutText.AppendLine(title + ":" + description);
			return aboutText.Length;
		}
	}

	/// <summary>Stand-in for an IDE menu item: a host menu item raising Executed when clicked.</summary>
	public class HostMenuItem : IOTAMenuItem
	{
		public readonly MenuItem MenuItem;
		private int shortcut;

		public event EventHandler Executed;

		public HostMenuItem(MenuItem item)
		{
			MenuItem = item;
			item.Click += delegate { if (Executed != null) Executed(this, EventArgs.Empty); };
		}

		public int Shortcut
		{
			get { return shortcut; }
			set { shortcut = value; }
		}

		/// <summary>The shortcut as Keys: key code, 0x2000 shift, 0x4000 ctrl, 0x8000 alt.</summary>
		public Keys ShortcutKeys
		{
			get
			{
				Keys keys = (Keys)(shortcut & 0xFF);
				if ((shortcut & 0x2000) != 0) keys |= Keys.Shift;
				if ((shortcut & 0x4000) != 0) keys |= Keys.Control;
				if ((shortcut & 0x8000) != 0) keys |= Keys.Alt;
				return keys;
			}
		}
	}
}
