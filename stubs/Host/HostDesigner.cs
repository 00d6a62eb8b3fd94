// Stand-in for the IDE's form designer, which cannot be had here: System.Design's DesignSurface
// holding the components that the file's first Form class declares, with a plain selection service
// of its own that takes any component (Mono's selection UI casts each selected one to Control).
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace ElreDor.Host
{
	public class HostDesigner
	{
		/// <summary>
		/// The root is a Form; each field whose type is a System.Windows.Forms component becomes a
		/// component of that name, and a control goes into the Controls of the one named in
		/// `this.x.Controls.Add(this.y)`, else into the root. Null when the file has no form.
		/// </summary>
		public static DesignSurface Load(string text)
		{
			ClassDeclarationSyntax form = CSharpSyntaxTree.ParseText(text).GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>()
				.FirstOrDefault(c => c.BaseList != null && c.BaseList.Types.Any(t => LastName(t.Type.ToString()) == "Form"));
			if (form == null) return null;
			DesignSurface surface = new HostDesignSurface();
			surface.BeginLoad(typeof(Form));
			IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
			host.RootComponent.Site.Name = form.Identifier.Text;
			Hashtable made = new Hashtable();
			ArrayList order = new ArrayList();
			foreach (FieldDeclarationSyntax field in form.Members.OfType<FieldDeclarationSyntax>())
			{
				Type type = typeof(Form).Assembly.GetType("System.Windows.Forms." + LastName(field.Declaration.Type.ToString()));
				if (type == null || type.IsAbstract || !typeof(IComponent).IsAssignableFrom(type)) continue;
				foreach (VariableDeclaratorSyntax variable in field.Declaration.Variables)
				{
					made[variable.Identifier.Text] = host.CreateComponent(type, variable.Identifier.Text);
					order.Add(variable.Identifier.Text);
				}
			}
			Hashtable parents = new Hashtable();
			foreach (InvocationExpressionSyntax call in form.DescendantNodes().OfType<InvocationExpressionSyntax>())
			{
				MemberAccessExpressionSyntax add = call.Expression as MemberAccessExpressionSyntax;
				MemberAccessExpressionSyntax controls = add == null ? null : add.Expression as MemberAccessExpressionSyntax;
				if (add == null || add.Name.Identifier.Text != "Add" || controls == null || controls.Name.Identifier.Text != "Controls"
					|| call.ArgumentList.Arguments.Count != 1) continue;
				string child = FieldName(call.ArgumentList.Arguments[0].Expression), parent = FieldName(controls.Expression);
				if (child != null && parent != null) parents[child] = parent;
			}
			foreach (string name in order)
			{
				Control control = made[name] as Control;
				if (control == null) continue;
				Control parent = parents[name] == null ? null : made[parents[name]] as Control;
				(parent ?? (Control)host.RootComponent).Controls.Add(control);
			}
			return surface;
		}

		private static string LastName(string typeName)
		{
			return typeName.Substring(typeName.LastIndexOf('.') + 1);
		}

		/// <summary>The field that `this.x` or `x` names.</summary>
		private static string FieldName(ExpressionSyntax expression)
		{
			MemberAccessExpressionSyntax access = expression as MemberAccessExpressionSyntax;
			if (access != null && access.Expression is ThisExpressionSyntax) return access.Name.Identifier.Text;
			IdentifierNameSyntax identifier = expression as IdentifierNameSyntax;
			return identifier == null ? null : identifier.Identifier.Text;
		}
	}

	/// <summary>A design surface whose selection service is a HostSelectionService once it is loaded.</summary>
	public class HostDesignSurface : DesignSurface
	{
		protected override void OnLoaded(LoadedEventArgs e)
		{
			ServiceContainer.RemoveService(typeof(ISelectionService));
			ServiceContainer.AddService(typeof(ISelectionService), new HostSelectionService());
			base.OnLoaded(e);
		}
	}

	/// <summary>Holds the selected components in order, the first being the primary one.</summary>
	public class HostSelectionService : ISelectionService
	{
		private ArrayList selected = new ArrayList();

		public event EventHandler SelectionChanged;
		public event EventHandler SelectionChanging { add { } remove { } }

		public object PrimarySelection { get { return selected.Count == 0 ? null : selected[0]; } }
		public int SelectionCount { get { return selected.Count; } }
		public bool GetComponentSelected(object component) { return selected.Contains(component); }
		public ICollection GetSelectedComponents() { return selected.ToArray(); }
		public void SetSelectedComponents(ICollection components) { SetSelectedComponents(components, SelectionTypes.Replace); }

		public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
		{
			selected = new ArrayList(components);
			if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
		}
	}
}
