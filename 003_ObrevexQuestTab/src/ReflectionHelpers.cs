/*
 * Reads a property or field by name from any object, searching public and non-public, instance and
 * static members. Two property readers return a supplied fallback when the member is missing; the
 * others require it to exist.
 */
using System.Reflection;

namespace Obrevex.QuestTab
{
    public static class ReflectionHelpers
    {
        private static BindingFlags fieldFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField | BindingFlags.GetProperty;
        /// <summary>
        /// Returns false and the fallback when no such property exists. When it exists its value is
        /// cast to T, so a property of another type throws InvalidCastException instead of falling
        /// back.
        /// </summary>
        public static bool InstanceHasProperty<T>(this object instance, string propertyName, out T value, T fallback = default(T))
        {
            var type = instance.GetType();
            var property = type.GetProperty(propertyName, fieldFlags);
            if (property == null)
            {
                value = fallback;
                return false;
            }
            value = (T)property.GetValue(instance, null);
            return true;
        }

        /// <summary>
        /// The same lookup without the found flag; the fallback is boxed and then unboxed through
        /// the same cast as a real value.
        /// </summary>
        public static T GetInstancePropertyWithFallback<T>(this object instance, string propertyName, T fallback = default(T))
        {
            var type = instance.GetType();
            var property = type.GetProperty(propertyName, fieldFlags);
            return (T)(property != null ? property.GetValue(instance, null) : fallback);

        }

        /// <summary>
        /// Requires the property to exist; otherwise the lookup returns null and GetValue throws.
        /// </summary>
        public static object GetInstanceProperty(this object instance, string propertyName)
        {
            var type = instance.GetType();
            var property = type.GetProperty(propertyName, fieldFlags);
            return property.GetValue(instance, null);
        }

        public static object GetInstanceField(this object instance, string fieldName)
        {
            var type = instance.GetType();
            var field = type.GetField(fieldName, fieldFlags);
            return field.GetValue(instance);
        }

        /// <summary>
        /// Uses as, so a value of another type gives null instead of throwing, but a missing field
        /// still throws.
        /// </summary>
        public static T GetInstanceField<T>(this object instance, string fieldName) where T : class
        {
            var type = instance.GetType();
            var field = type.GetField(fieldName, fieldFlags);
            return field.GetValue(instance) as T;
        }
    }
}
