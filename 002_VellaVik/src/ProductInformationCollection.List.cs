/*
 * Turns each device of a search result into a ProductInformation once, at construction, and serves
 * them as a read-only list. Windows Runtime vector-style members (Size, GetAt, IndexOf, GetMany,
 * First) read the same list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VellaVik
{
	public sealed partial class ProductInformationCollection : IReadOnlyList<ProductInformation>
	{
		readonly List<ProductInformation> items;

		internal ProductInformationCollection(ItemList devices)
		{
			items = devices.Select(device => new ProductInformation(device)).ToList();
		}

		/// <summary>Gets the number of printers found.</summary>
		public int Count => items.Count;

		/// <summary>Gets the printer at the index.</summary>
		public ProductInformation this[int index] => items[index];

		/// <summary>Returns an enumerator over the printers found.</summary>
		public IEnumerator<ProductInformation> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

		uint Size => (uint)items.Count;

		ProductInformation GetAt(uint index) => items[(int)index];

		/// <summary>
		/// When the value is absent this returns false and sets index to 0, so callers must check
		/// the result.
		/// </summary>
		bool IndexOf(ProductInformation value, out uint index)
		{
			int found = items.IndexOf(value);
			index = found < 0 ? 0 : (uint)found;
			return found >= 0;
		}

		/// <summary>
		/// The parameter named items hides the field, but GetAt still reads the field. Example:
		/// with Size 5, startIndex 3 and a four-slot array, two items are copied and 2 is returned.
		/// </summary>
		uint GetMany(uint startIndex, ProductInformation[] items)
		{
			uint count = 0;
			for (; startIndex + count < Size && count < items.Length; count++)
			{
				items[count] = GetAt(startIndex + count);
			}
			return count;
		}

		Iterator First() => new Iterator(items);

		/// <summary>Walks the collection for Windows Runtime callers.</summary>
		sealed class Iterator : Windows.Foundation.Collections.IIterator<ProductInformation>, Windows.UI.Xaml.Interop.IBindableIterator
		{
			readonly List<ProductInformation> items;
			/// <summary>
			/// index starts at 0, so Current is already the first item before any MoveNext. For an
			/// empty list HasCurrent is false from the start.
			/// </summary>
			int index;

			internal Iterator(List<ProductInformation> items)
			{
				this.items = items;
			}

			public ProductInformation Current => items[index];
			object Windows.UI.Xaml.Interop.IBindableIterator.Current => Current;
			public bool HasCurrent => index < items.Count;

			public bool MoveNext()
			{
				index++;
				return HasCurrent;
			}
		}
	}
}
