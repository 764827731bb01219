namespace VellaVik
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a read-only collection of printer devices.
    /// </summary>
    internal sealed class ItemList : IReadOnlyList<PrinterDevice>
    {
        /// <summary>
        /// Changes only through Add; callers see the list through IReadOnlyList, so they can read
        /// it but not change it. Adding while a caller enumerates makes that enumerator throw.
        /// </summary>
        private ObservableCollection<PrinterDevice> collection;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemList"/> class.
        /// </summary>
        internal ItemList()
        {
            // Starts empty, so Count is 0 and any index throws ArgumentOutOfRangeException until
            // Add is called.
            this.collection = new ObservableCollection<PrinterDevice>();
        }

        /// <summary>
        /// Gets item from the collection at the specified index.
        /// </summary>
        /// <param name="index">The index inside collection.</param>
        public PrinterDevice this[int index] => this.collection[index];

        /// <summary>
        /// Gets value indicating the total amount of devices in the collection.
        /// </summary>
        public int Count => this.collection.Count;

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An enumerator object that can be used to iterate through the collection.</returns>
        public IEnumerator<PrinterDevice> GetEnumerator() => this.collection.GetEnumerator();

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An enumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => this.collection.GetEnumerator();

        /// <summary>
        /// Adds the device to the end, so it takes index Count - 1. Duplicates and null are stored
        /// as given, since the collection does no check. This method is internal, so only the
        /// component can fill the list.
        /// </summary>
        internal void Add(PrinterDevice item)
        {
            this.collection.Add(item);
        }
    }
}
