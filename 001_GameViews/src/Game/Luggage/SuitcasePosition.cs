using System;
using UnityEngine;

namespace Game.Luggage
{
	/// <summary>
	/// A slot in a suitcase's 4 by 2 grid: x is the column, y the row (0 is the top row).
	/// </summary>
	[Serializable]
	public struct SuitcasePosition : IComparable<SuitcasePosition>
	{
		public int x;
		public int y;

		public SuitcasePosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public static SuitcasePosition invalid { get { return new SuitcasePosition(-1, -1); } }

		public bool IsValid()
		{
			return x >= 0 && x < 4 && y >= 0 && y < 2;
		}

		/// <summary>
		/// Grid order: row by row, left to right within each row.
		/// </summary>
		public int CompareTo(SuitcasePosition other)
		{
			return (y != other.y) ? y.CompareTo(other.y) : x.CompareTo(other.x);
		}

		public static bool operator ==(SuitcasePosition lhs, SuitcasePosition rhs) { return lhs.x == rhs.x && lhs.y == rhs.y; }
		public static bool operator !=(SuitcasePosition lhs, SuitcasePosition rhs) { return !(lhs == rhs); }
		public override bool Equals(object obj) { return obj is SuitcasePosition && this == (SuitcasePosition)obj; }
		public override int GetHashCode() { return x * 31 + y; }

		/// <summary>
		/// Grid coordinates from the views land on whole numbers at the centre of a slot.
		/// </summary>
		public static explicit operator SuitcasePosition(Vector2 position)
		{
			return new SuitcasePosition(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y));
		}

		public static implicit operator Vector2(SuitcasePosition position)
		{
			return new Vector2(position.x, position.y);
		}
	}
}
