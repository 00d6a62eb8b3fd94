// Stand-in for the IDE's CodeDom provider, which cannot be had here: parses the editor's text with
// Roslyn and builds a CodeCompileUnit as System.CodeDom documents it.
using System;
using System.CodeDom;
using System.Collections;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace ElreDor.Host
{
	public class HostCodeDom
	{
		private readonly SyntaxTree tree;
		private readonly string fileName;
		private readonly CodeCompileUnit unit = new CodeCompileUnit();

		private HostCodeDom(string fileName, string text)
		{
			this.fileName = fileName;
			tree = CSharpSyntaxTree.ParseText(text);
		}

		/// <summary>Namespaces come flat with dotted names; types outside any namespace go into one with an empty name.</summary>
		public static CodeCompileUnit Build(string fileName, string text)
		{
			HostCodeDom builder = new HostCodeDom(fileName, text);
			CodeNamespace global = new CodeNamespace("");
			builder.unit.Namespaces.Add(global);
			builder.AddNamespaceMembers(global, "", ((CompilationUnitSyntax)builder.tree.GetRoot()).Members);
			if (global.Types.Count == 0) builder.unit.Namespaces.Remove(global);
			return builder.unit;
		}

		private void AddNamespaceMembers(CodeNamespace ns, string prefix, SyntaxList<MemberDeclarationSyntax> members)
		{
			foreach (MemberDeclarationSyntax member in members)
			{
				BaseNamespaceDeclarationSyntax nested = member as BaseNamespaceDeclarationSyntax;
				if (nested != null)
				{
					CodeNamespace cns = new CodeNamespace(prefix + nested.Name);
					unit.Namespaces.Add(cns);
					AddNamespaceMembers(cns, cns.Name + ".", nested.Members);
				}
				else
				{
					CodeTypeDeclaration type = TypeDeclaration(member, MemberAttributes.Assembly);
					if (type != null) ns.Types.Add(type);
				}
			}
		}

		private CodeTypeDeclaration TypeDeclaration(MemberDeclarationSyntax member, MemberAttributes defaultAccess)
		{
			CodeTypeDeclaration type;
			if (member is DelegateDeclarationSyntax)
				type = new CodeTypeDelegate(((DelegateDeclarationSyntax)member).Identifier.Text);
			else if (member is BaseTypeDeclarationSyntax)
			{
				BaseTypeDeclarationSyntax syntax = (BaseTypeDeclarationSyntax)member;
				type = new CodeTypeDeclaration(syntax.Identifier.Text);
				RecordDeclarationSyntax record = member as RecordDeclarationSyntax;
				if (member is EnumDeclarationSyntax) type.IsEnum = true;
				else if (member is InterfaceDeclarationSyntax) type.IsInterface = true;
				else if (member is StructDeclarationSyntax || (record != null && record.ClassOrStructKeyword.IsKind(SyntaxKind.StructKeyword))) type.IsStruct = true;
				else type.IsClass = true;
				type.TypeAttributes = (type.TypeAttributes & ~System.Reflection.TypeAttributes.VisibilityMask) | TypeAccess(member.Modifiers, defaultAccess == MemberAttributes.Assembly);
				if (member.Modifiers.Any(SyntaxKind.AbstractKeyword) || member.Modifiers.Any(SyntaxKind.StaticKeyword)) type.TypeAttributes |= System.Reflection.TypeAttributes.Abstract;
				if (member.Modifiers.Any(SyntaxKind.SealedKeyword) || member.Modifiers.Any(SyntaxKind.StaticKeyword)) type.TypeAttributes |= System.Reflection.TypeAttributes.Sealed;
				if (syntax is EnumDeclarationSyntax)
					foreach (EnumMemberDeclarationSyntax enumMember in ((EnumDeclarationSyntax)syntax).Members)
						type.Members.Add(Member(new CodeMemberField(type.Name, enumMember.Identifier.Text), enumMember, MemberAttributes.Public | MemberAttributes.Const));
				else
					foreach (MemberDeclarationSyntax child in ((TypeDeclarationSyntax)syntax).Members)
						AddTypeMember(type, child, type.IsInterface ? MemberAttributes.Public : MemberAttributes.Private);
				MarkOverloaded(type);
			}
			else return null;
			return (CodeTypeDeclaration)Member(type, member, defaultAccess);
		}

		private void AddTypeMember(CodeTypeDeclaration type, MemberDeclarationSyntax member, MemberAttributes defaultAccess)
		{
			if (member is BaseFieldDeclarationSyntax)
			{
				VariableDeclarationSyntax declaration = ((BaseFieldDeclarationSyntax)member).Declaration;
				foreach (VariableDeclaratorSyntax variable in declaration.Variables)
				{
					CodeTypeMember field;
					if (member is EventFieldDeclarationSyntax)
						field = new CodeMemberEvent { Name = variable.Identifier.Text, Type = new CodeTypeReference(declaration.Type.ToString()) };
					else
						field = new CodeMemberField(declaration.Type.ToString(), variable.Identifier.Text);
					type.Members.Add(Member(field, member, defaultAccess));
				}
				return;
			}
			CodeTypeMember result = TypeDeclaration(member, defaultAccess);
			if (result == null)
			{
				if (member is EventDeclarationSyntax)
					result = new CodeMemberEvent { Name = ((EventDeclarationSyntax)member).Identifier.Text };
				else if (member is MethodDeclarationSyntax)
					result = new CodeMemberMethod { Name = ((MethodDeclarationSyntax)member).Identifier.Text };
				else if (member is ConstructorDeclarationSyntax)
				{
					result = member.Modifiers.Any(SyntaxKind.StaticKeyword) ? (CodeMemberMethod)new CodeTypeConstructor() : new CodeConstructor();
					result.Name = ((ConstructorDeclarationSyntax)member).Identifier.Text;
				}
				else if (member is BasePropertyDeclarationSyntax)
				{
					BasePropertyDeclarationSyntax property = (BasePropertyDeclarationSyntax)member;
					CodeMemberProperty cp = new CodeMemberProperty();
					AccessorListSyntax accessors = property.AccessorList;
					cp.HasGet = accessors == null || accessors.Accessors.Any(a => a.IsKind(SyntaxKind.GetAccessorDeclaration));
					cp.HasSet = accessors != null && accessors.Accessors.Any(a => a.IsKind(SyntaxKind.SetAccessorDeclaration) || a.IsKind(SyntaxKind.InitAccessorDeclaration));
					if (property is IndexerDeclarationSyntax)
					{
						cp.Name = "Item";
						foreach (ParameterSyntax p in ((IndexerDeclarationSyntax)property).ParameterList.Parameters)
							cp.Parameters.Add(new CodeParameterDeclarationExpression(p.Type.ToString(), p.Identifier.Text));
					}
					else if (property is PropertyDeclarationSyntax) cp.Name = ((PropertyDeclarationSyntax)property).Identifier.Text;
					else return;
					result = cp;
				}
				else return;
				Member(result, member, defaultAccess);
			}
			type.Members.Add(result);
		}

		/// <summary>Sets Attributes from the modifiers and LinePragma at the first modifier or keyword.</summary>
		private CodeTypeMember Member(CodeTypeMember result, MemberDeclarationSyntax member, MemberAttributes defaultAttributes)
		{
			SyntaxTokenList m = member.Modifiers;
			MemberAttributes access = defaultAttributes & MemberAttributes.AccessMask;
			if (m.Any(SyntaxKind.PublicKeyword)) access = MemberAttributes.Public;
			else if (m.Any(SyntaxKind.ProtectedKeyword) && m.Any(SyntaxKind.InternalKeyword)) access = MemberAttributes.FamilyOrAssembly;
			else if (m.Any(SyntaxKind.ProtectedKeyword) && m.Any(SyntaxKind.PrivateKeyword)) access = MemberAttributes.FamilyAndAssembly;
			else if (m.Any(SyntaxKind.ProtectedKeyword)) access = MemberAttributes.Family;
			else if (m.Any(SyntaxKind.InternalKeyword)) access = MemberAttributes.Assembly;
			else if (m.Any(SyntaxKind.PrivateKeyword)) access = MemberAttributes.Private;
			MemberAttributes scope = defaultAttributes & MemberAttributes.ScopeMask;
			if (m.Any(SyntaxKind.StaticKeyword)) scope = MemberAttributes.Static;
			else if (m.Any(SyntaxKind.AbstractKeyword)) scope = MemberAttributes.Abstract;
			else if (m.Any(SyntaxKind.OverrideKeyword)) scope = MemberAttributes.Override;
			else if (m.Any(SyntaxKind.ConstKeyword)) scope = MemberAttributes.Const;
			else if (m.Any(SyntaxKind.VirtualKeyword)) scope = 0;
			else if (scope == 0) scope = MemberAttributes.Final;
			result.Attributes = access | scope | (m.Any(SyntaxKind.NewKeyword) ? MemberAttributes.New : 0);
			SyntaxToken first = member.AttributeLists.Count > 0 ? member.AttributeLists.Last().GetLastToken().GetNextToken() : member.GetFirstToken();
			result.LinePragma = new CodeLinePragma(fileName, tree.GetLineSpan(first.Span).StartLinePosition.Line + 1);
			return result;
		}

		private static System.Reflection.TypeAttributes TypeAccess(SyntaxTokenList m, bool topLevel)
		{
			bool isPublic = m.Any(SyntaxKind.PublicKeyword), isProtected = m.Any(SyntaxKind.ProtectedKeyword);
			bool isInternal = m.Any(SyntaxKind.InternalKeyword), isPrivate = m.Any(SyntaxKind.PrivateKeyword);
			if (topLevel) return isPublic ? System.Reflection.TypeAttributes.Public : System.Reflection.TypeAttributes.NotPublic;
			if (isPublic) return System.Reflection.TypeAttributes.NestedPublic;
			if (isProtected && isInternal) return System.Reflection.TypeAttributes.NestedFamORAssem;
			if (isProtected && isPrivate) return System.Reflection.TypeAttributes.NestedFamANDAssem;
			if (isProtected) return System.Reflection.TypeAttributes.NestedFamily;
			if (isInternal) return System.Reflection.TypeAttributes.NestedAssembly;
			return System.Reflection.TypeAttributes.NestedPrivate;
		}

		/// <summary>A method is overloaded where the type has another method of that name.</summary>
		private static void MarkOverloaded(CodeTypeDeclaration type)
		{
			Hashtable counts = new Hashtable();
			foreach (CodeTypeMember member in type.Members)
				if (member is CodeMemberMethod) counts[member.Name] = (counts[member.Name] == null ? 0 : (int)counts[member.Name]) + 1;
			foreach (CodeTypeMember member in type.Members)
				if (member is CodeMemberMethod && (int)counts[member.Name] > 1) member.Attributes |= MemberAttributes.Overloaded;
		}
	}
}
