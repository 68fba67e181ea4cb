// Stand-in for the HOTween tweening library: the plugin that tweens one property or field, found by
// reflection, public or not, of type float, int, Vector2, Vector3, Quaternion or Color.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public sealed class PropertyPlugin
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		readonly object target;
		readonly PropertyInfo property;
		readonly FieldInfo field;
		readonly bool isFrom;
		object startValue;
		object endValue;

		PropertyPlugin(object target, PropertyInfo property, FieldInfo field, object value, bool isFrom)
		{
			this.target = target;
			this.property = property;
			this.field = field;
			this.isFrom = isFrom;
			if(isFrom)
			{
				startValue = value;
				endValue = Get();
				Set(startValue);
			}
			else
			{
				endValue = value;
			}
		}

		/// <summary>
		/// Null, with a warning, when the target has no such member or it cannot be tweened to value.
		/// </summary>
		internal static PropertyPlugin Create(object target, string name, object value, bool isFrom)
		{
			// The most derived member wins over one it hides with "new".
			for(Type type = target.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, Flags);
				FieldInfo field = property == null ? type.GetField(name, Flags) : null;
				if(property == null && field == null)
				{
					continue;
				}
				if(property != null && (!property.CanRead || !property.CanWrite))
				{
					break;
				}
				object converted = Convert(value, property != null ? property.PropertyType : field.FieldType);
				if(converted == null)
				{
					break;
				}
				return new PropertyPlugin(target, property, field, converted, isFrom);
			}
			Debug.LogWarning("HOTween: " + target.GetType().Name + "." + name + " cannot be tweened to " + value);
			return null;
		}

		internal void Startup()
		{
			if(!isFrom)
			{
				startValue = Get();
			}
		}

		internal void Apply(float ratio)
		{
			Set(Lerp(startValue, endValue, ratio));
		}

		object Get()
		{
			return property != null ? property.GetValue(target, null) : field.GetValue(target);
		}

		void Set(object value)
		{
			if(property != null)
			{
				property.SetValue(target, value, null);
			}
			else
			{
				field.SetValue(target, value);
			}
		}

		// The value as the member's type, or null if that type is not one tweened here.
		static object Convert(object value, Type type)
		{
			if(value == null)
			{
				return null;
			}
			if(type == typeof(float) || type == typeof(int))
			{
				return value is IConvertible ? System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture) : null;
			}
			bool supported = type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion) || type == typeof(Color);
			return supported && type.IsInstanceOfType(value) ? value : null;
		}

		// Unclamped, so that Back and Elastic eases overshoot; quaternions follow the shorter arc.
		static object Lerp(object from, object to, float t)
		{
			if(from is float)
			{
				float a = (float)from;
				return a + ((float)to - a) * t;
			}
			if(from is int)
			{
				int a = (int)from;
				return (int)Math.Round(a + ((int)to - a) * (double)t);
			}
			if(from is Vector2)
			{
				Vector2 a = (Vector2)from;
				Vector2 b = (Vector2)to;
				return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
			}
			if(from is Vector3)
			{
				Vector3 a = (Vector3)from;
				Vector3 b = (Vector3)to;
				return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
			}
			if(from is Quaternion)
			{
				return Quaternion.SlerpUnclamped((Quaternion)from, (Quaternion)to, t);
			}
			Color c = (Color)from;
			Color d = (Color)to;
			return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
		}
	}
}
