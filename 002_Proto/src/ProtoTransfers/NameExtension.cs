/*
 * Looks up display names for enum values by reflection: the value's ToString text selects a field,
 * and that field's NameAttribute supplies the name, with null when no field matches or it has no
 * attribute.
 */
using System;
using System.Reflection;
using Proto.Interfaces;
using Proto.Interfaces.Entities.Enums;
using Proto.ProtoInterface;

namespace Proto.ProtoTransfers
{
    public static class NameExtension
    {
        /// <summary>
        /// Searches the value's own enum type; an undefined value's text names no field, so the
        /// result is null.
        /// </summary>
        public static string GetNameStr(this Enum enumValue)
        {
            var fieldInfo = enumValue.GetType().GetField(enumValue.ToString());

            return fieldInfo == null ? null : fieldInfo.GetCustomAttribute<NameAttribute>()?.Name;
        }

        /// <summary>
        /// Searches ErrorIds rather than the parameter's type, so a name is found only when
        /// ErrorIds has a member spelled the same; the overloads below do likewise for their own
        /// types.
        /// </summary>
        public static string GetNameStr(this Proto_ErrorIds errorId)
        {
            var fieldInfo = typeof(ErrorIds).GetField(errorId.ToString());

            return fieldInfo == null ? null : fieldInfo.GetCustomAttribute<NameAttribute>()?.Name;
        }

        public static string GetNameStr(this Proto_HuItems huItem)
        {
            var fieldInfo = typeof(HuItems).GetField(huItem.ToString());

            return fieldInfo == null ? null : fieldInfo.GetCustomAttribute<NameAttribute>()?.Name;
        }

        public static string GetNameStr(this Proto_CoinType groupType)
        {
            var fieldInfo = typeof(CoinType).GetField(groupType.ToString());

            return fieldInfo == null ? null : fieldInfo.GetCustomAttribute<NameAttribute>()?.Name;
        }

        public static string GetNameStr(this Proto_FiredFromGroupType firedType)
        {
            var fieldInfo = typeof(FiredFromGroupType).GetField(firedType.ToString());

            return fieldInfo == null ? null : fieldInfo.GetCustomAttribute<NameAttribute>()?.Name;
        }
    }

    public class NameAttribute : Attribute
    {
        public string Name { get; }

        public NameAttribute(string name)
        {
            Name = name;
        }
    }
}
