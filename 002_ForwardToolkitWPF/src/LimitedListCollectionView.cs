using System;
using System.Collections;
using System.Windows.Data;


namespace Forward.Toolkit.WPF
{
	/// <summary>
	/// Provides an interface that allows the user to cycle through a collection based on a specified maximum limit.
	/// </summary>
	public class LimitedListCollectionView : CollectionView, IEnumerable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LimitedListCollectionView"/> class.
		/// </summary>
		/// <param name="list">The list.</param>
		public LimitedListCollectionView(IEnumerable list)
			: base(list)
		{
			// Int32.MaxValue leaves the view uncapped, so Count falls back to the source count
			// until a smaller limit is set.
			this.Limit = Int32.MaxValue;
		}

		#region Properties


		/// <summary>
		/// Gets or sets the limit.
		/// </summary>
		/// <value>The limit.</value>
		public Int32 Limit
		{
			get;
			set;
		}


		/// <summary>
		/// Gets the number of items in the collection, based on the <see cref="Limit"/> property.
		/// </summary>
		/// <value></value>
		public override Int32 Count
		{
			get
			{
				// With 25 source items and Limit 10, Count reports 10. A negative Limit gives a
				// negative Count, so callers should keep Limit at zero or above.
				return Math.Min(base.Count, this.Limit);
			}
		}

		#endregion

		#region Methods


		/// <summary>
		/// Enumerates the items from the current position up to the limit.
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			do
			{
				// Enumeration starts at the current item, not the first one, so a view positioned
				// at 3 yields items 3 up to the limit. Before the first item, this yields null.
				yield return this.CurrentItem;
			}
			while (this.MoveCurrentToNext());
		}


		/// <summary>
		/// Moves the <see cref="CollectionView.CurrentItem"/> to the <see cref="LimitedListCollectionView.Limit"/> position.
		/// </summary>
		/// <returns>true if the resulting <see cref="CollectionView.CurrentItem"/> is an item within the view; otherwise false.</returns>
		public override Boolean MoveCurrentToLast()
		{
			// With Limit 0 or an empty source, Count - 1 is -1, which the base treats as
			// before-first.
			return base.MoveCurrentToPosition(this.Count - 1);
		}


		/// <summary>
		/// Moves the <see cref="CollectionView.CurrentItem"/> to the next position.
		/// </summary>
		/// <returns>true if the resulting <see cref="CollectionView.CurrentItem"/> is an item within the view; otherwise false.</returns>
		public override Boolean MoveCurrentToNext()
		{
			// Leaving the last allowed item jumps to base.Count, the true after-last slot, so
			// IsCurrentAfterLast stays consistent with the base view even though items past Limit
			// still exist.
			return (base.CurrentPosition == (this.Count - 1)) ? base.MoveCurrentToPosition(base.Count) : base.MoveCurrentToNext();
		}


		/// <summary>
		/// Moves the <see cref="CollectionView.CurrentItem"/> to the previous position.
		/// </summary>
		/// <returns>true if the resulting <see cref="CollectionView.CurrentItem"/> is an item within the view; otherwise false.</returns>
		public override Boolean MoveCurrentToPrevious()
		{
			// From after-last, stepping back lands on the last allowed item, skipping the hidden
			// items between Limit and the real end.
			return (base.IsCurrentAfterLast) ? base.MoveCurrentToPosition(this.Count - 1) : base.MoveCurrentToPrevious();
		}


		/// <summary>
		/// Moves the <see cref="CollectionView.CurrentItem"/> to the specified position.
		/// </summary>
		/// <param name="position">The index to move the <see cref="CollectionView.CurrentItem"/> to.</param>
		/// <returns>true if the resulting <see cref="CollectionView.CurrentItem"/> is an item within the view; otherwise false.</returns>
		public override Boolean MoveCurrentToPosition(Int32 position)
		{
			// Any position at or past the limit becomes after-last, so hidden items can never
			// become current through this method.
			return base.MoveCurrentToPosition((position < this.Count) ? position : base.Count);
		}


		#endregion
	}

}
