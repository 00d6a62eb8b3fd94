using System;
using System.Collections;
using System.CodeDom;
using System.IO;

namespace ElreDor
{
	public partial class WinForm_SourceNavigator
	{
		/// <summary>
		/// Adds the element for co to elements, then its children in the same way: the compile
		/// unit, its namespaces, their types, and each type's members and nested types. A member
		/// kind that has no element, such as a snippet, is left out with its children.
		/// </summary>
		private void CodeObjectProcessing(ArrayList elements, CodeObject co)
		{
			CodeElement ce = new CodeElement();
			ce.CObj = co;
			if(co is CodeCompileUnit)
			{
				ce.Kind = ElementKind.Unit;
				ce.ElementName = Path.GetFileName(RefreshFileName);
				foreach(CodeNamespace cn in ((CodeCompileUnit)co).Namespaces) this.CodeObjectProcessing(ce.Elements, cn);
			}
			else if(co is CodeNamespace)
			{
				CodeNamespace cn = (CodeNamespace)co;
				ce.Kind = ElementKind.Namespace;
				ce.ElementName = cn.Name;
				// A namespace has no LinePragma, so the line that declares it stands in for
				// Select and Unelide.
				ce.DummyLine = this.NamespaceLine(cn.Name);
				foreach(CodeTypeDeclaration ctd in cn.Types) this.CodeObjectProcessing(ce.Elements, ctd);
			}
			else
			{
				CodeTypeMember ctm = (CodeTypeMember)co;
				ce.ElementName = ctm.Name;
				ce.Line = this.MyGetLineNumber(co);
				ce.Access = this.GetElementAccess(ctm.Attributes);
				ce.Scope = this.GetElementScope(ctm.Attributes);
				ce.New = this.GetElementNew(ctm.Attributes);
				ce.Overloaded = this.GetElementOverloaded(ctm.Attributes);
				if(co is CodeTypeDelegate) ce.Kind = ElementKind.Delegate;
				else if(co is CodeTypeDeclaration)
				{
					CodeTypeDeclaration ctd = (CodeTypeDeclaration)co;
					if(ctd.IsEnum) ce.Kind = ElementKind.Enum;
					else if(ctd.IsInterface) ce.Kind = ElementKind.Interface;
					else if(ctd.IsStruct) ce.Kind = ElementKind.Struct;
					else ce.Kind = ElementKind.Class;
					foreach(CodeTypeMember member in ctd.Members) this.CodeObjectProcessing(ce.Elements, member);
				}
				else if(co is CodeMemberField)
				{
					ce.Kind = ElementKind.Field;
					if(((int)ctm.Attributes & (int)MemberAttributes.ScopeMask)==(int)MemberAttributes.Const) ce.Scope = ElementScope.Const;
				}
				else if(co is CodeMemberMethod) ce.Kind = ElementKind.Method;
				else if(co is CodeMemberProperty)
				{
					ce.Kind = ElementKind.Property;
					if(((CodeMemberProperty)co).HasGet) ce.HasGet = ElementHasGet.Get;
					if(((CodeMemberProperty)co).HasSet) ce.HasSet = ElementHasSet.Set;
				}
				else if(co is CodeMemberEvent) ce.Kind = ElementKind.Event;
				else return;
			}
			this.InitImageIndex(ce);
			this.InitElementInfo(ce);
			this.InitElementQuotation(ce);
			elements.Add(ce);
		}

		/// <summary>
		/// The 1-based line in EditorLines that declares the namespace, or -1 when none does.
		/// </summary>
		private int NamespaceLine(string name)
		{
			for(int i=0;i<this.EditorLines.Count;i++)
			{
				string s = this.EditorLines[i].Trim();
				if(s.StartsWith("namespace ") && s.Substring(10).TrimStart().Split(' ', '{', ';')[0]==name) return i+1;
			}
			return -1;
		}
	}
}
