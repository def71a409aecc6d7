/*
 * Gives foreach over an AffixEntryCollection a typed Current by wrapping the collection's own
 * enumerator and casting each item to AffixEntry.
 */
using System;
using System.Collections;

namespace DrameTec.SpellChecker.Dictionary.Affix
{
	/// <summary>Typed enumerator of an 'AffixEntryCollection'.</summary>
	public class AffixEntryEnumerator : IEnumerator
	{
		IEnumerator baseEnumerator;

		public AffixEntryEnumerator(AffixEntryCollection mappings)
		{
			baseEnumerator = ((IEnumerable)mappings).GetEnumerator();
		}

		public AffixEntry Current
		{
			// An item that is not an AffixEntry throws InvalidCastException here.
			get { return (AffixEntry)baseEnumerator.Current; }
		}

		object IEnumerator.Current
		{
			get { return baseEnumerator.Current; }
		}

		public bool MoveNext()
		{
			return baseEnumerator.MoveNext();
		}

		public void Reset()
		{
			baseEnumerator.Reset();
		}
	}
}
