/*
 * Tracks a set of distinct struct values, typically enums, held in a HashSet. Add and remove
 * report whether the set changed, and the bulk versions filter their input and then call the
 * single-item methods. The Clear overloads other than the parameterless one replace OldItems with
 * a new, filtered set instead of emptying it in place.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Joystix_Pro.Enums {
	public class OldEnumContainer<T> where T : struct, IConvertible {
		private object _Locker;
		
		public HashSet<T> OldItems { get; private set; }


		public OldEnumContainer() {
			_Locker = new object();
			OldItems = new HashSet<T>();	
		}


		/// <summary>
		/// Returns true only when item was absent and has now been added; a duplicate leaves the
		/// set unchanged and returns false.
		/// </summary>
		public bool AddItem(T item) {
			if (!OldItems.Contains(item)) {
				OldItems.Add(item);
				return true;
			}
			return false;
		}


		/// <summary>
		/// A null item is handled like a duplicate: nothing is added and false is returned.
		/// </summary>
		public bool AddItem(T? item) {
			if (item != null && !OldItems.Contains(item.Value)) {
				OldItems.Add(item.Value);
				return true;
			}
			return false;
		}


		public void AddItems(IEnumerable<T> items) {
			// Except removes values already held and also collapses repeats within items, so each
			// distinct new value reaches AddItem once.
			var newItems = items.Except(OldItems).ToList();
			for (var c = 0; c < newItems.Count; c++) {
				AddItem(newItems[c]);
			}
		}


		public bool RemoveItem(T item) {
			if (OldItems.Contains(item)) {
				OldItems.Remove(item);
				return true;
			}
			return false;
		}


		public bool RemoveItem(T? item) {
			if (item != null && OldItems.Contains(item.Value)) {
				OldItems.Remove(item.Value);
				return true;
			}
			return false;
		}


		public void RemoveItems(IEnumerable<T> items) {
			List<T> heldItems;
			lock (_Locker) {
				// The held subset is copied to a list first so that removing entries does not
				// change OldItems while Intersect is still reading it.
				heldItems = OldItems.Intersect(items).ToList();
			}
			for (var c = 0; c < heldItems.Count; c++) {
				RemoveItem(heldItems[c]);
			}
		}


		public void Clear(T except) {
			// Keeps only entries whose ToString text equals that of except and drops all others.
			OldItems = new HashSet<T>(OldItems.Where(oi => oi.ToString() == except.ToString()).ToList().AsEnumerable());
		}


		public void Clear(T except, IEnumerable<T> excepts) {
			var result1 = new HashSet<T>(OldItems.Where(oi => oi.ToString() == except.ToString()).ToList().AsEnumerable());
			var result2 = new HashSet<T>(new HashSet<T>(OldItems.Intersect(excepts).ToList().AsEnumerable()));
			// The result is the union of entries matching except by ToString and entries also
			// present in excepts.
			OldItems = new HashSet<T>(result1.Union(result2));
		}


		public void Clear(IEnumerable<T> except) {
			OldItems = new HashSet<T>(OldItems.Intersect(except).ToList());
		}


		public void Clear() {
			OldItems.Clear();
		}
	}
}
