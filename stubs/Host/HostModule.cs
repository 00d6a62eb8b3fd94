// Stand-in for the IDE's module, source editor and edit view, which cannot be had here: they act on
// the host's plain editor (a multi-line text box). The module also gives the CodeDom provider and the
// .NET module with its designer.
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel.Design;
using System.Text;
using Borland.Studio.ToolsAPI;

namespace ElreDor.Host
{
	/// <summary>
	/// Lets the add-in read and move within the host's text box as if it were the IDE's editor.
	/// HostModule answers for each module interface itself and builds its CodeDom from the editor
	/// text through HostCodeDom. It reloads the designer only when the text differs from what it
	/// last loaded, and hooks the new selection service so the status bar follows it. HostEditView
	/// converts between the caret offset and a 1-based line and column, and keeps elided lines as a
	/// sorted list without duplicates. HostFileReader's position argument skips forward from where
	/// the last read ended.
	/// </summary>
	public class HostModule : IOTAModule, IOTASourceEditor, IOTACodeDomProvider, IOTACodeDomFile, IOTADotNetModule
	{
		private readonly HostForm host;
		private readonly string fileName;
		private string designerText;
		private DesignSurface surface;

		public HostModule(HostForm host, string fileName)
		{
			this.host = host;
			this.fileName = fileName;
		}

		public string FileName { get { return fileName; } }
		public IOTAEditor CurrentEditor { get { return this; } }
		public int ModuleFileCount { get { return 1; } }
		public IOTAEditor ModuleFileEditors(int index) { return this; }

		public object GetService(Type serviceType)
		{
			return serviceType.IsInstanceOfType(this) ? this : null;
		}

		public void Show()
		{
			host.Activate();
			host.Editor.Focus();
		}

		public int EditViewCount { get { return 1; } }
		public IOTAEditView GetEditView(int index) { return host.View; }

		public IOTAFileReader CreateReader()
		{
			return new HostFileReader(Encoding.UTF8.GetBytes(host.Editor.Text));
		}

		public IOTACodeDomFile CodeDomFile { get { return this; } }

		public CodeObject GetDom()
		{
			return HostCodeDom.Build(fileName, host.Editor.Text);
		}

		/// <summary>The designer of the file's first form, loaded anew when the editor's text has changed.</summary>
		public IDesignerHost DesignerHost
		{
			get
			{
				if (designerText != host.Editor.Text)
				{
					if (surface != null) surface.Dispose();
					designerText = host.Editor.Text;
					surface = HostDesigner.Load(designerText);
					if (surface != null)
						((ISelectionService)surface.GetService(typeof(ISelectionService))).SelectionChanged += delegate { host.ShowStatus(); };
				}
				return surface == null ? null : (IDesignerHost)surface.GetService(typeof(IDesignerHost));
			}
		}

		public string DesignerStatus
		{
			get
			{
				if (surface == null) return "";
				ISelectionService selection = (ISelectionService)surface.GetService(typeof(ISelectionService));
				StringBuilder sb = new StringBuilder("  Designer:");
				foreach (System.ComponentModel.IComponent c in selection.GetSelectedComponents())
					sb.Append(" " + c.Site.Name);
				return sb.ToString();
			}
		}
	}

	/// <summary>Reads the editor's text in blocks, then gives an empty block.</summary>
	public class HostFileReader : IOTAFileReader
	{
		private readonly byte[] bytes;
		private int offset;

		public HostFileReader(byte[] bytes) { this.bytes = bytes; }

		public byte[] Read(int count, int position)
		{
			offset = Math.Min(bytes.Length, offset + position);
			byte[] block = new byte[Math.Min(count, bytes.Length - offset)];
			Array.Copy(bytes, offset, block, 0, block.Length);
			offset += block.Length;
			return block;
		}
	}

	/// <summary>The editor's view: its caret is the cursor, its selection the block; elided blocks are listed by their first line.</summary>
	public class HostEditView : IOTAEditView, IOTAEditBlock, IOTAElideActions
	{
		private readonly HostForm host;
		private int blockStart;
		private OTABlockType style;
		private readonly ArrayList elided = new ArrayList();

		public HostEditView(HostForm host) { this.host = host; }

		private string Text { get { return host.Editor.Text; } }

		public OTAEditPos CursorPos
		{
			get
			{
				OTAEditPos pos = new OTAEditPos();
				int caret = host.Editor.SelectionStart;
				int lineStart = caret == 0 ? 0 : Text.LastIndexOf('\n', caret - 1) + 1;
				pos.Line = 1;
				for (int i = 0; i < lineStart; i++) if (Text[i] == '\n') pos.Line++;
				pos.Col = (short)(caret - lineStart + 1);
				return pos;
			}
			set
			{
				int index = 0;
				for (int line = 1; line < value.Line && index < Text.Length; line++)
				{
					int next = Text.IndexOf('\n', index);
					index = next < 0 ? Text.Length : next + 1;
				}
				int lineEnd = Text.IndexOf('\n', index);
				if (lineEnd < 0) lineEnd = Text.Length;
				host.Editor.Select(Math.Min(index + Math.Max(0, value.Col - 1), lineEnd), 0);
				host.ShowStatus();
			}
		}

		public IOTAEditBlock Block { get { return this; } }

		public void MoveViewToCursor() { host.Editor.ScrollToCaret(); }

		public void Paint()
		{
			host.Editor.Invalidate();
			host.ShowStatus();
		}

		public OTABlockType Style
		{
			get { return style; }
			set { style = value; }
		}

		public void BeginBlock() { blockStart = host.Editor.SelectionStart; }

		/// <summary>Marks from the noted position to the cursor; an inclusive block takes the character at its end too.</summary>
		public void EndBlock()
		{
			int start = Math.Min(blockStart, host.Editor.SelectionStart);
			int end = Math.Max(blockStart, host.Editor.SelectionStart);
			if (style == OTABlockType.Inclusive && end < Text.Length) end++;
			host.Editor.Select(start, end - start);
			host.ShowStatus();
		}

		public string BlockText { get { return host.Editor.SelectedText; } }

		public void ElideNearestBlock()
		{
			int line = CursorPos.Line;
			if (!elided.Contains(line)) elided.Add(line);
			elided.Sort();
		}

		public void UnElideNearestBlock() { elided.Remove(CursorPos.Line); }

		public void UnElideAllBlocks() { elided.Clear(); }

		public int[] ElidedLines { get { return (int[])elided.ToArray(typeof(int)); } }

		public string Status
		{
			get
			{
				string s = host.Editor.SelectionLength > 0 ? "Block: \"" + BlockText + "\"  " : "";
				return s + (elided.Count > 0 ? "Elided: " + string.Join(", ", ElidedLines) : "");
			}
		}
	}
}
