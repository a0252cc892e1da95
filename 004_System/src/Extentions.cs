/*
 * Reads Description attributes from properties and enum members, maps a description back to an
 * enum value, splits an enum into its set flags, checks for a property by name, and tests a date
 * against a range field by field.
 */
namespace System
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    public static class Extentions
    {
        /// <summary>
        /// Falls back to the property's name when no Description attribute is set, so callers still
        /// get a label.
        /// </summary>
        public static string GetDescription(this PropertyInfo property)
        {
            return
               Attribute.IsDefined(property, typeof(System.ComponentModel.DescriptionAttribute)) ?
                  (Attribute.GetCustomAttribute(property, typeof(System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute).Description
                : property.Name;
        }
        public static TAttribute GetPropertyAttribute<TAttribute>(this PropertyInfo property) where TAttribute : Attribute
        {
            // Gives null when the attribute is absent, because default for a type constrained to
            // Attribute is null.
            return Attribute.IsDefined(property, typeof(TAttribute)) ? Attribute.GetCustomAttribute(property, typeof(TAttribute)) as TAttribute : default;
        }
        /// <summary>
        /// Compares year, month and day as separate fields rather than whole dates, and &amp;&amp;
        /// binds tighter than || in each expression. For 2020-12-05 between 2020-11-20 and
        /// 2021-02-10, month 12 passes the end test because 2020 is before 2021, and day 5 passes
        /// because December is after November, so the result is true.
        /// </summary>
        public static bool BetweenDate(this DateTime date, DateTime begindate, DateTime enddate)
        {
            var yearInRange = (date.Year >= begindate.Year && date.Year <= enddate.Year);
            var monthInRange = (yearInRange && date.Month >= begindate.Month || (date.Month <= begindate.Month && date.Year > begindate.Year)) && ((yearInRange && date.Month <= enddate.Month) || (date.Month >= enddate.Month && date.Year < enddate.Year));
            var dayInRange = (monthInRange && date.Day >= begindate.Day || (date.Day <= begindate.Day && (date.Month > begindate.Month || date.Year > begindate.Year)) || (date.Day <= begindate.Day && date.Month < begindate.Month && date.Year >= begindate.Year)) && ((monthInRange && date.Day <= enddate.Day) || ((date.Day >= enddate.Day && (date.Month < enddate.Month || date.Year < enddate.Year)) && yearInRange) || (date.Day >= enddate.Day && date.Month > enddate.Month && date.Year <= enddate.Year));
            return yearInRange && monthInRange && dayInRange;
        }
        /// <summary>
        /// Yields every declared value whose bits are all set in the input, so a zero-valued member
        /// is always included and combined members appear beside their parts.
        /// </summary>
        public static IEnumerable<Enum> GetFlags(this Enum input)
        {
            foreach (Enum value in Enum.GetValues(input.GetType()))
                if (input.HasFlag(value))
                    yield return value;
        }
        public static bool HasProperty(this object o, string propertyName)
        {
            return o.GetType().GetProperty(propertyName) != null;
        }
        public static string GetDescription(this Enum GenericEnum)
        {
            Type genericEnumType = GenericEnum.GetType();
            // A combined or undeclared value's ToString names no single member, so GetMember finds
            // nothing and that text is returned.
            MemberInfo[] memberInfo = genericEnumType.GetMember(GenericEnum.ToString());
            if ((memberInfo != null && memberInfo.Length > 0))
            {
                var attributes = memberInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if ((attributes != null && attributes.Count() > 0))
                {
                    return ((System.ComponentModel.DescriptionAttribute)attributes.ElementAt(0)).Description;
                }
            }
            return GenericEnum.ToString();
        }
        /// <summary>
        /// The instance only fixes T. Fields are matched on their Description text, or on their
        /// name when they have none, and default, the zero value, is returned when nothing matches.
        /// </summary>
        public static T GetValueFromDescription<T>(this T Enum, string description) where T : Enum
        {
            FieldInfo[] fields = typeof(T).GetFields();
            foreach (var field in fields)
            {
                if (Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) is System.ComponentModel.DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }
            return default;
        }
    }
}
