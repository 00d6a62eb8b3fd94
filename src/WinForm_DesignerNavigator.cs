/*
 * Shows the current module's form designer as a tree of components. Selecting a node selects that
 * component in the designer and puts its site name and full type name in the status bar. Each time
 * the window is activated the tree is rebuilt: MyTreeRefresh starts at the root component,
 * ComponentNode nests sited controls under their parents, and the other components are placed
 * directly under the root. The toolbar and the Ctrl+R, Ctrl+T and Ctrl+O keys all go through
 * SkinRefresh. It sets stay-on-top and opacity from the two toggle buttons and the taskbar setting
 * from Common.MyOps, which the options dialog writes back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Resources;

namespace ElreDor
{
	/// <summary>
	/// Tree of the components in the current form's designer; choosing a node selects that
	/// component in the designer.
	/// </summary>
	public class WinForm_DesignerNavigator : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ToolBar toolBar_Designer;
		private System.Windows.Forms.ImageList imageList_TOOLBAR;
		private System.Windows.Forms.ToolBarButton toolBarButton_REFRESH;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR1;
		private System.Windows.Forms.ToolBarButton toolBarButton_STAYONTOP;
		private System.Windows.Forms.ToolBarButton toolBarButton_OPACITY;
		private System.Windows.Forms.ToolBarButton toolBarButton_OPTIONS;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR2;
		private System.Windows.Forms.ToolBarButton toolBarButton_ABOUT;
		private System.Windows.Forms.TreeView treeView_Designer;
		private System.Windows.Forms.StatusBar statusBar_Designer;
		private System.Windows.Forms.StatusBarPanel statusBarPanel_Component;

		public WinForm_DesignerNavigator()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ResourceManager resources = new ResourceManager(typeof(WinForm_DesignerNavigator));
			this.toolBar_Designer = new System.Windows.Forms.ToolBar();
			this.toolBarButton_REFRESH = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_STAYONTOP = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_OPACITY = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_OPTIONS = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_ABOUT = new System.Windows.Forms.ToolBarButton();
			this.imageList_TOOLBAR = new System.Windows.Forms.ImageList(this.components);
			this.treeView_Designer = new System.Windows.Forms.TreeView();
			this.statusBar_Designer = new System.Windows.Forms.StatusBar();
			this.statusBarPanel_Component = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel_Component)).BeginInit();
			this.SuspendLayout();
			// 
			// toolBar_Designer
			// 
			this.toolBar_Designer.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar_Designer.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							  this.toolBarButton_REFRESH,
																							  this.toolBarButton_SEPARATOR1,
																							  this.toolBarButton_STAYONTOP,
																							  this.toolBarButton_OPACITY,
																							  this.toolBarButton_OPTIONS,
																							  this.toolBarButton_SEPARATOR2,
																							  this.toolBarButton_ABOUT});
			this.toolBar_Designer.DropDownArrows = true;
			this.toolBar_Designer.ImageList = this.imageList_TOOLBAR;
			this.toolBar_Designer.Location = new System.Drawing.Point(0, 0);
			this.toolBar_Designer.Name = "toolBar_Designer";
			this.toolBar_Designer.ShowToolTips = true;
			this.toolBar_Designer.Size = new System.Drawing.Size(296, 28);
			this.toolBar_Designer.TabIndex = 1;
			this.toolBar_Designer.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_Designer_ButtonClick);
			// 
			// toolBarButton_REFRESH
			// 
			this.toolBarButton_REFRESH.ImageIndex = 0;
			this.toolBarButton_REFRESH.Tag = "0";
			this.toolBarButton_REFRESH.ToolTipText = "Refresh Designer Navigator (Ctrl+R)";
			// 
			// toolBarButton_SEPARATOR1
			// 
			this.toolBarButton_SEPARATOR1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButton_STAYONTOP
			// 
			this.toolBarButton_STAYONTOP.ImageIndex = 1;
			this.toolBarButton_STAYONTOP.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_STAYONTOP.Tag = "1";
			this.toolBarButton_STAYONTOP.ToolTipText = "Stay on Top (Ctrl+T)";
			// 
			// toolBarButton_OPACITY
			// 
			this.toolBarButton_OPACITY.ImageIndex = 2;
			this.toolBarButton_OPACITY.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_OPACITY.Tag = "2";
			this.toolBarButton_OPACITY.ToolTipText = "Opacity (Ctrl+O)";
			// 
			// toolBarButton_OPTIONS
			// 
			this.toolBarButton_OPTIONS.ImageIndex = 3;
			this.toolBarButton_OPTIONS.Tag = "3";
			this.toolBarButton_OPTIONS.ToolTipText = "Options";
			// 
			// toolBarButton_SEPARATOR2
			// 
			this.toolBarButton_SEPARATOR2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButton_ABOUT
			// 
			this.toolBarButton_ABOUT.ImageIndex = 4;
			this.toolBarButton_ABOUT.ToolTipText = "About";
			// 
			// imageList_TOOLBAR
			// 
			this.imageList_TOOLBAR.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList_TOOLBAR.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_TOOLBAR.ImageStream")));
			this.imageList_TOOLBAR.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeView_Designer
			// 
			this.treeView_Designer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeView_Designer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView_Designer.HideSelection = false;
			this.treeView_Designer.Location = new System.Drawing.Point(0, 28);
			this.treeView_Designer.Name = "treeView_Designer";
			this.treeView_Designer.Size = new System.Drawing.Size(296, 388);
			this.treeView_Designer.TabIndex = 0;
			this.treeView_Designer.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Designer_AfterSelect);
			// 
			// statusBar_Designer
			// 
			this.statusBar_Designer.Location = new System.Drawing.Point(0, 416);
			this.statusBar_Designer.Name = "statusBar_Designer";
			this.statusBar_Designer.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																								this.statusBarPanel_Component});
			this.statusBar_Designer.ShowPanels = true;
			this.statusBar_Designer.Size = new System.Drawing.Size(296, 22);
			this.statusBar_Designer.TabIndex = 2;
			// 
			// statusBarPanel_Component
			// 
			this.statusBarPanel_Component.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel_Component.Width = 280;
			// 
			// WinForm_DesignerNavigator
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 438);
			this.Controls.Add(this.treeView_Designer);
			this.Controls.Add(this.statusBar_Designer);
			this.Controls.Add(this.toolBar_Designer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "WinForm_DesignerNavigator";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ElreDor Designer Navigator";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WinForm_DesignerNavigator_KeyDown);
			this.Load += new System.EventHandler(this.WinForm_DesignerNavigator_Load);
			this.Activated += new System.EventHandler(this.WinForm_DesignerNavigator_Activated);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel_Component)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The tree is rebuilt every time the window is activated, so it follows the designer.
		/// </summary>
		private void WinForm_DesignerNavigator_Activated(object sender, System.EventArgs e)
		{
			this.MyTreeRefresh();
		}

		private void WinForm_DesignerNavigator_Load(object sender, System.EventArgs e)
		{
			// Only the taskbar setting is applied here, so the form stays non-topmost and fully
			// opaque until a button or key runs SkinRefresh.
			this.ShowInTaskbar = Common.MyOps.DesignerNavigator_ShowInTaskBar;
		}

		/// <summary>
		/// Rebuilds the tree from the current module's designer: the root component, the controls
		/// nested as their Controls hold them, and the other components under the root. With no
		/// designer the tree stays empty.
		/// </summary>
		protected void MyTreeRefresh()
		{
			try
			{
				// Clearing first keeps repeated activations from stacking copies of the tree. It
				// also drops the selected node and any expansion the user made.
				this.treeView_Designer.Nodes.Clear();
				IDesignerHost host = OTAUtils.CurrentDotNetModule.DesignerHost;
				if(host!=null && host.RootComponent!=null)
				{
					TreeNode root = this.ComponentNode(host.RootComponent);
					// Controls are skipped here because ComponentNode has already placed each
					// sited control under its parent. Every other component, such as an image
					// list, goes directly under the root.
					foreach(IComponent c in host.Container.Components)
						if(c!=host.RootComponent && !(c is Control)) root.Nodes.Add(this.ComponentNode(c));
					// The root joins the view only after all of its children are built. An
					// exception anywhere in the walk is swallowed by the empty catch and leaves
					// the tree empty.
					this.treeView_Designer.Nodes.Add(root);
				}
				if(Common.MyOps.DesignerNavigator_ExpandTrees) this.treeView_Designer.ExpandAll();
			}
			catch{}
		}

		/// <summary>
		/// The node for a component, holding the sited controls inside it.
		/// </summary>
		private TreeNode ComponentNode(IComponent c)
		{
			TreeNode tn = new TreeNode(c.Site.Name);
			tn.Tag = c;
			// Recurses through Controls: a form holding a panel holding a button gives three
			// nested nodes. An unsited child is left out, together with everything inside it.
			if(c is Control)
				foreach(Control child in ((Control)c).Controls)
					if(child.Site!=null) tn.Nodes.Add(this.ComponentNode(child));
			return tn;
		}

		private void treeView_Designer_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			IComponent c = (IComponent)e.Node.Tag;
			// Replaces the designer's selection with just this component. The cast of Tag holds
			// because ComponentNode sets Tag on every node.
			OTAUtils.SelectionService.SetSelectedComponents(new object[]{c});
			this.statusBarPanel_Component.Text = c.Site.Name+" ("+c.GetType().FullName+")";
		}

		#region Toolbar handler
		private void toolBar_Designer_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button==toolBarButton_REFRESH)
			{
				SkinRefresh();
				MyTreeRefresh();
			}
			else if(e.Button==toolBarButton_STAYONTOP || e.Button==toolBarButton_OPACITY)
			{
				// A click on a toggle button has already flipped its Pushed state, so SkinRefresh
				// only needs to read it.
				SkinRefresh();
			}
			else if(e.Button==toolBarButton_OPTIONS)
			{
				WinForm_Options FormOptions = new WinForm_Options(OptionsKind.Designer);
				if(this.TopMost) FormOptions.TopMost = true;
				if(FormOptions.ShowDialog()==DialogResult.OK)
				{
					Common.MyOps.DesignerNavigator_ExpandTrees = FormOptions.checkBox_ExpandTrees.Checked;
					Common.MyOps.DesignerNavigator_ShowInTaskBar = FormOptions.checkBox_ShowInTaskBar.Checked;
					// The spinner holds a percentage, so 80 is stored as 0.8.
					Common.MyOps.DesignerNavigator_OpacityValue = (double)FormOptions.numericUpDown_OpacityValue.Value/100;
					SkinRefresh();
				}
				FormOptions.Dispose();
			}
			else if(e.Button==toolBarButton_ABOUT)
			{
				WinForm_About FormAbout = new WinForm_About();
				if(this.TopMost) FormAbout.TopMost = true;
				FormAbout.ShowDialog();
				FormAbout.Dispose();
			}
		}
		#endregion

		/// <summary>
		/// Reapplies topmost, opacity and taskbar settings from the button states and options.
		/// </summary>
		private void SkinRefresh()
		{
			this.TopMost = this.toolBarButton_STAYONTOP.Pushed;
			// The stored opacity applies only while the opacity button is pushed. With the button
			// up, the window is opaque whatever the setting.
			if(this.toolBarButton_OPACITY.Pushed) this.Opacity = Common.MyOps.DesignerNavigator_OpacityValue;
			else this.Opacity = 1;
			this.ShowInTaskbar = Common.MyOps.DesignerNavigator_ShowInTaskBar;
		}

		#region Keyboard handler
		/// <summary>
		/// A key press does not toggle Pushed, so each toggle branch flips the button itself.
		/// </summary>
		private void WinForm_DesignerNavigator_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview lets the form see keys before the tree does. Any combination that holds
			// Ctrl passes this check, so Ctrl+Shift+R also refreshes.
			if(!e.Control) return;
			if(e.KeyCode==System.Windows.Forms.Keys.R)
			{
				SkinRefresh();
				MyTreeRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.T)
			{
				this.toolBarButton_STAYONTOP.Pushed = !this.toolBarButton_STAYONTOP.Pushed;
				SkinRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.O)
			{
				this.toolBarButton_OPACITY.Pushed = !this.toolBarButton_OPACITY.Pushed;
				SkinRefresh();
			}
		}
		#endregion
	}
}
