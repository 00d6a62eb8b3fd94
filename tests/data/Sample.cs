/*
 * Sample source the host loads, mixing delegates, events, constants, fields, constructors,
 * overloads, properties, an indexer and nested types, with varied modifiers, across two
 * namespaces.
 */
using System;

namespace Demo.Shapes
{
	public delegate void Changed(object sender);

	/// <summary>A shape.</summary>
	[Serializable]
	public abstract class Shape
	{
		public const int Sides = 0;
		protected internal static int count, total;
		private string name;
		public event Changed OnChanged;

		public Shape() { }
		static Shape() { }

		public abstract double Area();
		public virtual void Move(int dx) { }
		/// <summary>
		/// Same name as the virtual Move, told apart by parameter count.
		/// </summary>
		public void Move(int dx, int dy) { }
		internal static void Reset() { }

		public string Name { get { return name; } set { name = value; } }
		protected int Id { get; }
		public int this[int index] { get { return index; } }

		private struct Point
		{
			public int X;
		}

		public interface IDrawable
		{
			void Draw();
		}

		protected enum Color { Red, Green }
	}

	internal sealed class Circle : Shape
	{
		public override double Area() { return 0; }
		/// <summary>
		/// Hides the base Reset with new.
		/// </summary>
		public new static void Reset() { }
	}
}

namespace Demo.Tools
{
	/// <summary>
	/// No modifiers, so default access applies.
	/// </summary>
	class Helper
	{
		void Help() { }
	}
}
