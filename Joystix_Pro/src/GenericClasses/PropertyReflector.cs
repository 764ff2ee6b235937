/*
 * Reads a named public property from an object by reflection and casts its value to T. When no
 * property has that name, it throws ArgumentException naming the property and the object's type.
 */
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using System;
using System.Linq;
using System.Text;

namespace Joystix_Pro.GenericClasses {
	public class PropertyReflector : IPropertyReflector {
		public T Reflect<T>(object reflectFrom, string propertyName) where T : new() {
			object reflectResult = new object();

			if (reflectFrom.GetType().GetProperties().Where(p => p.Name == propertyName).Count() > 0) {
				reflectResult = reflectFrom.GetType().GetProperty(propertyName).GetValue(reflectFrom, null);
			}
			else {
				var messageBuilder = new StringBuilder();
				messageBuilder.Append("Property:");
				messageBuilder.Append(propertyName);
				messageBuilder.Append(" does not exist for type:");
				messageBuilder.Append(reflectFrom.GetType().ToString());

				throw new ArgumentException(messageBuilder.ToString());
			}

			// The cast throws when the value is not a T, and also when it is null and T is a value
			// type.
			return (T)reflectResult;
		}
	}
}
