/*
 * Keeps a list of distinct comparable items. Add and remove check membership first, and the bulk
 * versions loop over the single-item methods. The Clear overloads other than the parameterless one
 * replace the list with a filtered copy.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Joystix_Pro.GenericClasses {
	public class OldItemContainer<T> where T : IComparable<T> {
		public List<T> OldItems { get; private set; }

		public OldItemContainer() {
			OldItems = new List<T>();
		}


		public bool AddItem(T item) {
			// Contains uses default equality rather than CompareTo, so duplicates are judged by
			// Equals.
			if (!OldItems.Contains(item)) {
				OldItems.Add(item);
				return true;
			}
			return false;
		}


		public void RemoveItem(T item) {
			if (OldItems.Contains(item)) {
				OldItems.Remove(item);
			}
		}


		/// <summary>
		/// Adds every item not yet present and returns false if any was skipped, including repeats
		/// within items; for example, adding [1, 1] to an empty list adds 1 once and returns false.
		/// </summary>
		public bool AddItems(IEnumerable<T> items) {
			var itemList = items.ToList();
			var allSuccess = true;
			for (var c = 0; c < itemList.Count; c++) {
				if (!AddItem(itemList[c])) {
					allSuccess = false;
					continue;
				}
			}
			return allSuccess;
		}


		public void RemoveItems(IEnumerable<T> items) {
			var itemList = items.ToList();
			for (var c = 0; c < itemList.Count; c++) {
				RemoveItem(itemList[c]);
			}
		}


		public void Clear(T except) {
			// Keeps only entries for which CompareTo(except) returns 0.
			OldItems = new List<T>(OldItems.Where(oi => oi.CompareTo(except) == 0).ToList().AsEnumerable());
		}


		public void Clear(T except, IEnumerable<T> excepts) {
			// Passing through HashSets drops repeated entries, so the new list holds each kept
			// value only once.
			var result1 = new HashSet<T>(OldItems.Where(oi => oi.CompareTo(except) == 0).ToList().AsEnumerable());
			var result2 = new HashSet<T>(new HashSet<T>(OldItems.Intersect(excepts).ToList().AsEnumerable()));
			OldItems = new List<T>(result1.Union(result2));
		}


		public void Clear(IEnumerable<T> except) {
			// Keeps only entries also found in except; Intersect also drops repeats among them.
			OldItems = new List<T>(OldItems.Intersect(except).ToList());
		}


		public void Clear() {
			OldItems.Clear();
		}
	}
}
