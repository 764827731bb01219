/*
 * Exposes the collection to Windows Runtime callers as a read-only vector and to XAML binding as a
 * bindable iterable. Each explicit interface member forwards to the class's own public member of
 * the same name, so size, lookup, bulk copy and iteration behave identically through every view.
 */
namespace VellaVik
{
	/// <summary>Provides product information for a printer.</summary>
    public sealed partial class ProductInformationCollection : Windows.Foundation.Collections.IVectorView<ProductInformation>, Windows.UI.Xaml.Interop.IBindableIterable
    {
		uint Windows.Foundation.Collections.IVectorView<ProductInformation>.Size
        {
			get 
			{
				return Size;
			}
        }

		uint Windows.Foundation.Collections.IVectorView<ProductInformation>.GetMany(uint startIndex, ProductInformation[] items) 
		{
			return GetMany(startIndex, items);
		}

		bool Windows.Foundation.Collections.IVectorView<ProductInformation>.IndexOf(ProductInformation value, out uint index) 
		{
			return IndexOf(value, out index);
		}

		ProductInformation Windows.Foundation.Collections.IVectorView<ProductInformation>.GetAt(uint index) 
		{
			return GetAt(index);
		}

		Windows.Foundation.Collections.IIterator<ProductInformation> Windows.Foundation.Collections.IIterable<ProductInformation>.First ()
		{
			return First();
		}

		Windows.UI.Xaml.Interop.IBindableIterator Windows.UI.Xaml.Interop.IBindableIterable.First ()
		{
			// XAML binding needs an IBindableIterator, so the typed iterator from First is cast;
			// an iterator object lacking that interface would throw InvalidCastException here.
			return (Windows.UI.Xaml.Interop.IBindableIterator)this.First();
		}
    }
}
