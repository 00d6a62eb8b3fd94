/*
 * Shows the structure of the source open in the IDE editor as a tree of namespaces, types and
 * members, and lets the user jump to, elide or unelide those spots in the editor. On each
 * activation or refresh, MyTreeRefresh gets the code DOM from the current module and hands it to
 * CodeObjectProcessing to fill rootCodeElement's children. It then sorts that CodeElement model by
 * the static sort flags, mirrors it into MyTreeNode items, and fills NodesArray sorted by line so
 * the node under the editor cursor can be picked. The static flags drive both the comparer and the
 * node labels, so every change to them is followed by a full rebuild. A find box highlights nodes
 * by name, and the tree can be saved as indented text or as nested HTML lists with an icon folder.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.CodeDom;
using Borland.Studio.ToolsAPI;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Text;
using System.Net;

namespace ElreDor
{
	public partial class WinForm_SourceNavigator : System.Windows.Forms.Form
	{
		/// <summary>
		/// Number of nodes highlighted by the last find pass. FoundSelectionRefresh resets it to
		/// zero before SelectFound adds to it, then shows it in label_SelectedCount. It is static,
		/// so every instance of the form shares it.
		/// </summary>
		private static int SelectedCount = 0;
		/// <summary>
		/// Display and sort flags read by GenerateMyTreeNodes for labels and by
		/// CodeElement.CompareTo for order. They are static and shared by every instance; Load
		/// resets them to these defaults, and the toolbar and Ctrl shortcuts change them before a
		/// rebuild.
		/// </summary>
		public static bool ViewLinesFromText = false;
		public static bool ViewLineNums = false;
		/// <summary>
		/// Starts true to match the SORT_ALPHA button, which the designer creates pushed; the other
		/// sort and view buttons start unpushed, like their flags.
		/// </summary>
		public static bool SortAlpha = true;
		public static bool SortAccess = false;
		public static bool SortKind = false;

		/// <summary>
		/// Owns both image lists, which are built with this container, so Dispose releases them.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ToolBar toolBar_Source;
		private System.Windows.Forms.ImageList imageList_TOOLBAR;
		private System.Windows.Forms.ImageList imageList_CODEDOM;
		private System.Windows.Forms.ToolBarButton toolBarButton_REFRESH;
		private System.Windows.Forms.ToolBarButton toolBarButton_STAYONTOP;
		private System.Windows.Forms.ToolBarButton toolBarButton_OPACITY;
		private System.Windows.Forms.ToolBarButton toolBarButton_OPTIONS;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR1;

		private System.Windows.Forms.Panel panel_TreeViews;

		private System.Windows.Forms.TreeView treeView_CodeDOM;
		private System.Windows.Forms.StatusBar statusBar_Source;
		private System.Windows.Forms.StatusBarPanel statusBarPanel_Module;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR2;
		private System.Windows.Forms.ToolBarButton toolBarButton_ABOUT;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolBarButton toolBarButton_VIEW_EXTRACTION;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR3;
		private System.Windows.Forms.ToolBarButton toolBarButton_SORT_ALPHA;
		private System.Windows.Forms.ToolBarButton toolBarButton_SORT_ACCESS;
		private System.Windows.Forms.ToolBarButton toolBarButton_SORT_KIND;
		private System.Windows.Forms.ToolBarButton toolBarButton_VIEW_NUM;
		private System.Windows.Forms.ToolBarButton toolBarButton_SAVE;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR4;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR6;
		private System.Windows.Forms.SaveFileDialog saveFileDialog_SRC;
		private System.Windows.Forms.ToolBarButton toolBarButton_TOEDITOR;
		private System.Windows.Forms.ToolBarButton toolBarButton_SELECT_IN_EDITOR;
		private System.Windows.Forms.ToolBarButton toolBarButton_SAVE_HTML;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR7;
		private System.Windows.Forms.SaveFileDialog saveFileDialog_HTML;
		private System.Windows.Forms.TextBox textBox_Find;
		private System.Windows.Forms.CheckBox checkBox_Exactly;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ToolBarButton toolBarButton_ELIDE;
		private System.Windows.Forms.ToolBarButton toolBarButton_UNELIDE;
		private System.Windows.Forms.ToolBarButton toolBarButton_SEPARATOR8;
		private System.Windows.Forms.ToolBarButton toolBarButton_UNELIDE_ALL;
		private System.Windows.Forms.Label label_SelectedCount;

		/// <summary>
		/// Tree node tied to its CodeElement. The find, elide and navigation code casts tree nodes
		/// to this type without checks, so every node put into treeView_CodeDOM must be one. Its
		/// highlight state is separate from the tree's single selection and marks find matches by
		/// back colour.
		/// </summary>
		private class MyTreeNode : TreeNode, IComparable
		{
			private bool _MySelected = false;
			/// <summary>
			/// Captured from BackColor when the node is built, so clearing the highlight restores
			/// the node's original background.
			/// </summary>
			private Color _UnselectedColor;
			private Color _SelectedColor = Color.FromArgb(255, 170, 60);

			/// <summary>
			/// Element shown by this node. It is set right after construction in
			/// GenerateMyTreeNodes and read for its line, kind and name; CompareTo and the find
			/// code expect it to be set.
			/// </summary>
			public CodeElement ce;
			
			public MyTreeNode()
			{
				_UnselectedColor = this.BackColor;
			}
			public bool MySelected
			{
				get 
				{
					return _MySelected;
				}
				set 
				{
					// An unchanged value returns early, so UnselectFound does not repaint nodes
					// that are already clear.
					if(value==_MySelected) return;
					if(value) 
					{ 
						this.BackColor = _SelectedColor;
						// EnsureVisible expands every collapsed ancestor and scrolls the node into
						// view, so a match inside a collapsed branch opens that branch.
						if(!this.IsVisible) this.EnsureVisible();
					}
					else this.BackColor = _UnselectedColor;
					_MySelected = value;
				}
			}
			/// <summary>
			/// Orders nodes by source line for Array.Sort on NodesArray. Nodes whose element has no
			/// line (-1) sort before all numbered ones, which is why NodeByLine skips negative
			/// lines. Equal lines compare as 0.
			/// </summary>
			int IComparable.CompareTo(object obj)
			{
				MyTreeNode s = (MyTreeNode)obj;
				if(this.ce.Line>s.ce.Line) return 1;
				else if(this.ce.Line<s.ce.Line) return -1;
				else return 0;
			}
		}

		/// <summary>
		/// Every tree node, stored children before parents by InitNodesArray and then sorted by
		/// line so NodeByLine can find the element at the editor cursor. It is rebuilt on every
		/// refresh at the exact node count.
		/// </summary>
		private MyTreeNode[] NodesArray;
		/// <summary>
		/// Editor text split into lines by InitEditorLines. Index i holds line i+1, and
		/// InitElementQuotation relies on that offset.
		/// </summary>
		private StringCollection EditorLines = new StringCollection();

		/// <summary>
		/// Declaration order is the sort order when SortKind is on: earlier members sort first, so
		/// fields come before methods and classes come last. Reordering the members changes the
		/// tree order.
		/// </summary>
		private enum ElementKind
		{
			None,
			Root,
			Unit,
			Namespace,
			Field,
			Enum,
			Method,
			Delegate,
			Event,
			Property,
			Interface,
			Struct,
			Class
		}
		/// <summary>
		/// Modifier used for the status text and icon choice. GetElementScope in this class returns
		/// every value here except Const.
		/// </summary>
		private enum ElementScope
		{
			None,
			Abstract,
			Virtual,
			Final,
			Static,
			Override,
			Const
		}
		/// <summary>
		/// Declaration order is the sort order under SortAccess: Private sorts first and Public
		/// last.
		/// </summary>
		private enum ElementAccess
		{
			None,
			Private,
			Protected,
			InternalProtected,
			Internal,
			Public
		}
		/// <summary>
		/// Two-valued flags for the new modifier, overloading and property accessors.
		/// InitElementInfo reads all of them, and InitImageIndex reads the accessor flags.
		/// </summary>
		private enum ElementNew
		{
			None,
			New
		}
		private enum ElementOverloaded
		{
			None,
			Overloaded
		}
		private enum ElementHasSet
		{
			None,
			Set
		}
		private enum ElementHasGet
		{
			None,
			Get
		}
		/// <summary>
		/// One node of the intermediate model built from the code DOM before any tree node exists.
		/// Its children sit in Elements, and its comparer reads the static sort flags, so sorting
		/// must happen after the flags are set and before GenerateMyTreeNodes copies the order into
		/// the tree.
		/// </summary>
		private class CodeElement:IComparable
		{
			public CodeObject CObj = null;
			public int Line = -1;
			/// <summary>
			/// Alternative line. Navigation and eliding use the larger of Line and DummyLine, so
			/// either may carry the position.
			/// </summary>
			public int DummyLine = -1;
			public ElementKind Kind = ElementKind.None;
			public ElementScope Scope = ElementScope.None;
			public ElementAccess Access = ElementAccess.None;
			public ElementNew New = ElementNew.None;
			public ElementOverloaded Overloaded = ElementOverloaded.None;
			public ElementHasSet HasSet = ElementHasSet.None;
			public ElementHasGet HasGet = ElementHasGet.None;
			/// <summary>
			/// Plain name. It is the label, the sort key under SortAlpha and the target of the find
			/// box.
			/// </summary>
			public string ElementName = "";
			/// <summary>
			/// Source excerpt from InitElementQuotation. In extraction mode it is shown instead of
			/// the name when it is not empty.
			/// </summary>
			public string ElementQuotation = "";
			/// <summary>
			/// Status-bar text from InitElementInfo, shown when the node is selected.
			/// </summary>
			public string ElementInfo = "";
			/// <summary>
			/// A value from ImageIndexes, used directly as the node's image index.
			/// </summary>
			public int ImageIndex = 0;
			/// <summary>
			/// Child CodeElements, kept in build order until Sort runs.
			/// </summary>
			public ArrayList Elements = new ArrayList();

			public CodeElement(){}
			public CodeElement(ElementKind ek)
			{
				this.Kind = ek;
			}

			/// <summary>
			/// Picks one of seven orderings from the three static flags. Kind and Access compare by
			/// enum declaration order and names by String.CompareTo. With all three on, Kind
			/// decides first, then Access, then name. So a public field sorts before a private
			/// method, because Field precedes Method, and between two private methods "Alpha" comes
			/// before "Beta".
			/// </summary>
			int IComparable.CompareTo(object obj)
			{
				CodeElement s = (CodeElement)obj;
				if(SortAlpha && SortAccess && SortKind) 
				{
					if(this.Kind<s.Kind) return -1;
					else if(this.Kind>s.Kind) return 1;
					else if(this.Kind==s.Kind)
					{
						if(this.Access<s.Access) return -1;
						else if(this.Access>s.Access) return 1;
						else if(this.Access==s.Access) 
							return this.ElementName.CompareTo(s.ElementName);							
					}
					else return 0;
				}
				// Access, then name: private members come before public ones, and ties are broken
				// by name.
				if(SortAlpha && SortAccess && !SortKind) 
				{
					if(this.Access<s.Access) return -1;
					else if(this.Access>s.Access) return 1;
					else if(this.Access==s.Access) 
						return this.ElementName.CompareTo(s.ElementName);							
					else return 0;
				}
				if(SortAlpha && !SortAccess && SortKind) 
				{
					if(this.Kind<s.Kind) return -1;
					else if(this.Kind>s.Kind) return 1;
					else if(this.Kind==s.Kind)
						return this.ElementName.CompareTo(s.ElementName);							
					else return 0;
				}
				if(SortAlpha && !SortAccess && !SortKind) 
					return this.ElementName.CompareTo(s.ElementName);							
				// Without SortAlpha, elements tied on the active keys compare equal.
				if(!SortAlpha && SortAccess && SortKind) 
				{
					if(this.Kind<s.Kind) return -1;
					else if(this.Kind>s.Kind) return 1;
					else if(this.Kind==s.Kind)
					{
						if(this.Access<s.Access) return -1;
						else if(this.Access>s.Access) return 1;
						else if(this.Access==s.Access) 
							return 0;							
					}
					else return 0;
				}
				if(!SortAlpha && SortAccess && !SortKind) 
				{
					if(this.Access<s.Access) return -1;
					else if(this.Access>s.Access) return 1;
					else if(this.Access==s.Access) 
						return 0;							
					else return 0;
				}
				if(!SortAlpha && !SortAccess && SortKind) 
				{
					if(this.Kind<s.Kind) return -1;
					else if(this.Kind>s.Kind) return 1;
					else if(this.Kind==s.Kind)
						return 0;							
					else return 0;
				}
				// With all flags off, every pair compares equal. ArrayList.Sort is not a stable
				// sort, so siblings are not guaranteed to keep their build order in this case.
				return 0;
			}
			/// <summary>
			/// Sorts this level and then recurses into each child, so one call on the root orders
			/// the whole model.
			/// </summary>
			public void Sort()
			{
				this.Elements.Sort();
				for(int i=0;i<this.Elements.Count;i++)((CodeElement)this.Elements[i]).Sort();
			}
		}

		/// <summary>
		/// Root of the model, reused by every refresh: MyTreeRefresh clears its children and sets
		/// its name and icon before rebuilding. Its Line stays -1, so the top node never gets a
		/// line number.
		/// </summary>
		private CodeElement rootCodeElement = new CodeElement(ElementKind.Root);

		/// <summary>
		/// Each value is passed directly as an index into imageList_CODEDOM and into the icon file
		/// names of the HTML export, so the order must match the image strip. _Unknown is 0,
		/// _Method_Public_Virtual is 75, and _Source, the last, is 118. Inserting a member shifts
		/// every icon after it.
		/// </summary>
		private enum ImageIndexes:int{
			_Unknown=0,
			_Class_Internal,
			_Class_Private,
			_Class_Protected,
			_Class_Public,
			_Delegate_Internal,
			_Delegate_Internal_Static,
			_Delegate_InternalProtected,
			_Delegate_InternalProtected_Static,
			_Delegate_Private,
			_Delegate_Private_Static,
			_Delegate_Protected,
			_Delegate_Protected_Static,
			_Delegate_Public,
			_Delegate_Public_Static,
			_Enum_Internal,
			_Enum_Internal_Static,
			_Enum_InternalProtected,
			_Enum_InternalProtected_Static,
			_Enum_Private,
			_Enum_Private_Static,
			_Enum_Protected,
			_Enum_Protected_Static,
			_Enum_Public,
			_Enum_Public_Static,
			_Event_Internal,
			_Event_Internal_Static,
			_Event_InternalProtected,
			_Event_InternalProtected_Static,
			_Event_Private,
			_Event_Private_Static,
			_Event_Protected,
			_Event_Protected_Static,
			_Event_Public,
			_Event_Public_Static,
			_Field_Internal,
			_Field_Internal_Static,
			_Field_InternalProtected,
			_Field_InternalProtected_Static,
			_Field_Private,
			_Field_Private_Static,
			_Field_Protected,
			_Field_Protected_Static,
			_Field_Public,
			_Field_Public_Static,
			_Interface,
			_Method_Internal,
			_Method_Internal_Abstract,
			_Method_Internal_Final,
			_Method_Internal_Override,
			_Method_Internal_Static,
			_Method_Internal_Virtual,
			_Method_InternalProtected,
			_Method_InternalProtected_Abstract,
			_Method_InternalProtected_Final,
			_Method_InternalProtected_Override,
			_Method_InternalProtected_Static,
			_Method_InternalProtected_Virtual,
			_Method_Private,
			_Method_Private_Abstract,
			_Method_Private_Final,
			_Method_Private_Override,
			_Method_Private_Static,
			_Method_Private_Virtual,
			_Method_Protected,
			_Method_Protected_Abstract,
			_Method_Protected_Final,
			_Method_Protected_Override,
			_Method_Protected_Static,
			_Method_Protected_Virtual,
			_Method_Public,
			_Method_Public_Abstract,
			_Method_Public_Final,
			_Method_Public_Override,
			_Method_Public_Static,
			_Method_Public_Virtual,
			_Namespace,	
			_Property_Internal_Get,
			_Property_Internal_Get_Static,
			_Property_Internal_Set,
			_Property_Internal_Set_Static,
			_Property_Internal_SetGet,
			_Property_Internal_SetGet_Static,
			_Property_InternalProtected_Get,
			_Property_InternalProtected_Get_Static,
			_Property_InternalProtected_Set,
			_Property_InternalProtected_Set_Static,
			_Property_InternalProtected_SetGet,
			_Property_InternalProtected_SetGet_Static,
			_Property_Private_Get,
			_Property_Private_Get_Static,
			_Property_Private_Set,
			_Property_Private_Set_Static,
			_Property_Private_SetGet,
			_Property_Private_SetGet_Static,
			_Property_Protected_Get,
			_Property_Protected_Get_Static,
			_Property_Protected_Set,
			_Property_Protected_Set_Static,
			_Property_Protected_SetGet,
			_Property_Protected_SetGet_Static,
			_Property_Public_Get,
			_Property_Public_Get_Static,
			_Property_Public_Set,
			_Property_Public_Set_Static,
			_Property_Public_SetGet,
			_Property_Public_SetGet_Static,
			_Struct_Internal,
			_Struct_Internal_Static,
			_Struct_InternalProtected,
			_Struct_InternalProtected_Static,
			_Struct_Private,
			_Struct_Private_Static,
			_Struct_Protected,
			_Struct_Protected_Static,
			_Struct_Public,
			_Struct_Public_Static,
			_Unit,
			_Source		
		};
		
		/// <summary>
		/// Editor file name the tree was last built for. The click and after-select handlers
		/// rebuild when the editor has moved to another file.
		/// </summary>
		private string RefreshFileName = "";

		/// <summary>
		/// The tree stays empty until the form is activated, which triggers the first
		/// MyTreeRefresh.
		/// </summary>
		public WinForm_SourceNavigator()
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
			ResourceManager resources = new ResourceManager(typeof(WinForm_SourceNavigator));
			this.imageList_CODEDOM = new System.Windows.Forms.ImageList(this.components);
			this.toolBar_Source = new System.Windows.Forms.ToolBar();
			this.toolBarButton_REFRESH = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_VIEW_EXTRACTION = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_VIEW_NUM = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR4 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SORT_ALPHA = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SORT_ACCESS = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SORT_KIND = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR6 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_UNELIDE_ALL = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_ELIDE = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_UNELIDE = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR8 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_STAYONTOP = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_OPACITY = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_OPTIONS = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SAVE = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SAVE_HTML = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR3 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SELECT_IN_EDITOR = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_TOEDITOR = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_SEPARATOR7 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_ABOUT = new System.Windows.Forms.ToolBarButton();
			this.imageList_TOOLBAR = new System.Windows.Forms.ImageList(this.components);
			this.panel_TreeViews = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.treeView_CodeDOM = new System.Windows.Forms.TreeView();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label_SelectedCount = new System.Windows.Forms.Label();
			this.checkBox_Exactly = new System.Windows.Forms.CheckBox();
			this.textBox_Find = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.statusBar_Source = new System.Windows.Forms.StatusBar();
			this.statusBarPanel_Module = new System.Windows.Forms.StatusBarPanel();
			this.saveFileDialog_SRC = new System.Windows.Forms.SaveFileDialog();
			this.saveFileDialog_HTML = new System.Windows.Forms.SaveFileDialog();
			this.panel_TreeViews.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel_Module)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList_CODEDOM
			// 
			this.imageList_CODEDOM.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList_CODEDOM.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_CODEDOM.ImageStream")));
			this.imageList_CODEDOM.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// toolBar_Source
			// 
			this.toolBar_Source.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar_Source.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							  this.toolBarButton_REFRESH,
																							  this.toolBarButton_SEPARATOR1,
																							  this.toolBarButton_VIEW_EXTRACTION,
																							  this.toolBarButton_VIEW_NUM,
																							  this.toolBarButton_SEPARATOR4,
																							  this.toolBarButton_SORT_ALPHA,
																							  this.toolBarButton_SORT_ACCESS,
																							  this.toolBarButton_SORT_KIND,
																							  this.toolBarButton_SEPARATOR6,
																							  this.toolBarButton_UNELIDE_ALL,
																							  this.toolBarButton_ELIDE,
																							  this.toolBarButton_UNELIDE,
																							  this.toolBarButton_SEPARATOR8,
																							  this.toolBarButton_STAYONTOP,
																							  this.toolBarButton_OPACITY,
																							  this.toolBarButton_OPTIONS,
																							  this.toolBarButton_SEPARATOR2,
																							  this.toolBarButton_SAVE,
																							  this.toolBarButton_SAVE_HTML,
																							  this.toolBarButton_SEPARATOR3,
																							  this.toolBarButton_SELECT_IN_EDITOR,
																							  this.toolBarButton_TOEDITOR,
																							  this.toolBarButton_SEPARATOR7,
																							  this.toolBarButton_ABOUT});
			this.toolBar_Source.DropDownArrows = true;
			this.toolBar_Source.ImageList = this.imageList_TOOLBAR;
			this.toolBar_Source.Location = new System.Drawing.Point(0, 0);
			this.toolBar_Source.Name = "toolBar_Source";
			this.toolBar_Source.ShowToolTips = true;
			this.toolBar_Source.Size = new System.Drawing.Size(456, 28);
			this.toolBar_Source.TabIndex = 1;
			this.toolBar_Source.TabStop = true;
			this.toolBar_Source.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_Source_ButtonClick);
			// 
			// toolBarButton_REFRESH
			// 
			this.toolBarButton_REFRESH.ImageIndex = 0;
			this.toolBarButton_REFRESH.Tag = "0";
			this.toolBarButton_REFRESH.ToolTipText = "Refresh Source Navigator (Ctrl+R)";
			// 
			// toolBarButton_SEPARATOR1
			// 
			this.toolBarButton_SEPARATOR1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButton_VIEW_EXTRACTION
			// 
			this.toolBarButton_VIEW_EXTRACTION.ImageIndex = 5;
			this.toolBarButton_VIEW_EXTRACTION.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_VIEW_EXTRACTION.ToolTipText = "Extraction mode (Ctrl+E)";
			// 
			// toolBarButton_VIEW_NUM
			// 
			this.toolBarButton_VIEW_NUM.ImageIndex = 9;
			this.toolBarButton_VIEW_NUM.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_VIEW_NUM.ToolTipText = "View line numbers (Ctrl+N)";
			// 
			// toolBarButton_SEPARATOR4
			// 
			this.toolBarButton_SEPARATOR4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButton_SORT_ALPHA
			// 
			this.toolBarButton_SORT_ALPHA.ImageIndex = 6;
			this.toolBarButton_SORT_ALPHA.Pushed = true;
			this.toolBarButton_SORT_ALPHA.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_SORT_ALPHA.ToolTipText = "Sort by alphabet (Ctrl+1)";
			// 
			// toolBarButton_SORT_ACCESS
			// 
			this.toolBarButton_SORT_ACCESS.ImageIndex = 7;
			this.toolBarButton_SORT_ACCESS.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_SORT_ACCESS.ToolTipText = "Sort by object access (Ctrl+2)";
			// 
			// toolBarButton_SORT_KIND
			// 
			this.toolBarButton_SORT_KIND.ImageIndex = 8;
			this.toolBarButton_SORT_KIND.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_SORT_KIND.ToolTipText = "Sort by object kind (Ctrl+3)";
			// 
			// toolBarButton_SEPARATOR6
			// 
			this.toolBarButton_SEPARATOR6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButton_UNELIDE_ALL
			// 
			this.toolBarButton_UNELIDE_ALL.ImageIndex = 16;
			this.toolBarButton_UNELIDE_ALL.ToolTipText = "Unelide all in editor";
			// 
			// toolBarButton_ELIDE
			// 
			this.toolBarButton_ELIDE.ImageIndex = 14;
			this.toolBarButton_ELIDE.ToolTipText = "Elide current editor level";
			// 
			// toolBarButton_UNELIDE
			// 
			this.toolBarButton_UNELIDE.ImageIndex = 15;
			this.toolBarButton_UNELIDE.ToolTipText = "Unelide current editor level";
			// 
			// toolBarButton_SEPARATOR8
			// 
			this.toolBarButton_SEPARATOR8.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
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
			// toolBarButton_SAVE
			// 
			this.toolBarButton_SAVE.ImageIndex = 10;
			this.toolBarButton_SAVE.ToolTipText = "Save source tree to text-file (Ctrl+S)";
			// 
			// toolBarButton_SAVE_HTML
			// 
			this.toolBarButton_SAVE_HTML.ImageIndex = 13;
			this.toolBarButton_SAVE_HTML.ToolTipText = "Save source tree to html-file";
			// 
			// toolBarButton_SEPARATOR3
			// 
			this.toolBarButton_SEPARATOR3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButton_SELECT_IN_EDITOR
			// 
			this.toolBarButton_SELECT_IN_EDITOR.ImageIndex = 12;
			this.toolBarButton_SELECT_IN_EDITOR.ToolTipText = "Select editor line (Enter or Dbl.Click)";
			// 
			// toolBarButton_TOEDITOR
			// 
			this.toolBarButton_TOEDITOR.ImageIndex = 11;
			this.toolBarButton_TOEDITOR.ToolTipText = "Exit to editor (Esc)";
			// 
			// toolBarButton_SEPARATOR7
			// 
			this.toolBarButton_SEPARATOR7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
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
			// panel_TreeViews
			// 
			this.panel_TreeViews.Controls.Add(this.panel1);
			this.panel_TreeViews.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_TreeViews.Location = new System.Drawing.Point(0, 28);
			this.panel_TreeViews.Name = "panel_TreeViews";
			this.panel_TreeViews.Size = new System.Drawing.Size(456, 388);
			this.panel_TreeViews.TabIndex = 0;
			this.panel_TreeViews.TabStop = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(456, 388);
			this.panel1.TabIndex = 0;
			this.panel1.TabStop = true;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.treeView_CodeDOM);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 24);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(456, 364);
			this.panel3.TabIndex = 0;
			this.panel3.TabStop = true;
			// 
			// treeView_CodeDOM
			// 
			this.treeView_CodeDOM.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeView_CodeDOM.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView_CodeDOM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.treeView_CodeDOM.ForeColor = System.Drawing.Color.Black;
			this.treeView_CodeDOM.HideSelection = false;
			this.treeView_CodeDOM.ImageList = this.imageList_CODEDOM;
			this.treeView_CodeDOM.Location = new System.Drawing.Point(0, 0);
			this.treeView_CodeDOM.Name = "treeView_CodeDOM";
			this.treeView_CodeDOM.Size = new System.Drawing.Size(456, 364);
			this.treeView_CodeDOM.TabIndex = 0;
			this.treeView_CodeDOM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView_CodeDOM_KeyDown);
			this.treeView_CodeDOM.Click += new System.EventHandler(this.treeView_CodeDOM_Click);
			this.treeView_CodeDOM.DoubleClick += new System.EventHandler(this.treeView_CodeDOM_DoubleClick);
			this.treeView_CodeDOM.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_CodeDOM_AfterSelect);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label_SelectedCount);
			this.panel2.Controls.Add(this.checkBox_Exactly);
			this.panel2.Controls.Add(this.textBox_Find);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(456, 24);
			this.panel2.TabIndex = 1;
			this.panel2.TabStop = true;
			// 
			// label_SelectedCount
			// 
			this.label_SelectedCount.Dock = System.Windows.Forms.DockStyle.Left;
			this.label_SelectedCount.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.label_SelectedCount.Location = new System.Drawing.Point(288, 0);
			this.label_SelectedCount.Name = "label_SelectedCount";
			this.label_SelectedCount.Size = new System.Drawing.Size(112, 24);
			this.label_SelectedCount.TabIndex = 3;
			this.label_SelectedCount.Text = "0 selected node(s)";
			this.label_SelectedCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// checkBox_Exactly
			// 
			this.checkBox_Exactly.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBox_Exactly.Dock = System.Windows.Forms.DockStyle.Left;
			this.checkBox_Exactly.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.checkBox_Exactly.Location = new System.Drawing.Point(216, 0);
			this.checkBox_Exactly.Name = "checkBox_Exactly";
			this.checkBox_Exactly.Size = new System.Drawing.Size(72, 24);
			this.checkBox_Exactly.TabIndex = 1;
			this.checkBox_Exactly.Text = "Exactly";
			this.checkBox_Exactly.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.checkBox_Exactly.CheckedChanged += new System.EventHandler(this.checkBox_Exactly_CheckedChanged);
			// 
			// textBox_Find
			// 
			this.textBox_Find.Dock = System.Windows.Forms.DockStyle.Left;
			this.textBox_Find.Location = new System.Drawing.Point(80, 0);
			this.textBox_Find.Name = "textBox_Find";
			this.textBox_Find.Size = new System.Drawing.Size(136, 20);
			this.textBox_Find.TabIndex = 0;
			this.textBox_Find.Text = "";
			this.textBox_Find.TextChanged += new System.EventHandler(this.textBox_Find_TextChanged);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Left;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 24);
			this.label1.TabIndex = 3;
			this.label1.Text = "Select nodes:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// statusBar_Source
			// 
			this.statusBar_Source.Location = new System.Drawing.Point(0, 416);
			this.statusBar_Source.Name = "statusBar_Source";
			this.statusBar_Source.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																								this.statusBarPanel_Module});
			this.statusBar_Source.ShowPanels = true;
			this.statusBar_Source.Size = new System.Drawing.Size(456, 22);
			this.statusBar_Source.TabIndex = 17;
			// 
			// statusBarPanel_Module
			// 
			this.statusBarPanel_Module.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel_Module.Width = 440;
			// 
			// saveFileDialog_SRC
			// 
			this.saveFileDialog_SRC.DefaultExt = "txt";
			this.saveFileDialog_SRC.Filter = "Txt files|*.txt";
			this.saveFileDialog_SRC.Title = "Save Source Navigator Tree to text-file";
			// 
			// saveFileDialog_HTML
			// 
			this.saveFileDialog_HTML.DefaultExt = "html";
			this.saveFileDialog_HTML.Filter = "HTML- files|*.html";
			this.saveFileDialog_HTML.Title = "Save Source Navigator Tree to html-file";
			// 
			// WinForm_SourceNavigator
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 438);
			this.Controls.Add(this.panel_TreeViews);
			this.Controls.Add(this.statusBar_Source);
			this.Controls.Add(this.toolBar_Source);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(50, 50);
			this.Name = "WinForm_SourceNavigator";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ElreDor Source Navigator";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WinForm_SourceNavigator_KeyDown);
			this.Load += new System.EventHandler(this.WinForm_SourceNavigator_Load);
			this.Activated += new System.EventHandler(this.WinForm_SourceNavigator_Activated);
			this.Deactivate += new System.EventHandler(this.WinForm_SourceNavigator_Deactivate);
			this.panel_TreeViews.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel_Module)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs a full rebuild each time the form gains focus, so returning from the editor shows
		/// the current file and cursor position.
		/// </summary>
		private void WinForm_SourceNavigator_Activated(object sender, System.EventArgs e)
		{
			this.MyTreeRefresh();
		}

		private void WinForm_SourceNavigator_Deactivate(object sender, System.EventArgs e)
		{
		}

		private void WinForm_SourceNavigator_Load(object sender, System.EventArgs e)
		{
			// Taskbar presence comes from the saved options. The static view and sort flags are
			// reset to the designer's initial button states, because an earlier instance may have
			// changed them.
			this.ShowInTaskbar = Common.MyOps.SourceNavigator_ShowInTaskBar;
			WinForm_SourceNavigator.ViewLinesFromText = false;
			WinForm_SourceNavigator.ViewLineNums = false;
			WinForm_SourceNavigator.SortAlpha = true;
			WinForm_SourceNavigator.SortAccess = false;
			WinForm_SourceNavigator.SortKind = false;
		}
		/// <summary>
		/// Rebuilds everything from the current editor: model, tree, find highlights, the
		/// line-sorted node array and the cursor selection. The order matters. EditorLines is
		/// refilled before the DOM is processed, the model is sorted before nodes are generated,
		/// and highlights are applied before the cursor node is chosen. Any exception stops the
		/// rebuild part way and is swallowed.
		/// </summary>
		protected void MyTreeRefresh()
		{
			IOTACodeDomFile codeFile;
			CodeObject co = null;
			MyTreeNode mtn;

			try
			{
				// Recorded first so later clicks can tell whether the editor has switched files.
				RefreshFileName = OTAUtils.CurrentEditorFileName;
				string editorText = OTAUtils.CurrentSourceEditorText;

				treeView_CodeDOM.Nodes.Clear();
				rootCodeElement.Elements.Clear();
				this.rootCodeElement.ImageIndex = (int)ImageIndexes._Source;
				this.rootCodeElement.ElementName = "Source";
				// The DOM comes from the current module's provider service. If there is no
				// provider, or the DOM is null, the tree stays empty and the steps below run on
				// zero nodes.
				IOTACodeDomProvider cdp = (IOTACodeDomProvider)OTAUtils.CurrentModule.GetService(typeof(IOTACodeDomProvider));
				if(cdp!=null)
				{
					codeFile = cdp.CodeDomFile;
					co = codeFile.GetDom();
					if(co!=null)
					{
						this.InitEditorLines();
						// The DOM is walked into the root's child list, then sorting applies the
						// current flags to every level.
						this.CodeObjectProcessing(this.rootCodeElement.Elements, co);
						this.rootCodeElement.Sort();
						mtn = GenerateMyTreeNodes(this.rootCodeElement);
						treeView_CodeDOM.Nodes.Clear();
						treeView_CodeDOM.Nodes.Add(mtn);
					}
				}
				// Expanding happens before the find pass; matches in branches left collapsed are
				// opened by MySelected anyway.
				if(Common.MyOps.SourceNavigator_ExpandTrees) this.treeView_CodeDOM.ExpandAll();
				FoundSelectionRefresh();

				// Sized by GetNodeCount(true), which counts nodes at every depth, so
				// InitNodesArray fills it exactly.
				this.NodesArray = new MyTreeNode[this.treeView_CodeDOM.GetNodeCount(true)];
				int index=0;
				this.InitNodesArray(treeView_CodeDOM.Nodes,ref index);
				Array.Sort(this.NodesArray);

				// Selects the node whose element starts at or above the cursor line and before the
				// next element, so the tree follows the editor position.
				MyTreeNode mTN = this.NodeByLine(OTAUtils.CurrentEditView.CursorPos.Line);
				if(mTN!=null)
				{
					this.treeView_CodeDOM.SelectedNode = mTN;
					mTN.EnsureVisible();
				}
				// With nothing selected, the tree scrolls to its top node.
				if(this.treeView_CodeDOM.Nodes.Count>0 && this.treeView_CodeDOM.SelectedNode==null) this.treeView_CodeDOM.Nodes[0].EnsureVisible();
			}
			catch{}
		}

		private MyTreeNode NodeByLine(int Line)
		{
			int NodesCount = this.NodesArray.Length;
			for(int i=0;i<this.NodesArray.Length;i++)
			{
				if(this.NodesArray[i].ce.Line<0) continue;
				if(Line>= this.NodesArray[i].ce.Line)
					if(i==(NodesCount-1) || Line<this.NodesArray[i+1].ce.Line)
						return this.NodesArray[i];
			}
			return null;
		}

		/// <summary>
		/// Walks the tree depth-first and stores each node after its children. Index is passed by
		/// reference so all recursive calls share one position. The resulting order is replaced by
		/// the sort afterwards.
		/// </summary>
		private void InitNodesArray(TreeNodeCollection Nodes, ref int Index)
		{
			for(int i=0;i<Nodes.Count;i++)
			{
				this.InitNodesArray(Nodes[i].Nodes,ref Index);
				this.NodesArray[Index] = (MyTreeNode)Nodes[i];
				Index++;
			}
		}
		
		/// <summary>
		/// Writes one line per node, indented by one tab per level. It is called with level -1 and
		/// root true: the top node writes no text, its children get level 0 and no tab,
		/// grandchildren get one tab, and so on.
		/// </summary>
		private void SaveNodesToFile(StreamWriter sw,int level,TreeNodeCollection nodes,bool root)
		{
			for(int i=0;i<nodes.Count;i++)
			{
				for(int l=1;l<=level;l++)sw.Write("\t");
				if(!root) sw.WriteLine(nodes[i].Text);
				SaveNodesToFile(sw,level+1,nodes[i].Nodes,false);
			}
		}

		/// <summary>
		/// Emits each node as an li holding its icon and HTML-encoded label, with children in a
		/// nested ul. Nodes at the top level are labelled "Source tree" instead of their own text.
		/// The icon path is img_dir, a backslash and the node's image index with .JPG, relative to
		/// the HTML file, so it points into the folder SaveTreeToHtmlFile writes.
		/// </summary>
		private void SaveNodesToHtmlFile(StreamWriter sw, int level, TreeNodeCollection nodes,bool root,string img_dir)
		{
			for(int i=0;i<nodes.Count;i++)
			{
				sw.Write("<li>\r\n");
				sw.WriteLine("<img border=\"0\" src=\""+img_dir+"\\"+Convert.ToString(nodes[i].ImageIndex)+".JPG\" width=\"16\" height=\"16\">");
				if(root)sw.WriteLine("Source tree"); else sw.WriteLine(WebUtility.HtmlEncode(nodes[i].Text));
				if(nodes[i].Nodes.Count>0)
				{
					sw.Write("<ul>\r\n");
					SaveNodesToHtmlFile(sw,level+1,nodes[i].Nodes,false,img_dir);
					sw.Write("</ul>\r\n");
				}
				sw.Write("</li>\r\n");
			}
		}

		/// <summary>
		/// Asks for a file and overwrites it with the indented tree; Cancel writes nothing. ASCII
		/// encoding turns any non-ASCII character in a label into '?'.
		/// </summary>
		private void SaveTreeToFile()
		{
			if(this.saveFileDialog_SRC.ShowDialog()==DialogResult.OK)
			{
				StreamWriter sw = new StreamWriter(this.saveFileDialog_SRC.FileName,false,Encoding.ASCII);
				this.SaveNodesToFile(sw, -1, this.treeView_CodeDOM.Nodes,true);
				sw.Flush();
				sw.Close();
			}
		}

		/// <summary>
		/// Saves the tree as HTML plus a folder of icon images beside it. The working directory is
		/// switched to the target folder so the relative image folder is created there. It is
		/// restored, and the file closed, even when an exception occurs on the way.
		/// </summary>
		private void SaveTreeToHtmlFile()
		{
			string s;
			s = Directory.GetCurrentDirectory();
			if(this.saveFileDialog_HTML.ShowDialog()==DialogResult.OK)
			{
				FileInfo fi = new FileInfo(this.saveFileDialog_HTML.FileName);
				string dir = fi.DirectoryName;
				Directory.SetCurrentDirectory(dir);
				StreamWriter sw = null;
				try
				{
					// ASCII output, so non-ASCII characters that reach the writer become '?'.
					sw = new StreamWriter(this.saveFileDialog_HTML.FileName,false,Encoding.ASCII);
					sw.Write("<html>\r\n");
					sw.Write("<head>\r\n");
					sw.Write("<meta http-equiv=\"Content-Type\" content=\"text/html\">\r\n");
					// The title is the editor file name the tree was built from.
					sw.Write("<title>"+WebUtility.HtmlEncode(RefreshFileName)+"</title>\r\n");
					sw.Write("</head>\r\n");
					sw.Write("<body>\r\n");
					sw.Write("<ul>\r\n");
					// The icon folder name is the HTML file name plus .JPG, so tree.html gets the
					// folder tree.html.JPG. It is resolved against the working directory set
					// above, so it sits beside the HTML file.
					string dirimg = fi.Name+".JPG";
					if(!Directory.Exists(dirimg))Directory.CreateDirectory(dirimg);
					// Writes one image per entry in imageList_CODEDOM, named by index to match the
					// src paths SaveNodesToHtmlFile builds. Each image is read from the resource
					// set under its index plus .JPG.
					for(int i=0;i<this.imageList_CODEDOM.Images.Count;i++)
					{
						Bitmap b = (Bitmap)Common.MyRes.GetObject(Convert.ToString(i)+".JPG");
						b.Save(Path.Combine(dirimg,Convert.ToString(i)+".JPG"));
					}
					// Level -1 and root true make the top node read "Source tree".
					this.SaveNodesToHtmlFile(sw, -1, this.treeView_CodeDOM.Nodes,true,dirimg);
					sw.Write("</ul>\r\n");
					sw.Write("</body>");
					sw.Write("</html>");
					sw.Flush();
				}
				finally
				{
					if(sw!=null) sw.Close();
					Directory.SetCurrentDirectory(s);
				}
			}
		}

		#region Toolbar handler
		/// <summary>
		/// Dispatches on the clicked button object. For toggle buttons, the code takes Pushed as
		/// the wanted state, stores it in the form or a static flag, and then rebuilds or reapplies
		/// the window settings. The keyboard handler offers the same actions.
		/// </summary>
		private void toolBar_Source_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button==toolBarButton_REFRESH)
			{
				// Refresh reapplies the topmost, opacity and taskbar settings, then rebuilds the
				// tree.
				SkinRefresh();
				MyTreeRefresh();
			}
			else if(e.Button==toolBarButton_STAYONTOP)
			{
				bool Pushed = toolBarButton_STAYONTOP.Pushed;
				if(Pushed==false) this.TopMost = false;
				else if(Pushed) this.TopMost = true;
				SkinRefresh();
			}
			else if(e.Button==toolBarButton_VIEW_EXTRACTION)
			{
				// View and sort flags only take effect through a full rebuild, because labels and
				// order are fixed while the tree is generated.
				bool Pushed = toolBarButton_VIEW_EXTRACTION.Pushed;
				if(Pushed==false) WinForm_SourceNavigator.ViewLinesFromText = false;
				else if(Pushed) WinForm_SourceNavigator.ViewLinesFromText = true;
				MyTreeRefresh();
			}
			else if(e.Button==toolBarButton_VIEW_NUM)
			{
				bool Pushed = toolBarButton_VIEW_NUM.Pushed;
				if(Pushed==false) WinForm_SourceNavigator.ViewLineNums = false;
				else if(Pushed) WinForm_SourceNavigator.ViewLineNums = true;
				MyTreeRefresh();
			}
			else if(e.Button==toolBarButton_SORT_ALPHA)
			{
				bool Pushed = toolBarButton_SORT_ALPHA.Pushed;
				if(Pushed==false) WinForm_SourceNavigator.SortAlpha = false;
				else if(Pushed) WinForm_SourceNavigator.SortAlpha = true;
				MyTreeRefresh();
			}
			else if(e.Button==toolBarButton_SORT_ACCESS)
			{
				bool Pushed = toolBarButton_SORT_ACCESS.Pushed;
				if(Pushed==false) WinForm_SourceNavigator.SortAccess = false;
				else if(Pushed) WinForm_SourceNavigator.SortAccess = true;
				MyTreeRefresh();
			}
			else if(e.Button==toolBarButton_SORT_KIND)
			{
				bool Pushed = toolBarButton_SORT_KIND.Pushed;
				if(Pushed==false) WinForm_SourceNavigator.SortKind = false;
				else if(Pushed) WinForm_SourceNavigator.SortKind = true;
				MyTreeRefresh();
			}
			else if(e.Button==toolBarButton_UNELIDE_ALL)
			{
				UnelideAll();
			}
			else if(e.Button==toolBarButton_ELIDE)
			{
				ElideCurrentLevel();
			}
			else if(e.Button==toolBarButton_UNELIDE)
			{
				UnelideCurrentLevel();
			}
			else if(e.Button==toolBarButton_OPACITY)
			{
				// Pushed uses the opacity from the options; released means fully opaque (1).
				bool Pushed = toolBarButton_OPACITY.Pushed;
				if(Pushed==false) this.Opacity = 1; 
				else if(Pushed) this.Opacity = Common.MyOps.SourceNavigator_OpacityValue;
				SkinRefresh();
			}
			else if(e.Button==toolBarButton_OPTIONS)
			{
				// The options dialog takes on this form's topmost state so it is not shown behind
				// it.
				WinForm_Options FormOptions = new WinForm_Options(OptionsKind.Source);
				if(this.TopMost) FormOptions.TopMost = true;
				if(FormOptions.ShowDialog()==DialogResult.OK)
				{
					Common.MyOps.SourceNavigator_ExpandTrees = FormOptions.checkBox_ExpandTrees.Checked;
					Common.MyOps.SourceNavigator_ShowInTaskBar = FormOptions.checkBox_ShowInTaskBar.Checked;
					// The dialog gives a percentage; dividing by 100 gives the 0 to 1 range of
					// Form.Opacity, so 70 becomes 0.7.
					Common.MyOps.SourceNavigator_OpacityValue = (double)FormOptions.numericUpDown_OpacityValue.Value/100;					
					SkinRefresh();
				}
				// Disposed whether or not OK was pressed.
				FormOptions.Dispose();
			}
			else if(e.Button==toolBarButton_ABOUT)
			{
				WinForm_About FormAbout = new WinForm_About();
				if(this.TopMost) FormAbout.TopMost = true;
				FormAbout.ShowDialog();
				FormAbout.Dispose();
			}
			else if(e.Button==toolBarButton_SAVE)
			{
				this.SaveTreeToFile();
			}
			else if(e.Button==toolBarButton_SAVE_HTML)
			{
				this.SaveTreeToHtmlFile();
			}
			else if(e.Button==toolBarButton_TOEDITOR)
			{
				// Brings the editor forward, closes this window, then repaints the edit view.
				OTAUtils.CurrentEditor.Show();
				this.Close();
				OTAUtils.CurrentEditView.Paint();
			}
			else if(e.Button==toolBarButton_SELECT_IN_EDITOR)
			{
				this.SelectTargetLine();
			}
		}
		#endregion

		/// <summary>
		/// Reapplies window state from the toolbar buttons and options: topmost from STAYONTOP,
		/// opacity from OPACITY and the options value, taskbar presence from the options. Callers
		/// run it after changing either, so the window matches the buttons.
		/// </summary>
		private void SkinRefresh()
		{
			// Skin, buttons state
			bool Pushed = this.toolBarButton_STAYONTOP.Pushed;
			if(Pushed==false)this.TopMost = false;
			else if(Pushed)this.TopMost = true;
			Pushed = this.toolBarButton_OPACITY.Pushed;
			if(Pushed==false) this.Opacity = 1; 
			else if(Pushed) this.Opacity = Common.MyOps.SourceNavigator_OpacityValue;
			this.ShowInTaskbar = Common.MyOps.SourceNavigator_ShowInTaskBar;
		}

		/// <summary>
		/// Splits the current editor text into EditorLines. Each line ends at '\n' and every '\r'
		/// is dropped, so CRLF and LF text give the same lines. Text after the last '\n' is not
		/// added, so "a\r\nb" yields only "a".
		/// </summary>
		private void InitEditorLines()
		{
			string s = "";
			this.EditorLines.Clear();
			string et = OTAUtils.CurrentSourceEditorText;
			for(int i=0;i<et.Length;i++)
			{
				switch(et[i])
				{
					case '\n': this.EditorLines.Add(s); s=""; break;
					case '\r': break;
					default: s += et[i]; break;
				}					
			}
		}
		
		/// <summary>
		/// Picks the icon from kind, then access, then scope, and for properties the accessors. It
		/// starts from _Unknown, and any combination without a case keeps that: a class with
		/// InternalProtected or no access, or an event, field, method, enum, struct or delegate
		/// whose access is None. Example: a public virtual method takes _Method_Public, then
		/// _Method_Public_Virtual.
		/// </summary>
		private void InitImageIndex(CodeElement ce)
		{
			ce.ImageIndex = (int)ImageIndexes._Unknown;
			switch(ce.Kind)
			{
				case ElementKind.Unit: ce.ImageIndex = (int)ImageIndexes._Unit; break;

				case ElementKind.Namespace: ce.ImageIndex = (int)ImageIndexes._Namespace; break;

				// Events, fields, enums, structs and delegates have only a static variant; other
				// scopes keep the plain access icon.
				case ElementKind.Event:
					switch(ce.Access)
					{
						case ElementAccess.Internal:
							ce.ImageIndex = (int)ImageIndexes._Event_Internal;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Event_Internal_Static; break;
							}
							break;
						case ElementAccess.InternalProtected:
							ce.ImageIndex = (int)ImageIndexes._Event_InternalProtected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Event_InternalProtected_Static; break;
							}
							break;
						case ElementAccess.Protected:
							ce.ImageIndex = (int)ImageIndexes._Event_Protected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Event_Protected_Static; break;
							}
							break;
						case ElementAccess.Private:
							ce.ImageIndex = (int)ImageIndexes._Event_Private;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Event_Private_Static; break;
							}
							break;
						case ElementAccess.Public:
							ce.ImageIndex = (int)ImageIndexes._Event_Public;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Event_Public_Static; break;
							}
							break;
					}
					break;

				case ElementKind.Field:
					switch(ce.Access)
					{
						case ElementAccess.Internal:
							ce.ImageIndex = (int)ImageIndexes._Field_Internal;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Field_Internal_Static; break;
							}
							break;
						case ElementAccess.InternalProtected:
							ce.ImageIndex = (int)ImageIndexes._Field_InternalProtected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Field_InternalProtected_Static; break;
							}
							break;
						case ElementAccess.Protected:
							ce.ImageIndex = (int)ImageIndexes._Field_Protected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Field_Protected_Static; break;
							}
							break;
						case ElementAccess.Private:
							ce.ImageIndex = (int)ImageIndexes._Field_Private;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Field_Private_Static; break;
							}
							break;
						case ElementAccess.Public:
							ce.ImageIndex = (int)ImageIndexes._Field_Public;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Field_Public_Static; break;
							}
							break;
					}
					break;

				// Methods have five scope variants; Const and None keep the plain access icon.
				case ElementKind.Method:
					switch(ce.Access)
					{
						case ElementAccess.Internal:
							ce.ImageIndex = (int)ImageIndexes._Method_Internal;
							switch(ce.Scope)
							{
								case ElementScope.Abstract: ce.ImageIndex = (int)ImageIndexes._Method_Internal_Abstract; break;
								case ElementScope.Final: ce.ImageIndex = (int)ImageIndexes._Method_Internal_Final; break;
								case ElementScope.Override: ce.ImageIndex = (int)ImageIndexes._Method_Internal_Override; break;
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Method_Internal_Static; break;
								case ElementScope.Virtual: ce.ImageIndex = (int)ImageIndexes._Method_Internal_Virtual; break;
							}
							break;
						case ElementAccess.InternalProtected:
							ce.ImageIndex = (int)ImageIndexes._Method_InternalProtected;
							switch(ce.Scope)
							{
								case ElementScope.Abstract: ce.ImageIndex = (int)ImageIndexes._Method_InternalProtected_Abstract; break;
								case ElementScope.Final: ce.ImageIndex = (int)ImageIndexes._Method_InternalProtected_Final; break;
								case ElementScope.Override: ce.ImageIndex = (int)ImageIndexes._Method_InternalProtected_Override; break;
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Method_InternalProtected_Static; break;
								case ElementScope.Virtual: ce.ImageIndex = (int)ImageIndexes._Method_InternalProtected_Virtual; break;
							}
							break;
						case ElementAccess.Protected:
							ce.ImageIndex = (int)ImageIndexes._Method_Protected;
							switch(ce.Scope)
							{
								case ElementScope.Abstract: ce.ImageIndex = (int)ImageIndexes._Method_Protected_Abstract; break;
								case ElementScope.Final: ce.ImageIndex = (int)ImageIndexes._Method_Protected_Final; break;
								case ElementScope.Override: ce.ImageIndex = (int)ImageIndexes._Method_Protected_Override; break;
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Method_Protected_Static; break;
								case ElementScope.Virtual: ce.ImageIndex = (int)ImageIndexes._Method_Protected_Virtual; break;
							}
							break;
						case ElementAccess.Private:
							ce.ImageIndex = (int)ImageIndexes._Method_Private;
							switch(ce.Scope)
							{
								case ElementScope.Abstract: ce.ImageIndex = (int)ImageIndexes._Method_Private_Abstract; break;
								case ElementScope.Final: ce.ImageIndex = (int)ImageIndexes._Method_Private_Final; break;
								case ElementScope.Override: ce.ImageIndex = (int)ImageIndexes._Method_Private_Override; break;
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Method_Private_Static; break;
								case ElementScope.Virtual: ce.ImageIndex = (int)ImageIndexes._Method_Private_Virtual; break;
							}
							break;
						case ElementAccess.Public:
							ce.ImageIndex = (int)ImageIndexes._Method_Public;
							switch(ce.Scope)
							{
								case ElementScope.Abstract: ce.ImageIndex = (int)ImageIndexes._Method_Public_Abstract; break;
								case ElementScope.Final: ce.ImageIndex = (int)ImageIndexes._Method_Public_Final; break;
								case ElementScope.Override: ce.ImageIndex = (int)ImageIndexes._Method_Public_Override; break;
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Method_Public_Static; break;
								case ElementScope.Virtual: ce.ImageIndex = (int)ImageIndexes._Method_Public_Virtual; break;
							}
							break;
					}
					break;

				// Properties choose by static or not, then by accessors. A property without a
				// setter, including one with no accessors, gets the Get icon; one with only a
				// setter gets Set, and one with both gets SetGet. Non-static scopes such as
				// Virtual use the non-static icons. A property whose access is None keeps
				// _Unknown.
				case ElementKind.Property:
					switch(ce.Access)
					{
						case ElementAccess.Internal:
							switch(ce.Scope)
							{
								case ElementScope.Static:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Internal_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Internal_Set_Static; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Internal_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Internal_SetGet_Static; break;
											}
											break;
										}
									}
									break;
								}
								default:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Internal_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Internal_Set; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Internal_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Internal_SetGet; break;
											}
											break;
										}
									}
									break;
								}
							}
							break;
						case ElementAccess.InternalProtected:
							switch(ce.Scope)
							{
								case ElementScope.Static:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_Set_Static; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_SetGet_Static; break;
											}
											break;
										}
									}
									break;
								}
								default:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_Set; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_InternalProtected_SetGet; break;
											}
											break;
										}
									}
									break;
								}
							}
							break;
						case ElementAccess.Protected:
							switch(ce.Scope)
							{
								case ElementScope.Static:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Protected_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Protected_Set_Static; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Protected_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Protected_SetGet_Static; break;
											}
											break;
										}
									}
									break;
								}
								default:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Protected_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Protected_Set; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Protected_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Protected_SetGet; break;
											}
											break;
										}
									}
									break;
								}
							}
							break;
						case ElementAccess.Private:
							switch(ce.Scope)
							{
								case ElementScope.Static:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Private_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Private_Set_Static; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Private_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Private_SetGet_Static; break;
											}
											break;
										}
									}
									break;
								}
								default:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Private_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Private_Set; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Private_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Private_SetGet; break;
											}
											break;
										}
									}
									break;
								}
							}
							break;
						case ElementAccess.Public:
							switch(ce.Scope)
							{
								case ElementScope.Static:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Public_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Public_Set_Static; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Public_Get_Static; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Public_SetGet_Static; break;
											}
											break;
										}
									}
									break;
								}
								default:
								{
									switch(ce.HasGet)
									{
										case ElementHasGet.None:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Public_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Public_Set; break;
											}
											break;
										}
										case ElementHasGet.Get:
										{
											switch(ce.HasSet)
											{
												case ElementHasSet.None: ce.ImageIndex = (int)ImageIndexes._Property_Public_Get; break;
												case ElementHasSet.Set: ce.ImageIndex = (int)ImageIndexes._Property_Public_SetGet; break;
											}
											break;
										}
									}
									break;
								}
							}
							break;
					}
					break;

				// Classes have no InternalProtected or scope variant.
				case ElementKind.Class:
					switch(ce.Access)
					{
						case ElementAccess.Internal: ce.ImageIndex = (int)ImageIndexes._Class_Internal; break;
						case ElementAccess.Protected: ce.ImageIndex = (int)ImageIndexes._Class_Protected; break;
						case ElementAccess.Private: ce.ImageIndex = (int)ImageIndexes._Class_Private; break;
						case ElementAccess.Public: ce.ImageIndex = (int)ImageIndexes._Class_Public; break;
					}
					break;

				case ElementKind.Enum:					
					switch(ce.Access)
					{
						case ElementAccess.Internal:
							ce.ImageIndex = (int)ImageIndexes._Enum_Internal;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Enum_Internal_Static; break;
							}
							break;
						case ElementAccess.InternalProtected:
							ce.ImageIndex = (int)ImageIndexes._Enum_InternalProtected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Enum_InternalProtected_Static; break;
							}
							break;
						case ElementAccess.Protected:
							ce.ImageIndex = (int)ImageIndexes._Enum_Protected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Enum_Protected_Static; break;
							}
							break;
						case ElementAccess.Private:
							ce.ImageIndex = (int)ImageIndexes._Enum_Private;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Enum_Private_Static; break;
							}
							break;
						case ElementAccess.Public:
							ce.ImageIndex = (int)ImageIndexes._Enum_Public;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Enum_Public_Static; break;
							}
							break;
					}
					break;

				// Interfaces share one icon whatever their access.
				case ElementKind.Interface: ce.ImageIndex = (int)ImageIndexes._Interface; break;

				case ElementKind.Struct:
					switch(ce.Access)
					{
						case ElementAccess.Internal:
							ce.ImageIndex = (int)ImageIndexes._Struct_Internal;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Struct_Internal_Static; break;
							}
							break;
						case ElementAccess.InternalProtected:
							ce.ImageIndex = (int)ImageIndexes._Struct_InternalProtected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Struct_InternalProtected_Static; break;
							}
							break;
						case ElementAccess.Protected:
							ce.ImageIndex = (int)ImageIndexes._Struct_Protected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Struct_Protected_Static; break;
							}
							break;
						case ElementAccess.Private:
							ce.ImageIndex = (int)ImageIndexes._Struct_Private;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Struct_Private_Static; break;
							}
							break;
						case ElementAccess.Public:
							ce.ImageIndex = (int)ImageIndexes._Struct_Public;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Struct_Public_Static; break;
							}
							break;
					}
					break;

				case ElementKind.Delegate:
					switch(ce.Access)
					{
						case ElementAccess.Internal:
							ce.ImageIndex = (int)ImageIndexes._Delegate_Internal;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Delegate_Internal_Static; break;
							}
							break;
						case ElementAccess.InternalProtected:
							ce.ImageIndex = (int)ImageIndexes._Delegate_InternalProtected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Delegate_InternalProtected_Static; break;
							}
							break;
						case ElementAccess.Protected:
							ce.ImageIndex = (int)ImageIndexes._Delegate_Protected;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Delegate_Protected_Static; break;
							}
							break;
						case ElementAccess.Private:
							ce.ImageIndex = (int)ImageIndexes._Delegate_Private;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Delegate_Private_Static; break;
							}
							break;
						case ElementAccess.Public:
							ce.ImageIndex = (int)ImageIndexes._Delegate_Public;
							switch(ce.Scope)
							{
								case ElementScope.Static: ce.ImageIndex = (int)ImageIndexes._Delegate_Public_Static; break;
							}
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Left-pads st with zeros to k characters: ZeroPad(4, "42") gives "0042". A string already
		/// k or longer, such as "12345", is returned unchanged. The loop bound uses st.Length,
		/// which does not grow, so exactly k minus that many zeros are added.
		/// </summary>
		private string ZeroPad(int k,string st)
		{
			string s = st;
			if(st.Length<k)
			{
				for(int i=0;i<k-st.Length;i++)s = "0"+s;
			}
			return s;
		}

		private MyTreeNode GenerateMyTreeNodes(CodeElement ce)
		{
			MyTreeNode mtn = new MyTreeNode();
			mtn.ce = ce;
			mtn.ImageIndex = ce.ImageIndex;
			// The selected image is the same, so the icon does not change on selection.
			mtn.SelectedImageIndex = ce.ImageIndex;
			string num = "";
			if(WinForm_SourceNavigator.ViewLineNums && ce.Line>0) num = this.ZeroPad(4,Convert.ToString(ce.Line))+"  ";
			if(WinForm_SourceNavigator.ViewLinesFromText) 
				if(ce.ElementQuotation!="") mtn.Text = num+ce.ElementQuotation; else mtn.Text = num+ce.ElementName;
			else mtn.Text = num+ce.ElementName;
			for(int i=0;i<ce.Elements.Count;i++)
			{
				MyTreeNode c_mtn = GenerateMyTreeNodes((CodeElement)ce.Elements[i]);
				mtn.Nodes.Add(c_mtn);
			}
			return mtn;
		}

		/// <summary>
		/// Builds status-bar text from kind, access, scope, new, overloaded and, for properties,
		/// accessors, then adds the quoted name. A public static property with both accessors named
		/// Count gives: property public static {Get;Set}  "Count". Abstract, final and virtual are
		/// left out for fields, and Virtual and Override print the same words.
		/// </summary>
		private void InitElementInfo(CodeElement ce)
		{
			string s = "";
			switch(ce.Kind)
			{
				case ElementKind.Unit: s = "unit "; break;
				case ElementKind.Namespace: s = "namespace "; break;
				case ElementKind.Event: s = "event "; break;
				case ElementKind.Field: s = "field "; break;
				case ElementKind.Method: s = "method "; break;
				case ElementKind.Property: s = "property "; break;
				case ElementKind.Class: s = "class "; break;
				case ElementKind.Enum: s = "enum "; break;
				case ElementKind.Interface: s = "interface "; break;
				case ElementKind.Struct: s = "struct "; break;
				case ElementKind.Delegate: s = "delegate "; break;
			}
			switch(ce.Access)
			{
				case ElementAccess.Internal: s += "internal "; break;
				case ElementAccess.InternalProtected: s += "internal protected "; break;
				case ElementAccess.Protected: s += "protected "; break;
				case ElementAccess.Private: s += "private "; break;
				case ElementAccess.Public: s += "public "; break;
			}
			switch(ce.Scope)
			{
				case ElementScope.Abstract: if(ce.Kind!=ElementKind.Field) s += "abstract "; break;
				case ElementScope.Final: if(ce.Kind!=ElementKind.Field) s += "final "; break;
				case ElementScope.Static: s += "static "; break;
				case ElementScope.Override: if(ce.Kind!=ElementKind.Field) s += "virtual(or override) "; break;
				case ElementScope.Virtual: if(ce.Kind!=ElementKind.Field) s += "virtual(or override) "; break;
				case ElementScope.Const: s += "const "; break;
			}
			switch(ce.New)
			{
				case ElementNew.New: s += "new "; break;
			}
			switch(ce.Overloaded)
			{
				case ElementOverloaded.Overloaded: s += "overloaded "; break;
			}
			// Accessors show as {Get;Set}, {Get}, {Set}, or {} when neither is set.
			if(ce.Kind==ElementKind.Property)
			{
				switch(ce.HasGet==ElementHasGet.Get?1:0)
				{
					case 1: 
						switch(ce.HasSet==ElementHasSet.Set?1:0)
						{
							case 1: s += "{Get;Set}"; break;
							case 0: s += "{Get}"; break;
						}
						break;
					case 0: 
						switch(ce.HasSet==ElementHasSet.Set?1:0)
						{
							case 1: s += "{Set}"; break;
							case 0: s += "{}"; break;
						}
						break;
				}
			}
			s = s + "  \"" + ce.ElementName + "\"";
			ce.ElementInfo = s;
		}

		/// <summary>
		/// Builds the excerpt for extraction mode. Starting at the element's line (EditorLines
		/// index Line-1), it joins trimmed lines with "||" until the text holds a ';' or '{' or is
		/// over 256 characters. For "void Run(int a," then "int b)" then "{" it yields void Run(int
		/// a,||int b)||{. Without a positive line the excerpt is left as it was; a line past the
		/// end of EditorLines gives an empty one.
		/// </summary>
		private void InitElementQuotation(CodeElement ce)
		{
			string q = "";
			if(ce.Line>0)
			{
					for(int i=ce.Line-1;i<this.EditorLines.Count;i++)
					{
						if(q.Length>0)q=q+"||"+this.EditorLines[i].Trim(); else q +=this.EditorLines[i].Trim();
						// The check covers the whole joined text, so a first line that already
						// holds ';' or '{' stops the excerpt at one line.
						if(q.Length>256 || (q.IndexOf(';')>=0) || (q.IndexOf('{')>=0))
						{
							break;
						}
					}
					ce.ElementQuotation = q;
			}
		}

		/// <summary>
		/// Clears the find highlight on every node at every depth; each node must be a MyTreeNode.
		/// </summary>
		private void UnselectFound(TreeNodeCollection Nodes)
		{
			for(int i=0;i<Nodes.Count;i++)
			{
				((MyTreeNode)Nodes[i]).MySelected = false;
				UnselectFound(Nodes[i].Nodes);
			}
		}

		/// <summary>
		/// Highlights matching nodes at every depth and counts them in SelectedCount. Root, Unit
		/// and None elements are never matched, but their children are still searched. Case is
		/// ignored through ToUpper. With Exactly checked the whole name must match; otherwise a
		/// prefix is enough, so "get" matches GetName but not TryGet.
		/// </summary>
		private void SelectFound(TreeNodeCollection Nodes, string st)
		{
			for(int i=0;i<Nodes.Count;i++)
			{
				if(((MyTreeNode)Nodes[i]).ce.Kind!=ElementKind.Root &&
					((MyTreeNode)Nodes[i]).ce.Kind!=ElementKind.Unit &&
					((MyTreeNode)Nodes[i]).ce.Kind!=ElementKind.None)
					
						if(this.checkBox_Exactly.Checked) 
						{
							if(((MyTreeNode)Nodes[i]).ce.ElementName.ToUpper()==st.ToUpper()) 
							{
								((MyTreeNode)Nodes[i]).MySelected = true;
								SelectedCount++;
							}
						}
						else if(((MyTreeNode)Nodes[i]).ce.ElementName.ToUpper().StartsWith(st.ToUpper())) 
						{
							((MyTreeNode)Nodes[i]).MySelected = true;
							SelectedCount++;
						}
				SelectFound(Nodes[i].Nodes,st);
			}
		}

		/// <summary>
		/// Maps CodeDom attributes to one ElementScope. The ScopeMask value is tested first, and
		/// Abstract, Final, Static and Override map directly. Const, or no scope value, falls
		/// through to the access bits: Family or Public gives Virtual with or without New, and any
		/// other access gives None. In CodeDom a member without Final is virtual, which is how such
		/// members come out here.
		/// </summary>
		private ElementScope GetElementScope(MemberAttributes ma)
		{
			switch((int)ma & (int)MemberAttributes.ScopeMask)
			{
				case (int)MemberAttributes.Abstract: return ElementScope.Abstract;
				case (int)MemberAttributes.Final: return ElementScope.Final;
				case (int)MemberAttributes.Static: return ElementScope.Static;
				case (int)MemberAttributes.Override: return ElementScope.Override;
			}
			switch((int)ma & (int)MemberAttributes.AccessMask)
			{
				case (int)MemberAttributes.Family:
				{
					if(((int)ma&(int)MemberAttributes.New)==(int)MemberAttributes.New) return ElementScope.Virtual;
					else return ElementScope.Virtual;
				}
				case (int)MemberAttributes.Public:
				{
					if(((int)ma&(int)MemberAttributes.New)==(int)MemberAttributes.New) return ElementScope.Virtual;
					else return ElementScope.Virtual;
				}
			}
			return ElementScope.None;
		}
		/// <summary>
		/// FamilyOrAssembly (protected internal) maps to InternalProtected and FamilyAndAssembly
		/// to Internal. Every other access value, including none, counts as Private.
		/// </summary>
		private ElementAccess GetElementAccess(MemberAttributes ma)
		{
			// The masked access bits are one value, not separate flags, so they are compared
			// whole.
			switch((int)ma & (int)MemberAttributes.AccessMask)
			{
				case (int)MemberAttributes.Family: return ElementAccess.Protected;
				case (int)MemberAttributes.Public: return ElementAccess.Public;
				case (int)MemberAttributes.Assembly: return ElementAccess.Internal;
				case (int)MemberAttributes.FamilyOrAssembly: return ElementAccess.InternalProtected;
				case (int)MemberAttributes.FamilyAndAssembly: return ElementAccess.Internal;
			}
			return ElementAccess.Private;
		}
		/// <summary>
		/// New is a single bit tested on its own, so the result does not depend on the scope or
		/// access bits.
		/// </summary>
		private ElementNew GetElementNew(MemberAttributes ma)
		{
			if((int)MemberAttributes.New==((int)ma&(int)MemberAttributes.New))
				return ElementNew.New;
			else return ElementNew.None;
		}
		/// <summary>
		/// Overloaded is likewise a single bit tested on its own.
		/// </summary>
		private ElementOverloaded GetElementOverloaded(MemberAttributes ma)
		{
			if((int)MemberAttributes.Overloaded==((int)ma&(int)MemberAttributes.Overloaded))
				return ElementOverloaded.Overloaded;
			else return ElementOverloaded.None;
		}
		private int MyGetLineNumber(CodeObject co)
		{
			if(((CodeTypeMember)co).LinePragma!=null) return ((CodeTypeMember)co).LinePragma.LineNumber;
			else return -1;
		}

		/// <summary>
		/// Shows the element's info in the status bar, then rebuilds if the editor has switched
		/// files since the last build. The rebuild clears and refills the tree, replacing the node
		/// just selected.
		/// </summary>
		private void treeView_CodeDOM_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			statusBarPanel_Module.Text = ((MyTreeNode)e.Node).ce.ElementInfo;
			if(RefreshFileName!=OTAUtils.CurrentEditorFileName) MyTreeRefresh();
		}

		private void UnelideAll()
		{
			// Opens every elided block in the editor, then repaints so the change shows.
			OTAUtils.CurrentElideActions.UnElideAllBlocks();
			OTAUtils.CurrentEditView.Paint();
		}

		/// <summary>
		/// Elides the selected node and its siblings. For each sibling that is a class, enum,
		/// interface, method, property or struct, the cursor goes to the larger of Line and
		/// DummyLine at column 1, and the editor elides the nearest block there. Root and Unit
		/// selections are refused; the root has no parent whose nodes could be read.
		/// </summary>
		private void ElideCurrentLevel()
		{
			if(this.treeView_CodeDOM.SelectedNode==null) return;
			if(((MyTreeNode)this.treeView_CodeDOM.SelectedNode).ce.Kind==WinForm_SourceNavigator.ElementKind.Root ||
				((MyTreeNode)this.treeView_CodeDOM.SelectedNode).ce.Kind==WinForm_SourceNavigator.ElementKind.Unit) return;
			MyTreeNode parent = (MyTreeNode)this.treeView_CodeDOM.SelectedNode.Parent;
			for(int i=0;i<parent.Nodes.Count;i++)
				if(((MyTreeNode)parent.Nodes[i]).ce.Kind==WinForm_SourceNavigator.ElementKind.Class ||
				   ((MyTreeNode)parent.Nodes[i]).ce.Kind==WinForm_SourceNavigator.ElementKind.Enum ||
				   ((MyTreeNode)parent.Nodes[i]).ce.Kind==WinForm_SourceNavigator.ElementKind.Interface ||
				   ((MyTreeNode)parent.Nodes[i]).ce.Kind==WinForm_SourceNavigator.ElementKind.Method ||
				   ((MyTreeNode)parent.Nodes[i]).ce.Kind==WinForm_SourceNavigator.ElementKind.Property ||
				   ((MyTreeNode)parent.Nodes[i]).ce.Kind==WinForm_SourceNavigator.ElementKind.Struct)
				{
					OTAUtils.GoToPosition(OTAUtils.CurrentSourceEditor,Math.Max(((MyTreeNode)parent.Nodes[i]).ce.Line, ((MyTreeNode)parent.Nodes[i]).ce.DummyLine),1);
					OTAUtils.CurrentElideActions.ElideNearestBlock();
				}
			// One repaint after all blocks rather than one per block.
			OTAUtils.CurrentEditView.Paint();
		}

		/// <summary>
		/// Same walk as ElideCurrentLevel, but every sibling is unelided whatever its kind.
		/// </summary>
		private void UnelideCurrentLevel()
		{
			if(this.treeView_CodeDOM.SelectedNode==null) return;
			if(((MyTreeNode)this.treeView_CodeDOM.SelectedNode).ce.Kind==WinForm_SourceNavigator.ElementKind.Root ||
				((MyTreeNode)this.treeView_CodeDOM.SelectedNode).ce.Kind==WinForm_SourceNavigator.ElementKind.Unit) return;
			MyTreeNode parent = (MyTreeNode)this.treeView_CodeDOM.SelectedNode.Parent;
			for(int i=0;i<parent.Nodes.Count;i++)
			{
				OTAUtils.GoToPosition(OTAUtils.CurrentSourceEditor,Math.Max(((MyTreeNode)parent.Nodes[i]).ce.Line, ((MyTreeNode)parent.Nodes[i]).ce.DummyLine),1);
				OTAUtils.CurrentElideActions.UnElideNearestBlock();
			}
			OTAUtils.CurrentEditView.Paint();
		}

		/// <summary>
		/// Moves the editor to the selected element and marks its line. All blocks are unelided
		/// first so the line is not hidden. The cursor then goes to the larger of Line and
		/// DummyLine at column 0, the view scrolls there, and an inclusive block runs to column 1.
		/// Elements with both lines at -1 do nothing. The sequence runs twice, and exceptions from
		/// the editor calls are swallowed.
		/// </summary>
		private void SelectTargetLine()
		{
			if(this.treeView_CodeDOM.SelectedNode==null) return;
			MyTreeNode mtn = (MyTreeNode)this.treeView_CodeDOM.SelectedNode;
			short Col = 0;
			int line = Math.Max(mtn.ce.Line, mtn.ce.DummyLine);
			if(line>=0)
			{
				try
				{
					OTAUtils.CurrentElideActions.UnElideAllBlocks();
					OTAUtils.GoToPosition(OTAUtils.CurrentSourceEditor, line, Col);
					OTAUtils.CurrentEditView.MoveViewToCursor();
					OTAUtils.CurrentEditView.Block.Style = OTABlockType.Inclusive;
					OTAUtils.CurrentEditView.Block.BeginBlock();
					OTAUtils.GoToPosition(OTAUtils.CurrentSourceEditor, line, 1);
					OTAUtils.CurrentEditView.Block.EndBlock();
					OTAUtils.CurrentEditView.Paint();
					OTAUtils.CurrentElideActions.UnElideAllBlocks();
					OTAUtils.GoToPosition(OTAUtils.CurrentSourceEditor, line, Col);
					OTAUtils.CurrentEditView.MoveViewToCursor();
					OTAUtils.CurrentEditView.Block.Style = OTABlockType.Inclusive;
					OTAUtils.CurrentEditView.Block.BeginBlock();
					OTAUtils.GoToPosition(OTAUtils.CurrentSourceEditor, line, 1);
					OTAUtils.CurrentEditView.Block.EndBlock();
					OTAUtils.CurrentEditView.Paint();
				}
				catch{}
			}
		}

		/// <summary>
		/// Rebuilds only when the editor has switched files since the last build; otherwise a click
		/// leaves the tree alone.
		/// </summary>
		private void treeView_CodeDOM_Click(object sender, System.EventArgs e)
		{
			if(RefreshFileName!=OTAUtils.CurrentEditorFileName) MyTreeRefresh();
		}

		#region Keyboard handler
		/// <summary>
		/// Keyboard shortcuts for the toolbar actions. KeyPreview is on, so the form sees keys
		/// before the tree does. Each toggle flips the button and its matching flag or window
		/// property together, so the buttons keep showing the active state.
		/// </summary>
		private void WinForm_SourceNavigator_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==System.Windows.Forms.Keys.R && e.Control)
			{
				SkinRefresh();
				MyTreeRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.E && e.Control)
			{
				bool Pushed = this.toolBarButton_VIEW_EXTRACTION.Pushed;
				if(Pushed==false){this.toolBarButton_VIEW_EXTRACTION.Pushed = true; WinForm_SourceNavigator.ViewLinesFromText = true;}
				else if(Pushed){this.toolBarButton_VIEW_EXTRACTION.Pushed = false; WinForm_SourceNavigator.ViewLinesFromText = false;}
				MyTreeRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.N && e.Control)
			{
				bool Pushed = this.toolBarButton_VIEW_NUM.Pushed;
				if(Pushed==false){this.toolBarButton_VIEW_NUM.Pushed = true; WinForm_SourceNavigator.ViewLineNums = true;}
				else if(Pushed){this.toolBarButton_VIEW_NUM.Pushed = false; WinForm_SourceNavigator.ViewLineNums = false;}
				MyTreeRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.S && e.Control)
			{
				// Ctrl+S saves the text tree; the HTML export has no shortcut here.
				this.SaveTreeToFile();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.T && e.Control)
			{
				bool Pushed = this.toolBarButton_STAYONTOP.Pushed;
				if(Pushed==false){this.toolBarButton_STAYONTOP.Pushed = true; this.TopMost = true;}
				else if(Pushed){this.toolBarButton_STAYONTOP.Pushed = false; this.TopMost = false;}
				SkinRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.O && e.Control)
			{
				bool Pushed = this.toolBarButton_OPACITY.Pushed;
				if(Pushed==false){this.toolBarButton_OPACITY.Pushed = true; this.Opacity = Common.MyOps.SourceNavigator_OpacityValue;}
				else if(Pushed){this.toolBarButton_OPACITY.Pushed = false; this.Opacity = 1;}
				SkinRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.D1 && e.Control)
			{
				bool Pushed = this.toolBarButton_SORT_ALPHA.Pushed;
				if(Pushed==false){this.toolBarButton_SORT_ALPHA.Pushed = true; WinForm_SourceNavigator.SortAlpha = true;}
				else if(Pushed){this.toolBarButton_SORT_ALPHA.Pushed = false; WinForm_SourceNavigator.SortAlpha = false;}
				MyTreeRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.D2 && e.Control)
			{
				bool Pushed = this.toolBarButton_SORT_ACCESS.Pushed;
				if(Pushed==false){this.toolBarButton_SORT_ACCESS.Pushed = true; WinForm_SourceNavigator.SortAccess = true;}
				else if(Pushed){this.toolBarButton_SORT_ACCESS.Pushed = false; WinForm_SourceNavigator.SortAccess = false;}
				MyTreeRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.D3 && e.Control)
			{
				bool Pushed = this.toolBarButton_SORT_KIND.Pushed;
				if(Pushed==false){this.toolBarButton_SORT_KIND.Pushed = true; WinForm_SourceNavigator.SortKind = true;}
				else if(Pushed){this.toolBarButton_SORT_KIND.Pushed = false; WinForm_SourceNavigator.SortKind = false;}
				MyTreeRefresh();
			}
			else if(e.KeyCode==System.Windows.Forms.Keys.Escape)
			{
				// Esc repaints the edit view, brings the editor forward and closes this window.
				OTAUtils.CurrentEditView.Paint();
				OTAUtils.CurrentEditor.Show();
				this.Close();
			}
		}
		#endregion

		/// <summary>
		/// Enter jumps to the selected element, and the key is marked handled.
		/// </summary>
		private void treeView_CodeDOM_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				SelectTargetLine();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Reruns the find from scratch: it clears all highlights, zeroes the count, searches only
		/// when the box holds more than whitespace, and updates the counter label. The untrimmed
		/// text is used for matching, so a leading space must also appear in the name. Finally it
		/// scrolls back to the tree's own selected node, which the highlights may have scrolled
		/// away from.
		/// </summary>
		private void FoundSelectionRefresh()
		{
			this.UnselectFound(treeView_CodeDOM.Nodes);
			SelectedCount = 0;
			if(this.textBox_Find.Text.Trim().Length>0) 
				this.SelectFound(treeView_CodeDOM.Nodes,this.textBox_Find.Text);
			label_SelectedCount.Text = Convert.ToString(SelectedCount)+" selected node(s)";
			if(this.treeView_CodeDOM.SelectedNode!=null) this.treeView_CodeDOM.SelectedNode.EnsureVisible();
		}

		private void textBox_Find_TextChanged(object sender, EventArgs e)
		{
			// Every keystroke and every toggle of Exactly redoes the whole search.
			FoundSelectionRefresh();
		}

		private void checkBox_Exactly_CheckedChanged(object sender, EventArgs e)
		{
			FoundSelectionRefresh();
		}

		private void treeView_CodeDOM_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click does the same as Enter and the select-in-editor toolbar button.
			SelectTargetLine();
		}
	}
}
