using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// The reflection helpers the directory entities compare, update and merge themselves with:
    /// only data members take part; nested entities are handled by the entities themselves and
    /// values of basic types are compared directly.
    /// </summary>
    internal static class EntityExtensions
    {
        public static bool IsDataMember(this PropertyInfo property)
        {
            return Attribute.IsDefined(property, typeof(DataMemberAttribute));
        }

        public static bool IsDirectoryEntity(this PropertyInfo property)
        {
            return typeof(IDirectoryEntity).IsAssignableFrom(property.PropertyType);
        }

        /// <summary>
        /// Primitive types, enums, strings, dates, time spans, Guids and decimals, and lists of them.
        /// </summary>
        public static bool IsBasic(this Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)
                || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(decimal))
            {
                return true;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return underlying.IsBasic();
            }
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
            {
                return type.GetGenericArguments()[0].IsBasic();
            }
            return false;
        }

        /// <summary>
        /// Equal values, or sequences with equal items in the same order; null equals null.
        /// </summary>
        public static bool Equivalent(this object value, object other)
        {
            if (value == null || other == null)
            {
                return value == null && other == null;
            }
            if (value is string || !(value is IEnumerable) || !(other is IEnumerable))
            {
                return value.Equals(other);
            }
            var left = ((IEnumerable)value).GetEnumerator();
            var right = ((IEnumerable)other).GetEnumerator();
            while (true)
            {
                bool hasLeft = left.MoveNext();
                if (hasLeft != right.MoveNext())
                {
                    return false;
                }
                if (!hasLeft)
                {
                    return true;
                }
                if (!Equivalent(left.Current, right.Current))
                {
                    return false;
                }
            }
        }

        public static string ToStringValue(this object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is string || !(value is IEnumerable))
            {
                return value.ToString();
            }
            var items = new System.Collections.Generic.List<string>();
            foreach (var item in (IEnumerable)value)
            {
                items.Add(item.ToStringValue());
            }
            return string.Join(", ", items);
        }

        /// <summary>
        /// Null, an empty or blank string, or an empty sequence.
        /// </summary>
        public static bool IsNullorEmpty(this object value)
        {
            if (value == null)
            {
                return true;
            }
            var text = value as string;
            if (text != null)
            {
                return string.IsNullOrWhiteSpace(text);
            }
            var sequence = value as IEnumerable;
            return sequence != null && !sequence.GetEnumerator().MoveNext();
        }

        /// <summary>
        /// The roles in failover order: lower priority first, the primary first among equals; a role
        /// with a negative priority is left out, one without settings comes last.
        /// </summary>
        public static IList<RoleEntity> OrderByPriority(this RoleList roles, RoleSettingsList settings)
        {
            Func<RoleEntity, int?> priority = role =>
            {
                RoleSettings setting;
                return role.Uid != null && settings != null && settings.TryGetValue(role.Uid, out setting) ? setting.Priority : (int?)null;
            };
            return roles.Values
                .Where(role => !(priority(role) < 0))
                .OrderBy(role => priority(role) ?? int.MaxValue)
                .ThenBy(role => role.Type == RoleEntityType.Primary ? 0 : 1)
                .ToList();
        }
    }
}
