using System;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace DrameTec.SpellChecker.Dictionary.Affix
{
	/// <summary>
  ///   A collection of 'AffixEntry' instances</summary>
	/// <remarks>
  ///   Based on the .NET Framework class 'CollectionBase'.
  /// </remarks>
	/// <seealso cref="System.Collections.CollectionBase"/>
	[Serializable]
	public class AffixEntryCollection : CollectionBase
	{
		#region Constructors
		/// <summary>
		///   Constructor. </summary>
		/// <remarks>
		///		Initializes a new instance of the 
    ///   'AffixEntryCollection' class.
		/// </remarks>
		public AffixEntryCollection()
		{
		}

		#region Construction with an Array
		/// <summary>
		///   Constructor which takes an Array of instances. </summary>
		/// <remarks>
		///		Initializes a new instance of the 
    ///   'AffixEntryCollection class.
		/// </remarks>
		/// <param name="value"> 
    ///  An array of 'AffixEntry' objects to initialise this 'Collection' 
    /// with.
    /// </param>
		public AffixEntryCollection(AffixEntry[] value)
		{
			// Passing null throws NullReferenceException inside AddRange, as value.Length is read
			// without a check.
			this.AddRange(value);
		}
		#endregion 
		#region Construction with another Collection
		/// <summary>
		///   Constructor which takes another 'AffixEntryCollection'. </summary>
    /// <remarks>
    ///		Initializes a new instance of the 
    ///   'AffixEntryCollection class.
    /// </remarks>
		/// <param name="value">
    ///  An 'AffixEntryCollection' to initialise this 'Collection' with.
    ///</param>
		public AffixEntryCollection(AffixEntryCollection value)
		{
			// Each entry is added one at a time through Add, so the entries are shared with the
			// source collection and not copied.
			this.AddRange(value);
		}
		#endregion
		#endregion 
		/// <summary>
		///   Indexer. </summary>
		/// <remarks>
		///   This class is a fast and type-safe collection. To accomplish this, 
		///   indexers are implemented in place of 'GetByName()', or 
		///   'GetByPath()' type methods to access elements in the collection. 'this' 
		///   is a C# reserved word that declares an indexer. You then define the 
		///   'get' or 'set' indexer code. Indexer definitions are allowed to 
		///   be overloaded.
		/// </remarks>
		public AffixEntry this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if the underlying list holds a
				// non-AffixEntry. The typed methods here only ever add AffixEntry or null.
				return (AffixEntry) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		///   Add method.</summary>
		/// <remarks>
		///  When you add an instance of a 'AffixEntry' to a collection it 
		///  gets Boxed and saved as a type of 'Object'. Since Collections 
		///  are type-unsafe because collections are designed to hold any 
		///  value type.
		/// </remarks>
		/// <param name="value">The 'AffixEntry' to Add</param>
		public int Add(AffixEntry value)
		{
			// Duplicates and null are accepted. The return value is the zero-based position of the
			// new entry.
			return List.Add(value);
		}

		/// <summary>
		///   AddRange method. </summary>
		/// <remarks>
		///  Adds an array of 'AffixEntry' objects to the 'AffixEntryCollection'. 
		/// </remarks>
    /// <param name="value">Array of the AffixEntry instances.</param>
		public void AddRange(AffixEntry[] value)
		{
			// Entries are appended in array order after any existing ones. A null array throws
			// before anything is added.
			for (int i = 0; i < value.Length; i++)
			{
				this.Add(value[i]);
			}
		}

		/// <summary>
		///   AddRange method. </summary>
		/// <remarks>
    ///  Adds the contents of another 'AffixEntryCollection' to the current 
    /// collection.
    /// </remarks>
		/// <param name="value">
    ///  The 'AffixEntryCollection'to add to the current collection.
    /// </param>
		public void AddRange(AffixEntryCollection value)
		{
			// Count is read again on every pass. The source must not be this same collection, or
			// the loop keeps meeting the entries it just added.
			for (int i = 0; i < value.Count; i++)
			{
				this.Add(value[i]);
			}
		}

		/// <summary>
		///   Contains method. </summary>
    /// <remarks>
    ///  Determines whether a specified 'AffixEntry' is in the 
    /// 'AffixEntryCollection'.
    /// </remarks>
		/// <param name="value">The 'AffixEntry' instance to check for</param>
		/// <returns>True if found</returns>
		public bool Contains(AffixEntry value)
		{
			// The match uses AffixEntry.Equals, so the result depends on how that type defines
			// equality.
			return List.Contains(value);
		}

		/// <summary>
		///   CopyTo method. </summary>
		/// <remarks>
		///   Inherited from 'CollectionBase'. Copies the 'CollectionBase' 
    ///   instance elements to a one-dimensional 'Array', starting at the 
    ///   specified index.
		/// </remarks>
		/// <param name="array">
    ///  The one-dimensional 'Array' that is the destination of the  
    ///  elements copied from 'CollectionBase'. The 'Array' must have 
    ///  zero-based indexing.
    /// </param>
		/// <param name="index">
    ///  The zero-based index in 'Array' at which copying begins.
    /// </param>
		public void CopyTo([In, Out] AffixEntry[] array, int index)
		{
			// Throws if the array is too short to hold Count entries from index onward.
			List.CopyTo(array, index);
		}

		/// <summary>
		///   IndexOf method. </summary>
		/// <remarks>
		///  Returns the index of the specified 'AffixEntry' in the collection.
    ///</remarks>
		/// <param name="value">
    ///  The 'AffixEntry' instance to get the index of
    /// </param>
		/// <returns>
    ///  The index of a specified 'AffixEntry' in the 
    ///  'AffixEntryCollection'.
    /// </returns>
		public int IndexOf(AffixEntry value)
		{
			// Returns -1 when the entry is not present. Otherwise it returns the first match by
			// Equals.
			return List.IndexOf(value);
		}

		/// <summary>
		///   Insert method. </summary>
		/// <remarks>
    ///  Inserts a 'AffixEntry' into the 'AffixEntryCollection' at a specified 
    /// index.
    /// </remarks>
		/// <param name="index">The index position to insert the AffixEntry at.</param>
		/// <param name="value">The AffixEntry type value to insert.</param>
		public void Insert(int index, AffixEntry value)
		{
			// index may equal Count, which appends. Any larger index throws
			// ArgumentOutOfRangeException.
			List.Insert(index, value);
		}

		/// <summary>
		///   GetEnumerator method. </summary>
		/// <remarks>
    ///  Gets an 'AffixEntryEnumerator' instance used to enumerate the 
    /// 'AffixEntryCollection' instance.
    /// </remarks>
		/// <returns>
    ///  Returns an 'AffixEntryEnumerator' instance used to enumerate the 
    ///  'AffixEntryCollection'.
    /// </returns>
		new public AffixEntryEnumerator GetEnumerator()
		{
			// Hides CollectionBase.GetEnumerator, so foreach over this type gets the typed
			// enumerator.
			return new AffixEntryEnumerator(this);
		}

		/// <summary>
		///   Remove method. </summary>
    /// <remarks>
    ///  Removes a 'AffixEntry' instance from the 'AffixEntryCollection'.
    /// </remarks>
    /// <param name="value">
    ///  The 'AffixEntry' instance to remove from the collection.
    /// </param>
		public void Remove(AffixEntry value)
		{
		  // Only the first matching entry is removed. With CollectionBase an entry that is not
		  // present raises ArgumentException rather than being ignored.
		  List.Remove(value);
		}
	}
}
